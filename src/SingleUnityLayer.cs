/*
 * Serializable single layer index together with its bit mask.
 */
using UnityEngine;

[System.Serializable]
public class SingleUnityLayer
{
    [SerializeField]
    private int m_LayerIndex;

    public int LayerIndex
    {
        get { return m_LayerIndex; }
    }

    public void Set(int _layerIndex)
    {
        // Only 1 to 31 is accepted; other values, including 0, are ignored.
        if (_layerIndex > 0 && _layerIndex < 32)
        {
            m_LayerIndex = _layerIndex;
        }
    }

    /// <summary>
    /// Layer 8 gives 256.
    /// </summary>
    public int Mask
    {
        get { return 1 << m_LayerIndex; }
    }
}
