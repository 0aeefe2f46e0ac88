/*
 * Holds width-to-height ratio thresholds and a linear interpolation that the layout scripts use to
 * scale sizes between two reference ratios.
 */
using UnityEngine;


public class LayoutRatio
{
    public const float Ratio_min = 1.33f;
    public const float Ratio_mid = 1.77f;
    public const float Ratio_max = 2.05f;
    public const float Ratio_IPhoneX = 2.11f;

    //content
    public const float RatioContent_18_5x9 = 2.436f;
    public const float RatioContent_SafeZoneIPhoneX = 2.6f;
    public const float RatioContent_16x9 = 2.01f;
    public const float RatioContent_4x3 = 1.41f;

    /// <summary>
    /// The comparison is strict, so a ratio of exactly 2.01 makes both this and IsMoreThenRatio16x9
    /// return false.
    /// </summary>
    public static bool IsLessThenRatio16x9(float ratio)
    {
        if(ratio < RatioContent_16x9)
        {
            return true;
        }
        return false;
    }

    public static bool IsMoreThenRatio16x9(float ratio)
    {
        if (ratio > RatioContent_16x9)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps currentRatio linearly from the range ratio1..ratio2 onto value1..value2, with no
    /// clamping. Example: values 800 and 1046 at ratios 2.01 and 1.41, with current 1.71, give dc
    /// -0.3 and dr -0.6, so 246 * 0.5 = 123 is added to 800, giving 923.
    /// </summary>
    public static float GetBetweenValue(float value1, float value2, float ratio1, float ratio2, float currentRatio)
    {
        float dr = ratio2 - ratio1;
        float dv = value2 - value1;

        // Guards the division when both reference ratios are equal.
        if(dr == 0)
        {
            dr = 1;
        }
        if(dv == 0)
        {
            dv = 1;
        }

        float dc = currentRatio - ratio1;
        float val = (dc*dv)/dr;

        return val + value1;
    }
}
