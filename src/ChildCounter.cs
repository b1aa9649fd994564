/*
 * Ticking start in the Inspector logs the child count once, then unticks itself.
 */
using UnityEngine;

public class ChildCounter : MonoBehaviour {
	[SerializeField]
	private bool start = false;

	private void OnValidate(){
		if (start) {
			Debug.Log ("child : " + transform.childCount);
			start = false;
		}
	}
}
