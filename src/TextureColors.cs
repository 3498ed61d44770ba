/*
 * Row-major pixel buffer of width by height, pushed to a texture with one SetPixels32 and Apply.
 */
using UnityEngine;

public class TextureColors
{
    public TextureColors(int width, int height)
    {
        w = width;
        h = height;
        colors = new Color32[w * h];
    }

    /// <summary>
    /// Pixel (x, y) sits at y*width+x; width 4 puts (1, 2) at 9.
    /// </summary>
    public Color this[int x, int y]
    {
        get
        {
            return colors[y * w + x];
        }
        set
        {
            colors[y * w + x] = value;
        }
    }

    public void Apply(Texture2D texture)
    {
        texture.SetPixels32(colors);
        texture.Apply();
    }

    private Color32[] colors;
    private int w;
    private int h;
}
