/*
 * Shared callback delegate types, string constants and two small numeric helpers.
 */
using UnityEngine;

public static class Commons
{
    public const string emptySpriteName = "common_Empty_Image";
    public const string dateStringFormat = "yyyy/MM/dd HH:mm:ss";
    public delegate void IntDelegate (int value);
    public delegate void SimpleDelegate ();
    /// <summary>
    /// Compares numeric version strings to three decimal places: "2.5" against "2.25" gives 2500 -
    /// 2250 = 250, so a positive result means version1 is higher; if either fails to parse, the
    /// result is 0, the same as equal.
    /// </summary>
    public static int CompareVersion (string version1, string version2)
    {
        float v1 = 0;
        float v2 = 0;
        if (float.TryParse (version1, out v1) && float.TryParse (version2, out v2)) {
            int iV1 = (int)(v1 * 1000);
            int iV2 = (int)(v2 * 1000);
            return iV1 - iV2;
        }
        return 0;
    }

    /// <summary>
    /// Takes a percentage of value rounded down but never zero: 30 at 3% is 0.9, floored to 0, and
    /// returned as 1.
    /// </summary>
    public static int ComputeValue (int value, int percent)
    {
        var result = Mathf.FloorToInt (value * percent / 100f);
        if (result == 0) {
            return 1;
        }
        return result;
    }
}
