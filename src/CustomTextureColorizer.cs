/*
 * Applies the inspector color to the sibling CustomTexture each frame, but calls setColor only
 * when the color has changed. Reset restores the color read at Start.
 */
using UnityEngine;

[RequireComponent(typeof(CustomTexture))]
public class CustomTextureColorizer : BaseMonoBehaviour
{
    public Color color;

    private CustomTexture customTexture;

    /// <summary>
    /// Because this starts as white, a white color never triggers setColor, and the shared material
    /// stays in use.
    /// </summary>
    private Color currentColor = Color.white;

    private Color startColor = Color.white;

    public void Start()
    {
        this.customTexture = base.GetComponent<CustomTexture>();
        this.startColor = this.color;
        this.Update();
    }

    public void Update()
    {
        if (color != currentColor)
        {
            customTexture.setColor(color);
            currentColor = color;
        }
    }

    public void Reset()
    {
        color = startColor;
    }
}
