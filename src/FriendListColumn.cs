/*
 * Shows one character's row in the friend list. Unlocking swaps releaseBtns for endBtns, and each
 * ending is shown, given a badge and given a percent by its index. The endings and newBadge arrays
 * must be indexed by the same ending numbers.
 */
using UnityEngine;

public class FriendListColumn : MonoBehaviour {

	[SerializeField]
	private GameObject[] endings;

	[SerializeField]
	private GameObject[] newBadge;

	[SerializeField]
	private GameObject endBtns;

	[SerializeField]
	private GameObject releaseBtns;

	[SerializeField]
	private UILabel incomingLB;

	[SerializeField]
	private UILabel conversinLB;

	public void ShowNewBadge(int endNum){
		newBadge [endNum].SetActive (true);
	}

	public void HideNewBadge(int endNum){
		newBadge [endNum].SetActive (false);
	}

	public void AnLock(int anlockNum){
		endBtns.SetActive (true);
		releaseBtns.SetActive (false);
		// Renames the parent transform, not this object, to the unlock order number. For example,
		// the third unlock names it "3".
		this.transform.parent.name = anlockNum.ToString();



	}

	public void UpdatePercent(int endNum, int percent){
		Debug.Log ("UpdatePercent endNum : " + endNum);
		Debug.Log ("UpdatePercent percent: " + percent);
		// Endings 0 and 3 have no percent label. Ending 1 writes to incomingLB, and every other
		// index writes to conversinLB; for example, endNum 2 with percent 60 sets it to "60".
		if (endNum == 0) {
			return;
		}
		if (endNum == 3) {
			return;
		}
		if (endNum == 1) {
			incomingLB.text = percent.ToString();
		} else  {
			conversinLB.text = percent.ToString();
		}
	}

	public void AnLockEnding(int endNum, int percent, bool badge){
		endings [endNum].SetActive (true);
		// The badge argument both shows and hides the badge.
		newBadge [endNum].SetActive (badge);
		UpdatePercent (endNum, percent);
	}


}
