/*
 * Static helpers for shuffling lists and formatting gold amounts. countNumber decides, by digit
 * count, whether an amount is shown with thousands separators, as whole K/M words, or as a rounded
 * decimal with an M, B, T, P or E suffix.
 */
using System.Collections.Generic;
using UnityEngine;

public class SupportPokerUtility
{
    public static void Shuffle<T>(List<T> array)
    {
        System.Random r = new System.Random();
        for (int i = 0, count = array.Count; i < count; i++)
        {
            // Because NextDouble is below 1, rand falls in i to count-1, so each step swaps
            // element i with a random element that has not been placed yet.
            int rand = i + (int)(r.NextDouble() * (count - i));
            T value = array[rand];
            array[rand] = array[i];
            array[i] = value;
        }
    }

    public static string ShowGold(long numberOfGold, bool isK = false, string format = "{0:0.00}")
    {
        string result = "$0";
        // The result stays "$0" unless countNumber reports at least one digit.
        if (countNumber(numberOfGold) > 0)
        {
            if (countNumber(numberOfGold) <= 6)
            {
                //For money < 1M
                if (isK)
                {
                    result = "$" + GoldConvertToWord(numberOfGold);
                }
                else
                {
                    result = "$" + GoldConvertThousand(numberOfGold);
                }
            }
            else if (countNumber(numberOfGold) < 10)
            {
                //For money between 1M to 999M
                if (isK)
                {
                    result = "$" + GoldConvertToWord(numberOfGold);
                }
                else
                {
                    // 1,234,567 has 7 digits: goldConvert gives 1.23, and the default format
                    // prints "$1.23M". With isK, the same amount gives "$1M".
                    result = "$" + printGold(goldConvert(numberOfGold, 6), format) + "M";
                }
            }
            else if (countNumber(numberOfGold) < 13)
            {
                result = "$" + printGold(goldConvert(numberOfGold, 9), format) + "B";
            }
            else if (countNumber(numberOfGold) < 16)
            {
                result = "$" + printGold(goldConvert(numberOfGold, 12), format) + "T";

            }
            else if (countNumber(numberOfGold) < 19)
            {
                result = "$" + printGold(goldConvert(numberOfGold, 15), format) + "P";
            }
            else
            {
                result = "$" + printGold(goldConvert(numberOfGold, 18), format) + "E";
            }
        }
        return result;
    }


    public static string GoldConvertThousand(long goldCurrent)
    {
        // The invariant culture always uses commas, so 12345 becomes "12,345" whatever the device
        // locale is.
        return goldCurrent.ToString("#,#", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string GoldConvertToWord(long goldCurrent)
    {
        string value = string.Empty;
        // Amounts of up to 3 digits are returned as they are. From 4 to 6 digits the value is
        // truncated to thousands, so 12345 gives "12K". Amounts of ten or more digits leave the
        // result empty, and ShowGold passes at most nine digits.
        if (countNumber(goldCurrent) > 3)
        {
            if (countNumber(goldCurrent) <= 6)
            {
                //For money < 1Million
                value = (goldCurrent / 1000).ToString() + "K";
            }
            else if (countNumber(goldCurrent) < 10)
            {
                value = (goldCurrent / 1000000).ToString() + "M";
            }
        }
        else
        {
            value = goldCurrent.ToString();
        }
        return value;
    }

    public static string GoldShowComma(long goldCurrent)
    {
        // "n0" uses the current culture's separators, unlike GoldConvertThousand.
        return goldCurrent.ToString("n0");
    }

    public static float goldConvert(long goldCurrent, int numberUnit)
    {
        // The division is done in float, and the result is rounded to two decimals by getFloat.
        return getFloat(goldCurrent / Mathf.Pow(10, numberUnit), 2);
    }

    public static string printGold(float goldCurrent, string format)
    {
        return string.Format(format, goldCurrent);
    }

    public static string ConvertNumberToListString(long number, bool isK = false)
    {
        // The "{0}" format prints the rounded float without padding, so 1,500,000 gives "$1.5M".
        return isK == false ? SupportPokerUtility.ShowGold(number, false, "{0}") : SupportPokerUtility.ShowGold(number, true, "{0}");
    }



    public static int countNumber(long numberCurrent)
    {
        // Counts the decimal digits: 999 gives Log10 2.9996, which becomes 3, and 1000 gives 4.
        return (int)System.Math.Floor(System.Math.Log10(numberCurrent) + 1);
    }

    public static long getBuyInByStakeMin (long gold, long stakeMin)
    {
        // Gold is truncated down to a multiple of the power of ten at stakeMin's leading digit. A
        // stakeMin of 500 gives a value of 100, so a gold of 12345 gives 12300.
        int countStakeMin = countNumber(stakeMin) - 1;
        int value = (int) Mathf.Pow(10, countStakeMin);
        Debug.Log("stakeMin " + stakeMin + " value " + value + " (long)((((float) gold/value)*value)) " + (long)(((float)gold / value) * value));
        return (gold / value)*value;
    }

    public static float getFloat(float value, int n)
    {
        // Rounds to n decimals, away from zero, so 2.3456 with n = 2 becomes 235 / 100 = 2.35.
        return (float)System.Math.Round(value * Mathf.Pow(10, n), System.MidpointRounding.AwayFromZero) / Mathf.Pow(10, n);
    }
}
