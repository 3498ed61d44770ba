/*
 * Per-type pigeon settings for size, speed, looks and coin rewards.
 */
using UnityEngine;

public class PidgeonConfig : BaseMonoBehaviour{
    public string name;

    public Sprite sprite;
    public float scale = 1;
    public int killCoinCount;
    public float moveSpeed = 3;
    public float verticalSpeed = 3f;
    public bool spawnPouch = true;
    public int hatCoinCount = 1;
}
