/*
 * Relays every 2D collision and trigger enter or exit that this object's collider receives to the
 * parent's GameObject under the same message name. If nothing there handles a message, it is
 * ignored without error.
 */
using UnityEngine;

public class ColliderToParent : BaseMonoBehaviour {

	public Transform parent;

	public void OnCollisionEnter2D(Collision2D collision) {
		parent.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
	}
	public void OnCollisionExit2D(Collision2D collision) {
		parent.SendMessage("OnCollisionExit2D", collision, SendMessageOptions.DontRequireReceiver);
	}

	public void OnTriggerEnter2D(Collider2D collider) {
		parent.SendMessage("OnTriggerEnter2D", collider, SendMessageOptions.DontRequireReceiver);
	}
	public void OnTriggerExit2D(Collider2D collider) {
		parent.SendMessage("OnTriggerExit2D", collider, SendMessageOptions.DontRequireReceiver);
	}

}
