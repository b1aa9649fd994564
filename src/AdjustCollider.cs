/*
 * Each time the component is enabled, a coroutine zeroes the widget, waits until the end of the
 * frame, then sets it to 480 wide and as tall as the scroll view's bounds.
 */
using UnityEngine;
using System.Collections;

public class AdjustCollider : MonoBehaviour {
	[SerializeField]
	private bool flag = false;
	[SerializeField]
	private UIScrollView myView = null;
	[SerializeField]
	private UIWidget myWidget = null;

	private void OnEnable(){
		StartCoroutine ("AutoAdjust");
	}

	private IEnumerator AutoAdjust(){
		if (myView != null) {
			myWidget.SetDimensions (0, 0);
			yield return new WaitForEndOfFrame ();
			Bounds bound = myView.bounds;
			myWidget.SetDimensions (480, (int)bound.size.y);
		}
	}
}
