using System;
using UnityEngine;

/// <summary>
/// Needs a CustomTexture on the same object and at least one texture, since an empty array makes
/// the index out of range.
/// </summary>
public class CustomRandomTexture : BaseMonoBehaviour
{
    public Texture[] textures;

    private int currentTextureIndex;

    private CustomTexture customTexture;

    public void Awake()
    {
        this.customTexture = base.GetComponent<CustomTexture>();
        this.setTexture(RandomUtility.Range(0, this.textures.Length));
    }

    public void OnValidate()
    {
        this.setTexture(RandomUtility.Range(0, this.textures.Length));
    }

    /// <summary>
    /// Looked up again here because OnValidate can run in the editor before Awake.
    /// </summary>
    public void setTexture(int idx)
    {
        if (this.customTexture == null)
        {
            this.customTexture = base.GetComponent<CustomTexture>();
        }
        this.currentTextureIndex = idx;
        this.customTexture.texture = this.textures[idx];
        this.customTexture.refresh();
    }

    public int getCurrentTextureIndex()
    {
        return this.currentTextureIndex;
    }

    /// <summary>
    /// Picks from Length minus 1 slots and shifts picks at or above the current index, so the
    /// current texture is skipped with even odds; e.g. 4 textures, current 1, pick 1 becomes 2.
    /// With one texture it stays.
    /// </summary>
    public void setRandomOtherTexture()
    {
        int pick = RandomUtility.Range(0, this.textures.Length - 1);
        if (pick >= this.currentTextureIndex && this.textures.Length > 1)
        {
            pick++;
        }
        this.setTexture(pick);
    }

    public void setRandomTexture()
    {
        this.setTexture(RandomUtility.Range(0, this.textures.Length));
    }
}
