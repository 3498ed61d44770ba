using System;
using UnityEngine;

/// <summary>
/// Picks a texture at random, with each entry's chance being its weight divided by the total
/// weight.
/// </summary>
public class CustomWeightedRandomTexture : BaseMonoBehaviour
{
    public WeightedTexture[] textures;

    private int currentTextureIndex;

    private CustomTexture customTexture;

    private float totalWeight;

    public void Awake()
    {
        this.customTexture = base.GetComponent<CustomTexture>();
        this.setTexture(this.getRandomPick());
    }

    private int getRandomPick()
    {
        // The total is worked out once and kept, so weights changed later are not seen; if it
        // stays near zero it is summed again on every call.
        if (totalWeight < Mathf.Epsilon)
        {
            foreach (WeightedTexture wTexture in textures)
            {
                totalWeight += wTexture.weight;
            }
        }
        float remaining = RandomUtility.Range(0f, totalWeight);
        int idx = 0;
        // Walks the entries until the draw is used up; e.g. weights 1, 3 with draw 2.5 gives 1.5
        // after the first and -1.5 after the second, so index 1. A draw that floats leave unused
        // at the top of the range stops at the last entry.
        while ((remaining -= textures[idx].weight) > 0f && idx < textures.Length - 1)
        {
            idx++;
        }
        return idx;
    }

    public void setTexture(int idx)
    {
        if (this.customTexture == null)
        {
            this.customTexture = base.GetComponent<CustomTexture>();
        }
        this.currentTextureIndex = idx;
        this.customTexture.texture = this.textures[idx].texture;
        this.customTexture.refresh();
    }

    public int getCurrentTextureIndex()
    {
        return this.currentTextureIndex;
    }

    public void setRandomOtherTexture()
    {
        int pick = this.getRandomPick();
        // Draws again until the pick differs; if only the current entry has weight, it stays.
        while (pick == this.currentTextureIndex && this.textures.Length > 1 && this.totalWeight > this.textures[this.currentTextureIndex].weight)
        {
            pick = this.getRandomPick();
        }
        this.setTexture(pick);
    }

    public void setRandomTexture()
    {
        this.setTexture(this.getRandomPick());
    }


    [Serializable]
    public class WeightedTexture
    {

        public Texture texture;

        public float weight;

    }

}
