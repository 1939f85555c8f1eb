/*
 * Shared palette for text, buttons and countdown highlights, given two ways: as Color values ready
 * to assign, and as hex strings. The static Color fields are plain fields, so every reader sees
 * the same instance values.
 */
using UnityEngine;

public class GameColor
{
    public static Color COLOR_WHILE = Color.white;
    public static Color BUTTON_TEXT_DISABLE = new Color(0.460f, 0.460f, 0.460f, 1.00f);
    public static Color BUTTON_TEXT_ENABLE = new Color(1f, 1f, 1f, 1f);
    public static Color TEXT_GOLD_ALLIN = new Color(1f, 0.8f, 0.2f, 1f);
    public static Color TEXT_GOLD_NORMAL = Color.white;
    public static Color TEXT_OUTLINE_BUTTON_ALLIN = new Color(0, 0.5f, 0.7f, 1f);
    public static Color ALPHA_BUTTON_DISABLE = new Color(0.5f, 0.5f, 0.5f, 1f);
    public static Color COUNTDOWN_HIGHLIGHT_RED = Color.red;
    /// <summary>
    /// A Vector4 converts implicitly to Color component by component, so this is RGBA (1, 0.7, 0.2,
    /// 1).
    /// </summary>
    public static Color COUNTDOWN_HIGHLIGHT_ORANGE = new Vector4(1f, 0.7f, 0.2f, 1f);
    public static Color COUNTDOWN_HIGHLIGHT_GREEN = Color.green;
    public static Color BUTTON_USER_FOLD = new Color(0.460f, 0.460f, 0.460f, 1.00f);
    public static Color YELLOW_SPECIAL_COLOR = new Color(1f, 0.8f, 0.2f, 1f);
    public static Color CARD_TOP = new Color(0.770f, 0.074f, 0.160f, 1.00f);

    /// <summary>
    /// Strings are either RRGGBBAA, where the trailing FF means fully opaque, or RRGGBB with no
    /// alpha given, as in YELLOW_GIRL, RED, ColorLevelCurrent and ColorGreenViolet.
    /// </summary>
    public const string YELLOW_SPECIAL = "#FFCE39FF";
    public const string BLUE_SPECIAL = "#028EF2FF";
    public const string GREEN_SPECIAL = "#03B050FF";
    public const string PURPLE_SPECIAL = "#CC87FFFF";
    public const string ORANGES_SPECIAL = "#E9C83FFF";
    public const string YELLOW_GIRL = "#FFC000";
    public const string RED = "#FF0000";
    public const string ColorRedGold = "#FF0000FF";
    public const string ColorLevel = "#E5C257FF";
    public const string ColorLevelCurrent = "#0DFCF9";
    public const string ColorProfilePercent = "#1694FFFF";
    public const string ColorGold = "#FFCE39FF";
    public const string ColorGreenViolet = "#9984f4";
    public const string ColorVIPPoint = "#01FCFAFF";
    public const string ColorBlur = "#3AD6FFFF";
}
