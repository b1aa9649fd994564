/*
 * Manages the friend list screen. Each unlock raises friendCount, hands the new number to that
 * character's FriendListColumn, and then calls Reposition on the table. InitFriendAnLock restores
 * saved state by also replaying the per-ending percents and confirm flags held in GameManager. If
 * ClearSPAnLock runs while this object is inactive, endFlag defers the table Reposition until the
 * next OnEnable.
 */
using UnityEngine;

public class Friend : MonoBehaviour {

	[SerializeField]
	private FriendListColumn[] columns;

	[SerializeField]
	private UITable friendTable;

	[SerializeField]
	private UILabel friendCountLB;

	[SerializeField]
	private int friendCount;

	[SerializeField]
	public GameObject prColumn;

	[SerializeField]
	public GameObject clearSP;

	[SerializeField]
	private bool endFlag;

	void Start(){
		// The PR column is hidden when there is no network, or when GameManager's adFlag is off.
		if (Application.internetReachability == NetworkReachability.NotReachable || !GameManager.Instance.adFlag) {
			prColumn.SetActive (false);
		}
	}

	public void HidePR(){
		prColumn.SetActive(false);
	}

	void OnEnable(){
		// endFlag is set only by ClearSPAnLock while this object is inactive, so the table is
		// repositioned once on the next enable.
		if (endFlag) {
			endFlag = false;
			friendTable.Reposition ();
		}
	}

	public void InitFriendAnLock(int charaNum){
		friendCount++;
		columns[charaNum].AnLock(friendCount);
		friendTable.Reposition ();

		// Each ending with a percent above 0 is shown, and its new badge appears only while the
		// matching endingConfirm entry is 0. For example, percents {0, 40, 0, 100} unlock endings
		// 1 and 3.
		int[] percents = GameManager.Instance.endingAnLock [charaNum];
		for (int i = 0; i < percents.Length; i++) {
			if(percents[i] > 0){
				Debug.Log("percent : " + percents[i]);
				columns[charaNum].AnLockEnding(i, percents[i], GameManager.Instance.endingConfirm[charaNum][i]==0);
			}
		}
	}

	public int FriendAnLock(int charaNum){
		Debug.Log ("FriendAnLock : " + charaNum);
		// Nothing checks for repeats, so unlocking the same character twice raises the count
		// twice. The returned value is the order number just given to the column.
		friendCount++;
		columns[charaNum].AnLock(friendCount);
		friendTable.Reposition ();
		return friendCount;

	}

	public void EndingAnLock(int charaNum, int endingNum, int percent){
		Debug.Log ("EndingAnLock : " + percent);
		// Passes true, so the new badge appears. EndingUpdate passes false and hides it.
		columns[charaNum].AnLockEnding (endingNum, percent, true);
	}

	public void EndingUpdate(int charaNum, int endingNum, int percent){
		columns[charaNum].AnLockEnding (endingNum, percent, false);
	}

	public void ClearSPAnLock(){
		clearSP.SetActive (true);
		// activeSelf reads only this object's own flag, not whether its parents are active.
		if (this.gameObject.activeSelf) {
			friendTable.Reposition ();
		} else {
			endFlag = true;
		}
	}

	public void showEndingImage(){
		// Whether clearSP is active decides which dialog opens.
		if (clearSP.activeSelf) {
			GameManager.Instance.dialog.ShowImage ("end");
		} else {
			GameManager.Instance.dialog.ShowNoGameClear();
		}
	}

	public void HideNewBadge(int charaNum, int endingNum){
		columns [charaNum].HideNewBadge (endingNum);
	}

}
