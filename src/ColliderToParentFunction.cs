/*
 * Forwards all four 2D collision and trigger events to the one method named by functionName on the
 * parent. A receiver can tell collisions from triggers only by the argument type, Collision2D or
 * Collider2D, and cannot tell enter from exit.
 */
using UnityEngine;

public class ColliderToParentFunction : BaseMonoBehaviour {

	public Transform parent;
	public string functionName;

	public void OnCollisionEnter2D(Collision2D collision) {
		parent.SendMessage(functionName, collision, SendMessageOptions.DontRequireReceiver);
	}
	public void OnCollisionExit2D(Collision2D collision) {
		parent.SendMessage(functionName, collision, SendMessageOptions.DontRequireReceiver);
	}

	public void OnTriggerEnter2D(Collider2D collider) {
		parent.SendMessage(functionName, collider, SendMessageOptions.DontRequireReceiver);
	}
	public void OnTriggerExit2D(Collider2D collider) {
		parent.SendMessage(functionName, collider, SendMessageOptions.DontRequireReceiver);
	}

}
