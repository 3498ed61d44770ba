/*
 * Gives the object a random z rotation between the two angles on start.
 */
using UnityEngine;

public class Rotator : BaseMonoBehaviour{
    public float minAngle;
    public float maxAngle;

    public void Start() {
        transform.localEulerAngles = new Vector3(0, 0, RandomUtility.Range(minAngle, maxAngle));
    }
}
