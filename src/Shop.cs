/*
 * Drives the item shop screen: it switches between the free and paid lists, opens purchase
 * dialogs, and shows item counts that GameManager pushes through registered delegates. Each count
 * update rewrites its label, marks items sold out, and pulses the matching icon with a DOTween
 * scale. paidFlag records which list is shown, so enabling or disabling the shop also shows or
 * hides the paid bottom buttons.
 */
using UnityEngine;
using DG.Tweening;

public class Shop : MonoBehaviour {
	[SerializeField]
	public bool paidFlag = false;//課金アイテムかどうか

	[SerializeField]
	private GameObject free = null;//リストタイプフリー
	[SerializeField]
	private GameObject paid = null;//リストタイプ課金アイテム
	[SerializeField]
	private GameObject paidBottomBtns = null;
	[SerializeField]
	private GameObject restoreBtn = null;
	[SerializeField]
	private UIButton freeBtn = null;
	[SerializeField]
	private UIButton paidBtn = null;

	[SerializeField]
	private UILabel badgeLB0 = null;//ヒントアイテム所持数
	[SerializeField]
	private UILabel badgeLB1 = null;//残り時間アイテム所持数
	[SerializeField]
	private UILabel badgeLB2 = null;//残り時間上限アイテム所持数
	[SerializeField]
	private UILabel limitLB = null;//購入可能数

	[SerializeField]
	private UIButton hintBtn = null;
	[SerializeField]
	private UIButton cureBtn = null;
	[SerializeField]
	private UIButton maxupBtn = null;
	[SerializeField]
	private UILabel hintBtnLB = null;
	[SerializeField]
	private UILabel cureBtnLB = null;
	[SerializeField]
	private UILabel maxupBtnLB = null;
	[SerializeField]
	private UIButton[] nonConsumeBtns = null;
	[SerializeField]
	private UILabel[] nonConsumeLB = null;

	[SerializeField]
	private Transform[] spTrans = null;
	/// <summary>
	/// Each animeFlag guards the pulse of the spTrans entry with the same index, from 0 to 2.
	/// </summary>
	[SerializeField]
	private bool animeFlag0 = false;
	[SerializeField]
	private bool animeFlag1 = false;
	[SerializeField]
	private bool animeFlag2 = false;

	void Start () {
		// The shop opens on the free list; the three delegates then receive count changes from
		// GameManager.
		OnFree ();
		GameManager.Instance.addDelegateHintItem(UpdateHintItemCount);
		GameManager.Instance.addDelegateTimeItemCure(UpdateTimeItemCureCount);
		GameManager.Instance.addDelegateTimeItemMax (UpdateTimeItemMaxCount);
		restoreBtn.SetActive (false);
	}

	private void OnEnable(){
		// The bottom buttons follow the shop's own visibility, but only while the paid list is
		// selected.
		if (paidFlag) {
			paidBottomBtns.SetActive (true);
		}
	}

	private void OnDisable(){
		if (paidFlag) {
			paidBottomBtns.SetActive (false);
		}
	}

	public void OnFree(){
		paidFlag = false;
		free.SetActive (true);
		paid.SetActive (false);
		freeBtn.isEnabled = false;
		paidBtn.isEnabled = true;
		paidBottomBtns.SetActive (false);
	}

	public void OnNonFree(){
		paidFlag = true;
		free.SetActive (false);
		paid.SetActive (true);
		freeBtn.isEnabled = true;
		paidBtn.isEnabled = false;
		paidBottomBtns.SetActive (true);
	}

	public void OnBuyPointItem(){
		// The pressed button's GameObject name must parse as an integer and selects the item;
		// numbers other than 0 to 2 open nothing. Items 0 and 1 pass 10, and item 2 passes
		// GameManager.timeItemLimit.
		int nameNum = int.Parse(UIButton.current.name);
		switch (nameNum) {
		case 0:
			GameManager.Instance.dialog.ShowBuyItem(nameNum, 10);
			break;
		case 1:
			GameManager.Instance.dialog.ShowBuyItem(nameNum, 10);
			break;
		case 2:
			GameManager.Instance.dialog.ShowBuyItem(nameNum, GameManager.Instance.timeItemLimit);
			break;
		}
	}

	private void UpdateHintItemCount(int count, bool infinite){
		// infinite marks the hint item as unlimited: the badge shows ∞ and the buy button is
		// disabled as sold out.
		if (infinite) {
			badgeLB0.text = "∞";
			hintBtn.isEnabled = false;
			hintBtnLB.text = "売り切れ";
		} else {
			badgeLB0.text = count.ToString ();
		}
		// animeFlag0 blocks a second pulse while one runs. The callback sets all axes back to the
		// x scale captured before the pulse, so 1.0 grows toward 1.25 over 0.5 s and then snaps
		// back to 1.0.
		if (this.gameObject.activeSelf && !animeFlag0) {
			animeFlag0 = true;
			float defScale = spTrans [0].localScale.x;
			spTrans [0].DOScale (defScale + 0.25f, 0.5f).SetEase (Ease.InOutBack).OnComplete (() => {
				spTrans [0].setScaleXYZ (defScale);
				animeFlag0 = false;
			});
		}
	}

	private void UpdateTimeItemCureCount(string count){
		badgeLB1.text = count;
		if (this.gameObject.activeSelf && !animeFlag1) {
			animeFlag1 = true;
			float defScale = spTrans [1].localScale.x;
			spTrans [1].DOScale (defScale + 0.25f, 0.5f).SetEase (Ease.InOutBack).OnComplete (() => {
				spTrans [1].setScaleXYZ (defScale);
				animeFlag1 = false;
			});
		}
	}

	private void UpdateTimeItemMaxCount(int count, int limit){
		// Once non-consumable item 0 is owned, count updates are ignored so that the ∞ and
		// sold-out labels set by OnSoldOut stay.
		if (SingletonMonoBehaviourFast<GameManager>.Instance.nonConsumeItem [0]) {
			return;
		}
		badgeLB2.text = count.ToString ();
		limitLB.text = string.Format ("残り  {0}つ", limit);
		// A remaining limit of 0 disables the max-up button.
		if (limit == 0) {
			maxupBtn.isEnabled = false;
			maxupBtnLB.text = "売り切れ";
		}
		if (this.gameObject.activeSelf && !animeFlag2) {
			animeFlag2 = true;
			float defScale = spTrans [2].localScale.x;
			spTrans [2].DOScale (defScale + 0.25f, 0.5f).SetEase (Ease.InOutBack).OnComplete (() => {
				spTrans [2].setScaleXYZ (defScale);
				animeFlag2 = false;
			});
		}
	}

	public void OnSoldOut(int num){
		// Marks non-consumable num as bought; item 0 also sells out the cure and max-up items and
		// shows ∞ for the max-up count.
		nonConsumeBtns [num].isEnabled = false;
		nonConsumeLB [num].text = "購入済み";
		switch (num) {
		case 0:
			cureBtn.isEnabled = false;
			maxupBtn.isEnabled = false;
			cureBtnLB.text = "売り切れ";
			maxupBtnLB.text = "売り切れ";
			badgeLB2.text = "∞";
			break;
		}
	}
}
