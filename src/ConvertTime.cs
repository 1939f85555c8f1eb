/*
 * Formats whole seconds as minutes and seconds: 125 gives "2m 5s", 120 gives "2m ", and 0 gives an
 * empty string.
 */
using UnityEngine;

public class ConvertTime
{
    public static string ConvertTimeToString(int time)
    {
        string result = string.Empty;
        if (time / 60 != 0)
        {
            result += time / 60 + "m ";
        }
        if (time % 60 != 0)
        {
            result += time % 60 + "s";
        }
        return result;
    }
    
}
