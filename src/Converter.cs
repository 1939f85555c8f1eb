using System;
using UnityEngine;

/// <summary>
/// String convert utility.
/// </summary>
public static class Converter
{

    /// <summary>
    /// Shortens the name.
    /// </summary>
    /// <returns>The name.</returns>
    /// <param name="name">Name.</param>
    /// <param name="lenght">Lenght.</param>
    public static string ShortenName(string name, int lenght = 12)
    {
        if (name.Length <= lenght)
            return name;

        // Keeps lenght - 3 characters plus three dots, so a 15-character name with 12 becomes 9
        // characters plus "...".
        string shortName = name.Substring(0, lenght - 3);

        shortName += "...";

        return shortName;
    }

    /// <summary>
    /// Formats the number to string as "1.000.000.000"
    /// </summary>
    /// <param name="gold">Gold.</param>
    public static string ConverGoldToString(long gold)
    {
        string formatGold = string.Empty;
        bool isNegativeNumber = gold < 0;
        // Works on the magnitude, and the sign is added back at the end.
        long magnitude = !isNegativeNumber ? gold : gold * (-1);
        do
        {
            long remain = magnitude/1000;
            long current = magnitude % 1000;

            if (remain > 0)
            {
                // Lower groups are padded to three digits, so 1005000 gives "1.005.000".
                formatGold = formatGold.Insert(0, "." + string.Format("{0:000}", current));
            }
            else
            {
                // The leading group is not padded. Zero gives "0" because the do-loop runs once.
                formatGold = formatGold.Insert(0, current.ToString());
            }

            magnitude = magnitude / 1000;
        }
        while (magnitude > 0);

        return !isNegativeNumber ? formatGold : "-" + formatGold;
    }
    /// <summary>
    /// Convert the specified number to short string
    /// converts 1k, 1m, 1b
    /// </summary>
    /// <returns>The short string.</returns>
    /// <param name="gold">Gold.</param>
    public static string ConvertGoldToShortString(long gold)
    {
        // Values from 0 to 999 are shown whole; a negative value is its size shortened, after a
        // minus.
        if (gold < 0)
        {
            return "-" + ConvertGoldToShortString(-gold);
        }
        if (gold == 0)
        {
            return "0";
        }
        string showNumber = gold.ToString();

        if (gold >= 1000000000)
        {
            long extent = gold / 1000000000;
            // Only whole millions are kept: 2350000000 shows "2b350m" and the thousands are
            // dropped.
            int remain = (int)(gold % 1000000000 / 1000000);
            if (remain > 0)
            {
                showNumber = string.Format("{0}b{1}m", extent, remain);
            }
            else
            {
                showNumber = string.Format("{0}b", extent);
            }

        }
        else if (gold >= 1000000)
        {
            // Values in this branch are below 1000000000, so the int cast keeps them intact.
            int extent = (int)gold / 1000000;
            int remain = (int)(gold % 1000000 / 1000);
            if(remain > 0)
            {
                showNumber = string.Format("{0}m{1}k", extent, remain);
            }
            else
            {
                showNumber = string.Format("{0}m", extent);
            }

        }
        else if (gold >= 1000)
        {
            int extent = (int)gold / 1000;
            // Hundreds are truncated, so 1999 shows "1k".
            showNumber = string.Format("{0}k", extent);
        }

        return showNumber;
    }

    /// <summary>
    /// Converts the screen position to world position on plane z.
    /// </summary>
    /// <returns>The world position on plane.</returns>
    /// <param name="screenPosition">Screen position.</param>
    /// <param name="z">The z coordinate.</param>
    public static Vector3 GetWorldPositionOnPlane(Vector3 screenPosition, float z)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        // The plane faces +z and passes through depth z, so the ray hit is the world point at that
        // depth.
        Plane xy = new Plane(Vector3.forward, new Vector3(0, 0, z));
        float distance;
        xy.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }
}
