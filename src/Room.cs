/*
 * Keeps a chat-room list in step with game events: it unlocks rooms, sets their text and badges,
 * and sums the badges onto a tab badge. It also shows a special god column. Table repositioning is
 * deferred through sortFlag and hideFlag while the list is inactive, and OnEnable applies it
 * later. godFlag marks the timed god column that ConfirmItemGod shows. godEndFlag marks the ending
 * version, which is filled with play statistics from GameManager.
 */
using UnityEngine;

public class Room : MonoBehaviour {
	/// <summary>
	/// Set by HidePR or RoomNotifySort so that the next OnEnable repositions the table.
	/// </summary>
	[SerializeField]
	private bool sortFlag = false;
	[SerializeField]
	private bool hideFlag = false;
	[SerializeField]
	private bool godFlag = false;
	[SerializeField]
	private bool godEndFlag = false;
	[SerializeField]
	private GameObject movieBtn = null;

	[SerializeField]
	private RoomListColumn[] columns = null;
	[SerializeField]
	private RoomListColumn godColumn = null;
	[SerializeField]
	private UITable roomTable = null;
	[SerializeField]
	private UILabel roomCountLB = null;

	[SerializeField]
	private UISprite tabBadge = null;
	[SerializeField]
	private UILabel tabBadgeLB = null;
	/// <summary>
	/// Sum of all room badges: RoomBadge adds and subtracts, and ClearBadge zeroes it.
	/// </summary>
	[SerializeField]
	private int totalBadge = 0;
	[SerializeField]
	private int roomCount = 0;
	/// <summary>
	/// Counts down from 0 to give notified columns new names, as RoomNotifySort does.
	/// </summary>
	[SerializeField]
	private int roomCountNext = 0;

	[SerializeField]
	private TelvovoApp seecapp = null;

	[SerializeField]
	private GameObject prColumn = null;
	[SerializeField]
	private GameObject telvovoColumn = null;

	private void Start(){
		// When offline or with ads off, the PR and app columns are hidden from the start.
		if(Application.internetReachability == NetworkReachability.NotReachable || !GameManager.Instance.adFlag){
			prColumn.SetActive(false);
			telvovoColumn.SetActive(false);
		}
	}

	public void HidePR(){
		prColumn.SetActive(false);
		telvovoColumn.SetActive(false);
		sortFlag = true;
	}

	private void OnEnable(){
		if (sortFlag) {
			sortFlag = false;
			roomTable.Reposition();
		}
		if (hideFlag) {
			hideFlag = false;
			roomTable.Reposition ();
		}
		// The ending column is filled and shown only while it is not already visible; otherwise
		// the app column gets a new random pick.
		if (godEndFlag && !godColumn.gameObject.activeSelf) {
			Debug.Log ("RoomEnding");
			GameManager gm = GameManager.Instance;
			godColumn.setText(string.Format("{0}日\n{1}次\n{2}次\n{3}/5\n{4}次\n{5}次      ", gm.loginDay, gm.timeItemUse, gm.hintItemUse, gm.friendCount, gm.continueCount, gm.retryCount));
			godColumn.gameObject.SetActive(true);
			roomTable.Reposition();
		} else {
			seecapp.RandomAPP ();
		}
	}

	public void ConfirmItemGod(){
		if (godFlag && !godColumn.gameObject.activeSelf) {
			godColumn.setText ("感谢您游玩\n《你相信神吗》。                  ");
			godColumn.gameObject.SetActive(true);
			godColumn.setBadge (0);
			movieBtn.SetActive(true);
			roomTable.Reposition ();
			// Timed removal; ShowGodRoom and HideGodRoom cancel it if it is still pending.
			Invoke ("HideGodRoom", 60);
		} else {
			if (hideFlag) {
				hideFlag = false;
				roomTable.Reposition ();
			}
		}
	}

	public void ShowGodRoom(){
		// Ending mode replaces the timed column: any pending hide is cancelled and the column is
		// hidden before godEndFlag is set.
		if (godFlag) {
			if (IsInvoking ("HideGodRoom")) {
				CancelInvoke ("HideGodRoom");
			}
			HideGodRoom ();
		}
		godEndFlag = true;
	}

	public void ShowMovieGodRoom(){
		// Only one god mode at a time: this does nothing while either flag is set.
		if (godEndFlag || godFlag) {
			return;
		}
		godFlag = true;
		GameManager.Instance.dialog.OnReplyBannerNotify (5);
	}

	public void HideGodRoom(){
		godFlag = false;
		movieBtn.SetActive(false);
		godColumn.gameObject.SetActive(false);
		if (IsInvoking ("HideGodRoom")) {
			CancelInvoke ("HideGodRoom");
		}
		// Repositioning needs the list visible; otherwise hideFlag defers it to OnEnable or
		// ConfirmItemGod.
		if (godColumn.transform.parent.gameObject.activeInHierarchy) {
			roomTable.Reposition ();
		} else {
			hideFlag = true;
		}
	}

	public void ShowGodChat(){
		if (godFlag) {
			HideGodRoom ();
			GameManager.Instance.dialog.ShowMovieItemConfirm ();
		} else {
			if (godEndFlag) {
				godEndFlag = false;
				HideGodRoom ();
				GameManager.Instance.EndingStart ();
			}
		}
	}

	public void RoomAnLock(int roomNum){
		columns [roomNum].ShowColumn ();
		roomCount++;
		roomCountLB.text = string.Format("友だち（{0}）", roomCount);
	}

	public void RoomNotifycation(int roomNum, int badge, string text){
		columns [roomNum].setText (text);
		RoomBadge (roomNum, badge);
		RoomNotifySort (roomNum);
	}

	public void RoomBadge(int roomNum, int badge){
		columns [roomNum].setBadge (badge);
		// A badge of zero means the room was read. The room's old count, still stored in
		// GameManager, is subtracted before updateBadge overwrites it. For example, a total of 5
		// with the room holding 3 becomes 2.
		if (badge != 0) {
			totalBadge += badge;
		} else {
			totalBadge -= GameManager.Instance.getBadgeCount (roomNum);
		}
		GameManager.Instance.updateBadge (roomNum, badge);
		if (totalBadge > 0) {
			tabBadge.alpha = 1;
			tabBadgeLB.text = totalBadge.ToString();
		} else {
			tabBadge.alpha = 0;
		}
	}

	public void ClearBadge(){
		totalBadge = 0;
	}

	private void RoomNotifySort(int roomNum){
		// The first call names the column "-1" and the next "-2", so each later notification gets
		// a smaller number than any before it.
		roomCountNext--;
		columns [roomNum].name = roomCountNext.ToString ();
		if (this.gameObject.activeSelf) {
			roomTable.Reposition ();
		} else {
			sortFlag = true;
		}
	}
}
