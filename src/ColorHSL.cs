using UnityEngine;

/// <summary>
/// A colour as hue, saturation and lightness, each from 0 to 1, turning into a Color by the
/// standard HSL to RGB formula.
/// </summary>
public struct ColorHSL
{
    public float h;
    public float s;
    public float l;
    public float a;

    public ColorHSL(float h, float s, float l, float a)
    {
        this.h = h;
        this.s = s;
        this.l = l;
        this.a = a;
    }

    public static implicit operator Color(ColorHSL hsl)
    {
        float q = hsl.l < 0.5f ? hsl.l * (1.0f + hsl.s) : hsl.l + hsl.s - (hsl.l * hsl.s);
        float p = (2.0f * hsl.l) - q;
        return new Color(HueToChannel(p, q, hsl.h + (1.0f / 3.0f)), HueToChannel(p, q, hsl.h), HueToChannel(p, q, hsl.h - (1.0f / 3.0f)), hsl.a);
    }

    private static float HueToChannel(float p, float q, float hue)
    {
        hue = Mathf.Repeat(hue, 1.0f);
        if (hue < 1.0f / 6.0f)
        {
            return p + ((q - p) * 6.0f * hue);
        }
        if (hue < 0.5f)
        {
            return q;
        }
        if (hue < 2.0f / 3.0f)
        {
            return p + ((q - p) * ((2.0f / 3.0f) - hue) * 6.0f);
        }
        return p;
    }
}
