/*
 * Builds HUD text with static helpers: an icon character padded with non-breaking spaces and then
 * a value, thousands-grouped numbers, and clock text. The prefix strings are built once from the
 * static character fields and shared by every caller.
 */
using UnityEngine;

public class Formatter : MonoBehaviour
{
    /// <summary>
    /// Static fields are initialized before any instance exists, so these copies are filled.
    /// Editing them in the inspector does not change the static prefixes.
    /// </summary>
    public string CoinCharacter = coinCharacter;
    public string MultiplierCharacter = multiplierCharacter;
    public string DistanceCharacter = distanceCharacter;

    private static string coinCharacter = '⑴'.ToString();
    private static string distanceCharacter = '⑽'.ToString();
    private static string multiplierCharacter = '⑾'.ToString();

    private static string noBrakeSpace = '\u00A0'.ToString();

    /// <summary>
    /// The coin prefix uses four non-breaking spaces, while distance and multiplier use five.
    /// Non-breaking spaces keep the icon and the number from being split across lines.
    /// </summary>
    private static string coin1 = coinCharacter + noBrakeSpace + noBrakeSpace + noBrakeSpace + noBrakeSpace;

    private static string distance = distanceCharacter + noBrakeSpace  + noBrakeSpace  + noBrakeSpace + noBrakeSpace + noBrakeSpace;

    private static string multiplier = multiplierCharacter + noBrakeSpace + noBrakeSpace + noBrakeSpace + noBrakeSpace + noBrakeSpace;

    public static string CoinAmount(int coins)
    {
        return (coin1 + coins);
    }

    public static string Multiplier
    {
        get { return multiplier; }
    }

    public static string DistanceAmount(int dist)
    {
        return distance + dist;
    }

    public static string FormatNumber(int number)
    {
        // "#,0" groups thousands with the current culture's separator and still prints 0 for zero,
        // e.g. 1234567 becomes "1,234,567" with a comma separator.
        return number.ToString("#,0");
    }


    public static string FormatTime(float t)
    {
        // Trace: t = 125.678 gives m = 2 and t = 5.678, then s = 5 and ms = 67, so the result is
        // "02:05:67". The last field is hundredths of a second.
        int m = (int)Mathf.Floor(t / 60);
        t -= m * 60;
        int s = Mathf.FloorToInt(t);
        int ms = Mathf.FloorToInt(((float)t - s) * 100);

        return string.Format("{0:00}" + ":" + "{1:00}" + ":" + "{2:00}", m, s, ms);
    }
}
