/*
 * Extension methods that each convert a color to HSV with Unity's RGBToHSV and return one
 * component: hue, saturation or value, each from 0 to 1. Alpha is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ColorExtensions
{
    public static float GetHue(this Color color)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h, out s, out v);
        return h;
    }

    public static float GetSaturation(this Color color)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h, out s, out v);
        return s;
    }

    public static float GetBrightness(this Color color)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h, out s, out v);
        return v;
    }
}
