/*
 * Declares two plain data structs and a component that copies its sortingLayer ID onto its
 * Renderer when Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public struct CheckPoint
{
    public float y;
}

public struct DecodePart
{
    public bool visible;
    public string text;
}

public class TextMeshProSortingLayer : MonoBehaviour
{
    public int sortingLayer;

    void Start()
    {
        GetComponent<Renderer>().sortingLayerID = sortingLayer;
    }
}
