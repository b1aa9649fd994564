/*
 * Runs a chat-style story screen: tab switching, a name and gender settings panel, per-room chat
 * history and live replies, choices that move a balance gauge and a mental gauge, and endings.
 * Per-room arrays indexed by room number hold progress, and tempRoomNum marks the room whose chat
 * is open. LoadSetChatMessages and ReLoadChatMessage rebuild history from saved counts through
 * InitChatData. OnChoice applies a choice, saves it through GameManager, animates the gauges and
 * switches to wait mode. OnConfirmBannerNotify then plays ReplyMessage in the open room or queues
 * notify lines for another room. animeFlag, sendFlag, openFlag and showStateFlag gate input so
 * slides and message playback do not overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Messanger : MonoBehaviour
{
	[SerializeField]
	private BackManager background;

	[SerializeField]
	private UILabel myPointLB;

	[SerializeField]
	private string[] titleSt;

	[SerializeField]
	private string[] roomNameSt;

	[SerializeField]
	private UIButton[] tabBtns;

	[SerializeField]
	private GameObject[] tabObjs;

	[SerializeField]
	private UISprite titleSP;

	[SerializeField]
	private GameObject bottomFrame;

	[SerializeField]
	private GameObject topButtons;

	[SerializeField]
	private GameObject effectSP;

	/// <summary>
	/// Index of the shown tab: 0 friend, 1 talk, 2 shop, 3 my page. The value 5 means no tab has
	/// been shown yet, so OnTab skips hiding a previous tab.
	/// </summary>
	[SerializeField]
	public int tabNum = 5;

	[SerializeField]
	public Friend friend;

	[SerializeField]
	public Room room;

	[SerializeField]
	private Transform roomTableTrans;

	[SerializeField]
	private GameObject roomListObj;

	/// <summary>
	/// Built on first use with auto-kill off so later opens call Restart on the same sequence
	/// instead of allocating a new one; cCloseSeq, mOpenSeq and mCloseSeq follow the same pattern.
	/// </summary>
	[SerializeField]
	private Sequence cOpenSeq;

	[SerializeField]
	private Sequence cCloseSeq;

	/// <summary>
	/// True while a panel slide runs. ShowChat, HideChat, ShowNameChange and HideNameChange do
	/// nothing while it is set, and their completion callbacks clear it.
	/// </summary>
	[SerializeField]
	private bool animeFlag;

	/// <summary>
	/// Mirrors the last KeyBoardMode argument. True means the open room is waiting for a reply
	/// (clock icon, wait buttons); false means choices are offered.
	/// </summary>
	[SerializeField]
	private bool tempWaitFlag;

	[SerializeField]
	private GameClear gameClear;

	[SerializeField]
	private GameObject chat;

	[SerializeField]
	private GameObject gameOver;

	[SerializeField]
	private ChatManager chatManager;

	[SerializeField]
	private Transform chatTableTrans;

	[SerializeField]
	private UIGrid choiceBtnGrid;

	[SerializeField]
	private UILabel[] choiceLBs;

	/// <summary>
	/// Set only when the keyboard slide up finishes and cleared only when the slide down finishes,
	/// so during the 0.25 s or 0.2 s tween it still holds the previous value.
	/// </summary>
	[SerializeField]
	public bool openFlag;

	/// <summary>
	/// True while a choice is being sent or a reply is playing; ShowChoices, ShowStatus, ShowHint,
	/// OnProfile and OnImage ignore input while it is set.
	/// </summary>
	[SerializeField]
	public bool sendFlag;

	[SerializeField]
	private GameObject cBackBtn;

	[SerializeField]
	private GameObject waitMode;

	[SerializeField]
	private GameObject choiceMode;

	[SerializeField]
	private GameObject waitButtons;

	[SerializeField]
	private GameObject choiceButons;

	[SerializeField]
	private GameObject movieBtn;

	[SerializeField]
	private GameObject skipBtn;

	[SerializeField]
	private Transform keyBoard;

	[SerializeField]
	private UIWidget balanceFrame;

	[SerializeField]
	private UIWidget stateLBFrame;

	[SerializeField]
	private UILabel chatPtLB;

	[SerializeField]
	private UILabel addPtLB;

	[SerializeField]
	private UILabel topBalance;

	[SerializeField]
	private UILabel topMental;

	[SerializeField]
	private UILabel cureItemLB;

	[SerializeField]
	private UILabel timeItemLB;

	[SerializeField]
	private UILabel timeItemWaitLB;

	[SerializeField]
	private UILabel left;

	[SerializeField]
	private UILabel right;

	[SerializeField]
	private UILabel under;

	[SerializeField]
	private UILabel lValue;

	[SerializeField]
	private UILabel rValue;

	[SerializeField]
	private UILabel mValue;

	[SerializeField]
	private UILabel waitLB;

	[SerializeField]
	private UISprite balanceSP;

	[SerializeField]
	private UISprite mentalSP;

	[SerializeField]
	private UISprite blackBack;

	[SerializeField]
	private UISprite openMark;

	[SerializeField]
	private UISprite waitSP;

	[SerializeField]
	private UISprite topBalanceSP;

	[SerializeField]
	private UISprite topMentalSP;

	[SerializeField]
	private Color leftColor;

	[SerializeField]
	private Color rightColor;

	/// <summary>
	/// Room whose chat is open. ReLoadChatMessage sets it to -1 so the next OnShowTalkRoom rebuilds
	/// the chat table.
	/// </summary>
	[SerializeField]
	private int tempRoomNum;

	/// <summary>
	/// Per-room progress: 0 while the story runs, 1 after the bad ending, and 2, 3, 4 after endings
	/// 0, 1, 2 (set by SetEnding).
	/// </summary>
	[SerializeField]
	private int[] progressType;

	/// <summary>
	/// Current message id per room. Ids below maxNum index messageDatas; ids from maxNum upward
	/// index endingDatas at id minus maxNum.
	/// </summary>
	[SerializeField]
	private int[] nowID;

	/// <summary>
	/// Number of story messages per room, taken from the length of messageDatas in
	/// LoadSetChatMessages; the last story message has id maxNum - 1.
	/// </summary>
	[SerializeField]
	private int[] maxNum;

	/// <summary>
	/// Length in seconds of the current wait per room; ConfirmWaitCount divides the remaining wait
	/// by it to fill the progress sprite.
	/// </summary>
	[SerializeField]
	private int[] waitTime;

	/// <summary>
	/// Last chosen choice index per room; it picks the messagePre variant and the waitTime entry of
	/// the message that follows the choice.
	/// </summary>
	[SerializeField]
	private int[] selectNum;

	/// <summary>
	/// Countdown in seconds while a reply is being typed; SkipWriting sets it to 0 so the typing
	/// loop in the coroutines ends on its next frame.
	/// </summary>
	[SerializeField]
	private float writeWait;

	/// <summary>
	/// Current MessageData per room: the message whose choices are offered and whose text plays as
	/// the next reply.
	/// </summary>
	[SerializeField]
	private MessageData[] nowMessageData;

	[SerializeField]
	private Sequence rotateSeq;

	[SerializeField]
	private MessageDatas[] messageDatas;

	[SerializeField]
	private MessageDatas[] endingDatas;

	[SerializeField]
	private Shop shop;

	[SerializeField]
	public bool myPageFlag;

	/// <summary>
	/// Gender picked in the settings panel, 0 or 1; OnSubmit saves it and OnConfirm compares
	/// against the saved value.
	/// </summary>
	[SerializeField]
	private int maleNum;

	[SerializeField]
	private GameObject mBackBtn;

	[SerializeField]
	private Transform SettingTrans;

	[SerializeField]
	private Transform NameChangeTrans;

	[SerializeField]
	private Sequence mOpenSeq;

	[SerializeField]
	private Sequence mCloseSeq;

	[SerializeField]
	private UIButton maleBtn;

	[SerializeField]
	private UIButton femaleBtn;

	[SerializeField]
	private UIButton okBtn;

	[SerializeField]
	private UILabel myName_setting;

	[SerializeField]
	private UILabel myName_change;

	[SerializeField]
	private UIInput firstInput;

	[SerializeField]
	private UIInput lastInput;

	/// <summary>
	/// True while the enlarged status panel from ShowStatus is shown.
	/// </summary>
	[SerializeField]
	private bool showStateFlag;

	[SerializeField]
	private UIButton showStateBtn;

	[SerializeField]
	private GameObject discriptParam;

	[SerializeField]
	private UIButton continueMovie;

	/// <summary>
	/// True after ShowAnswer has filled the hint marks; setChoices clears the marks and the flag
	/// when the next choices are set.
	/// </summary>
	[SerializeField]
	private bool cHintFlag;

	[SerializeField]
	private bool alertFlag;

	[SerializeField]
	private GameObject cHintBtn;

	[SerializeField]
	private GameObject howtoBtn;

	[SerializeField]
	private UILabel cHintCountLB;

	[SerializeField]
	private UISprite[] goodMarks;

	[SerializeField]
	private UISprite[] mentalMarks;

	/// <summary>
	/// True while the OnChoice gauge sequence runs; ShowStatus refuses to open while it is set.
	/// </summary>
	[SerializeField]
	private bool choiceAnimeFlag;

	/// <summary>
	/// Registers badge callbacks with GameManager and hooks the shop to sold-out events. okBtn
	/// starts disabled and is enabled only when OnConfirm detects an edit.
	/// </summary>
	private void Awake()
	{
		Debug.Log("Messager : Awake");
		GameManager.Instance.addDelegateTimeItem(UpdateTimeCountBadge);
		GameManager.Instance.addDelegateHintItem(UpdateHintCountBadge);
		GameManager.Instance.addDelegateTimeItemCure(UpdateCureCountBadge);
		GameManager.Instance.soldOutItem += shop.OnSoldOut;
		okBtn.isEnabled = false;
	}

	/// <summary>
	/// Applies saved gender first, then saved names to the labels and input defaults;
	/// ChangeMaleButtons also calls OnConfirm to refresh okBtn.
	/// </summary>
	public void UpdateUserSetting()
	{
		ChangeMaleButtons(GameManager.Instance.getMaleNum());
		ChangeMyNames(GameManager.Instance.firstName, GameManager.Instance.lastName);
		ChangeDefalutText(GameManager.Instance.firstName, GameManager.Instance.lastName);
	}

	private void UpdateHintCountBadge(int count, bool infinite)
	{
		// The infinite flag wins over count, so the badge shows the infinity sign whatever the
		// count is.
		if (infinite)
		{
			cHintCountLB.text = "∞";
		}
		else
		{
			cHintCountLB.text = count.ToString();
		}
	}

	private void UpdateTimeCountBadge(string count)
	{
		timeItemLB.text = count;
	}

	private void UpdateCureCountBadge(string count)
	{
		cureItemLB.text = count;
	}

	/// <summary>
	/// OnFriend, OnTalk, OnShop and OnMyPage map to tabs 0 to 3; all but the talk tab also ask
	/// GameManager to show an interstitial.
	/// </summary>
	public void OnFriend()
	{
		GameManager.Instance.DelayShowInter();
		OnTab(0);
	}

	public void OnTalk()
	{
		OnTab(1);
	}

	public void OnShop()
	{
		GameManager.Instance.DelayShowInter();
		OnTab(2);
	}

	public void OnMyPage()
	{
		GameManager.Instance.DelayShowInter();
		OnTab(3);
	}

	/// <summary>
	/// Opens the talk tab in a tutorial layout: room list, frames, top buttons and help button are
	/// hidden, background 5 is shown and only the choice buttons stay. OnInitTalkEnd, OnGodItemEnd
	/// and OnGodEndingEnd undo the same set and differ only in the tab they return to (0, 1, 0).
	/// </summary>
	public void OnInitTalk()
	{
		OnTab(1);
		waitMode.SetActive(false);
		choiceMode.SetActive(false);
		bottomFrame.SetActive(false);
		titleSP.spriteName = "howto_bt";
		titleSP.MakePixelPerfect();
		background.ChangeBackground(5);
		howtoBtn.SetActive(false);
		topButtons.SetActive(false);
		roomListObj.SetActive(false);
		choiceButons.SetActive(true);
	}

	public void OnInitTalkEnd()
	{
		bottomFrame.SetActive(true);
		howtoBtn.SetActive(true);
		topButtons.SetActive(true);
		roomListObj.SetActive(true);
		choiceButons.SetActive(false);
		background.DefBackground();
		OnTab(0);
	}

	public void OnGodItemEnd()
	{
		bottomFrame.SetActive(true);
		howtoBtn.SetActive(true);
		topButtons.SetActive(true);
		roomListObj.SetActive(true);
		choiceButons.SetActive(false);
		background.DefBackground();
		OnTab(1);
	}

	public void OnGodEndingEnd()
	{
		bottomFrame.SetActive(true);
		howtoBtn.SetActive(true);
		topButtons.SetActive(true);
		roomListObj.SetActive(true);
		choiceButons.SetActive(false);
		background.DefBackground();
		OnTab(0);
	}

	/// <summary>
	/// When my page is shown with the name change panel open, any tab press closes that panel and
	/// leaves the tab unchanged. Otherwise the previous tab's button is re-enabled and its object
	/// hidden, and the new tab's button is disabled so it cannot be pressed again. titleSt, tabBtns
	/// and tabObjs need an entry at num.
	/// </summary>
	public void OnTab(int num)
	{
		if (tabNum == 3 && myPageFlag)
		{
			HideNameChange();
			return;
		}
		if (tabNum != 5)
		{
			tabBtns[tabNum].isEnabled = true;
			tabObjs[tabNum].SetActive(false);
		}
		titleSP.spriteName = titleSt[num];
		titleSP.MakePixelPerfect();
		tabBtns[num].isEnabled = false;
		tabObjs[num].SetActive(true);
		tabNum = num;
	}

	public void ShowHowto()
	{
		Debug.Log("ShowHowto : " + tabNum);
		// Help for the current tab; tab 2 chooses paid or free shop help by shop.paidFlag, and any
		// other value such as the initial 5 shows nothing.
		switch (tabNum)
		{
		case 0:
			GameManager.Instance.dialog.dFriend();
			break;
		case 1:
			GameManager.Instance.dialog.dRoom();
			break;
		case 2:
			if (shop.paidFlag)
			{
				GameManager.Instance.dialog.dShopPaid();
			}
			else
			{
				GameManager.Instance.dialog.dShopFree();
			}
			break;
		case 3:
			GameManager.Instance.dialog.dMyPage();
			break;
		}
	}

	/// <summary>
	/// When the label is visible the point count runs from prePt to nextPt over 2 s and chatPtLB
	/// copies the final text on completion; when hidden both labels jump straight to nextPt.
	/// </summary>
	public void ShowCountPoint(int prePt, int nextPt)
	{
		if (myPointLB.gameObject.activeInHierarchy)
		{
			DOTween.To(() => prePt, delegate(int value)
			{
				myPointLB.text = string.Format("{0}pt", value);
			}, nextPt, 2f).OnComplete(delegate
			{
				chatPtLB.text = myPointLB.text;
			});
		}
		else
		{
			myPointLB.text = string.Format("{0}pt", nextPt);
			chatPtLB.text = myPointLB.text;
		}
	}

	/// <summary>
	/// Slides the settings panel to x -640 while the name change panel slides to 0, both over 0.25
	/// s. The completion callback sets myPageFlag, which makes OnTab close this panel.
	/// </summary>
	public void ShowNameChange()
	{
		if (!animeFlag)
		{
			animeFlag = true;
			topButtons.SetActive(false);
			NameChangeTrans.gameObject.SetActive(true);
			if (mOpenSeq == null)
			{
				mOpenSeq = DOTween.Sequence();
				mOpenSeq.Append(SettingTrans.DOLocalMoveX(-640f, 0.25f));
				mOpenSeq.Join(NameChangeTrans.DOLocalMoveX(0f, 0.25f));
				mOpenSeq.OnComplete(ShowNameChangeComplete);
				mOpenSeq.SetAutoKill(false);
			}
			else
			{
				mOpenSeq.Restart(true);
			}
		}
	}

	private void ShowNameChangeComplete()
	{
		mBackBtn.SetActive(true);
		SettingTrans.gameObject.SetActive(false);
		animeFlag = false;
		myPageFlag = true;
	}

	/// <summary>
	/// Unsaved edits (okBtn enabled) open a confirm dialog instead of closing; OnSave and
	/// OnSaveCancel disable okBtn and call back here. A true result from
	/// GameManager.NameChangeConfirm also keeps the panel open. myPageFlag is cleared when the
	/// slide starts, not when it ends.
	/// </summary>
	public void HideNameChange()
	{
		if (animeFlag)
		{
			return;
		}
		if (okBtn.isEnabled)
		{
			GameManager.Instance.dialog.ShowChangeConfirm();
		}
		else if (!GameManager.Instance.NameChangeConfirm())
		{
			animeFlag = true;
			SettingTrans.gameObject.SetActive(true);
			myPageFlag = false;
			if (mCloseSeq == null)
			{
				mCloseSeq = DOTween.Sequence();
				mCloseSeq.Append(NameChangeTrans.DOLocalMoveX(640f, 0.25f));
				mCloseSeq.Join(SettingTrans.DOLocalMoveX(0f, 0.25f));
				mCloseSeq.OnComplete(HideNameChangeComplete);
				mCloseSeq.SetAutoKill(false);
			}
			else
			{
				mCloseSeq.Restart(true);
			}
		}
	}

	private void HideNameChangeComplete()
	{
		topButtons.SetActive(true);
		mBackBtn.SetActive(false);
		NameChangeTrans.gameObject.SetActive(false);
		animeFlag = false;
	}

	/// <summary>
	/// Edits are found by comparing each input label with its defaultText, which ChangeDefalutText
	/// keeps equal to the saved names. maleBtn is disabled when male (0) is picked, so its enabled
	/// state reads as the picked number: saved 0 and a tap on female enables maleBtn, giving 1
	/// against 0, so okBtn turns on.
	/// </summary>
	public void OnConfirm()
	{
		bool changeFlag = false;
		if (firstInput.label.text != firstInput.defaultText)
		{
			changeFlag = true;
			Debug.Log("名字有变更 ");
		}
		if (lastInput.label.text != lastInput.defaultText)
		{
			changeFlag = true;
			Debug.Log("姓氏有变更 ");
		}
		if ((maleBtn.isEnabled ? 1 : 0) != GameManager.Instance.getMaleNum())
		{
			changeFlag = true;
			Debug.Log("性别有变更  ");
		}
		okBtn.isEnabled = changeFlag;
	}

	/// <summary>
	/// Each name is cut to its first four characters, so "Alexander" becomes "Alex". Saving happens
	/// only when both parts are non-empty and saveMySetting returns true; then labels and defaults
	/// are updated so OnConfirm sees no edit. okBtn is disabled in every case.
	/// </summary>
	public void OnSubmit()
	{
		string first;
		if (firstInput.label.text.Length >= 4)
		{
			first = firstInput.label.text.Substring(0, 4);
		}
		else
		{
			first = firstInput.label.text;
		}
		string last;
		if (lastInput.label.text.Length >= 4)
		{
			last = lastInput.label.text.Substring(0, 4);
		}
		else
		{
			last = lastInput.label.text;
		}
		if (!string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(last) && GameManager.Instance.saveMySetting(first, last, maleNum))
		{
			ChangeMyNames(first, last);
			ChangeDefalutText(first, last);
		}
		okBtn.isEnabled = false;
	}

	/// <summary>
	/// OnSubmit runs first so okBtn is already disabled when HideNameChange checks it; otherwise
	/// the confirm dialog would open again.
	/// </summary>
	public void OnSave()
	{
		GameManager.Instance.HideDialog();
		OnSubmit();
		HideNameChange();
	}

	/// <summary>
	/// Discards edits by restoring the names from defaultText and the gender buttons and maleNum
	/// from the saved gender, then disables okBtn so HideNameChange can close the panel.
	/// </summary>
	public void OnSaveCancel()
	{
		GameManager.Instance.HideDialog();
		ChangeMyNames(firstInput.defaultText, lastInput.defaultText);
		if (GameManager.Instance.getMaleNum() == 0)
		{
			maleBtn.isEnabled = false;
			femaleBtn.isEnabled = true;
		}
		else
		{
			maleBtn.isEnabled = true;
			femaleBtn.isEnabled = false;
		}
		maleNum = GameManager.Instance.getMaleNum();
		okBtn.isEnabled = false;
		HideNameChange();
	}

	private void ChangeDefalutText(string first, string last)
	{
		firstInput.defaultText = first;
		lastInput.defaultText = last;
	}

	/// <summary>
	/// Both name labels show the last name first, separated by a space; the inputs receive each
	/// part separately.
	/// </summary>
	private void ChangeMyNames(string FirstName, string LastName)
	{
		myName_setting.text = string.Format("{0} {1}", LastName, FirstName);
		myName_change.text = string.Format("{0} {1}", LastName, FirstName);
		firstInput.label.text = FirstName;
		firstInput.value = FirstName;
		lastInput.label.text = LastName;
		lastInput.value = LastName;
	}

	public void OnMale()
	{
		ChangeMaleButtons(0);
	}

	public void OnFeMale()
	{
		ChangeMaleButtons(1);
	}

	/// <summary>
	/// The button of the picked gender is disabled so it reads as selected; the other is enabled so
	/// it can be tapped.
	/// </summary>
	private void ChangeMaleButtons(int num)
	{
		if (num == 0)
		{
			maleBtn.isEnabled = false;
			femaleBtn.isEnabled = true;
		}
		else
		{
			maleBtn.isEnabled = true;
			femaleBtn.isEnabled = false;
		}
		maleNum = num;
		OnConfirm();
	}

	public int OnFriendAnLock(int charaNum)
	{
		Debug.Log("OnFriendAnLock : " + charaNum);
		return friend.FriendAnLock(charaNum);
	}

	/// <summary>
	/// The room number is parsed from the name of the pressed button, so room buttons must be named
	/// with an integer; int.Parse throws otherwise. The room content is built before the slide
	/// starts so it is ready when the chat table moves in.
	/// </summary>
	public void ShowChat()
	{
		if (!animeFlag)
		{
			animeFlag = true;
			int roomNum = int.Parse(UIButton.current.name);
			Debug.Log("ShowChat : " + roomNum);
			topButtons.SetActive(false);
			chatTableTrans.parent.gameObject.SetActive(true);
			OnShowTalkRoom(roomNum);
			cBackBtn.SetActive(true);
			if (cOpenSeq == null)
			{
				cOpenSeq = DOTween.Sequence();
				cOpenSeq.Append(roomTableTrans.DOLocalMoveX(-640f, 0.25f));
				cOpenSeq.Join(chatTableTrans.DOLocalMoveX(0f, 0.25f));
				cOpenSeq.OnComplete(ShowChatComplete);
				cOpenSeq.SetAutoKill(false);
			}
			else
			{
				cOpenSeq.Restart(true);
			}
		}
	}

	/// <summary>
	/// After the slide, fades the gauge frame in over 0.5 s, then fills the mental gauge from 0 and
	/// the balance gauge from 0.5 to the saved values together. The id "initStateChange" lets
	/// ShowStatus refuse while this runs. animeFlag is cleared at once, not at the end of this
	/// sequence.
	/// </summary>
	private void ShowChatComplete()
	{
		roomListObj.gameObject.SetActive(false);
		bottomFrame.SetActive(false);
		keyBoard.gameObject.SetActive(true);
		titleSP.spriteName = roomNameSt[tempRoomNum];
		titleSP.MakePixelPerfect();
		Sequence sequence = DOTween.Sequence();
		sequence.SetId("initStateChange");
		sequence.Append(DOTween.To(() => 0f, delegate(float value)
		{
			balanceFrame.alpha = value;
		}, 1f, 0.5f));
		sequence.Append(DOTween.To(() => 0f, delegate(float value)
		{
			mentalSP.fillAmount = value;
		}, GameManager.Instance.charaMentals[tempRoomNum], 0.5f));
		sequence.Join(DOTween.To(() => 0.5f, delegate(float value)
		{
			balanceSP.fillAmount = value;
		}, GameManager.Instance.charaBalances[tempRoomNum], 0.5f));
		animeFlag = false;
		chatManager.Resize();
	}

	/// <summary>
	/// With the keyboard open, the first press only closes it. The spinning wait icon is paused and
	/// reset, and the gauges go back to the start values (alpha 0, mental 0, balance 0.5) that
	/// ShowChatComplete animates from.
	/// </summary>
	public void HideChat()
	{
		if (!animeFlag)
		{
			if (openFlag)
			{
				HideChoices();
				return;
			}
			if (tempWaitFlag)
			{
				Debug.Log("回転アニメーションストップ");
				DOTween.Pause("Rotate");
				openMark.transform.setRotateZ(0f);
			}
			animeFlag = true;
			if (movieBtn.activeSelf)
			{
				movieBtn.SetActive(false);
			}
			if (effectSP.activeSelf)
			{
				effectSP.SetActive(false);
			}
			background.DefBackground();
			roomListObj.gameObject.SetActive(true);
			balanceFrame.alpha = 0f;
			mentalSP.fillAmount = 0f;
			balanceSP.fillAmount = 0.5f;
			if (cCloseSeq == null)
			{
				cCloseSeq = DOTween.Sequence();
				cCloseSeq.Append(chatTableTrans.DOLocalMoveX(640f, 0.25f));
				cCloseSeq.Join(roomTableTrans.DOLocalMoveX(0f, 0.25f));
				cCloseSeq.OnComplete(HideChatComplete);
				cCloseSeq.SetAutoKill(false);
			}
			else
			{
				cCloseSeq.Restart(true);
			}
		}
	}

	/// <summary>
	/// Also called directly by EndingSetting1, not only at the end of the close slide.
	/// </summary>
	private void HideChatComplete()
	{
		topButtons.SetActive(true);
		cBackBtn.SetActive(false);
		chat.SetActive(false);
		balanceSP.fillAmount = 0.5f;
		bottomFrame.SetActive(true);
		keyBoard.gameObject.SetActive(false);
		titleSP.spriteName = titleSt[1];
		titleSP.MakePixelPerfect();
		animeFlag = false;
		GameManager.Instance.DelayShowInter();
		room.ConfirmItemGod();
	}

	/// <summary>
	/// Stores the room's story and ending data and its message count before InitChatData, which
	/// reads maxNum, messageDatas and endingDatas.
	/// </summary>
	public void LoadSetChatMessages(int roomNum, int badge, int mSaveCount, int cSaveCount, MessageDatas md, MessageDatas ed)
	{
		friend.InitFriendAnLock(roomNum);
		room.RoomAnLock(roomNum);
		messageDatas[roomNum] = md;
		endingDatas[roomNum] = ed;
		maxNum[roomNum] = md.messageDataArray.Length;
		InitChatData(roomNum, badge, mSaveCount, cSaveCount);
	}

	public void ReLoadChatMessage(int roomNum, int badge, int mSaveCount, int cSaveCount)
	{
		chatManager.ResetTable(roomNum);
		InitChatData(roomNum, badge, mSaveCount, cSaveCount);
		// -1 matches no room, so the next OnShowTalkRoom calls ShowChatRoomSetting again.
		tempRoomNum = -1;
	}

	/// <summary>
	/// Used for the room on screen: after rebuilding, the gauges are set straight to the saved
	/// values without animation and the choices are shown.
	/// </summary>
	public void ResetChatData(int roomNum, int badge, int mSaveCount, int cSaveCount)
	{
		if (movieBtn.activeSelf)
		{
			movieBtn.SetActive(false);
		}
		if (effectSP.activeSelf)
		{
			effectSP.SetActive(false);
		}
		chatManager.ResetTable(roomNum);
		InitChatData(roomNum, badge, mSaveCount, cSaveCount);
		mentalSP.fillAmount = GameManager.Instance.charaMentals[roomNum];
		balanceSP.fillAmount = GameManager.Instance.charaBalances[roomNum];
		KeyBoardMode(false);
		setChoices();
	}

	/// <summary>
	/// Replays the first mSaveCount saved message ids into the chat. Messages with an index below
	/// cSaveCount also get the saved choice appended. When the room is waiting, the last saved
	/// message becomes current but is not printed yet. Reaching an ending id prints that ending's
	/// lead lines, marks the ending and returns before the badge update below.
	/// </summary>
	private void InitChatData(int roomNum, int badge, int mSaveCount, int cSaveCount)
	{
		chatManager.ShowChatRoomSetting(roomNum);
		int messageNum = 0;
		string[] messagePres = null;
		string[] messages = null;
		int[] messageType = null;
		string choiceText = null;
		nowID[roomNum] = 0;
		progressType[roomNum] = 0;
		bool waitFlag = GameManager.Instance.charaWaitsFlag[roomNum];
		while (messageNum < mSaveCount)
		{
			// nowID and nowMessageData end the loop on the last saved message, which becomes the
			// one whose choices are offered.
			nowID[roomNum] = GameManager.Instance.getMessageID(roomNum, messageNum);
			if (nowID[roomNum] < maxNum[roomNum])
			{
				nowMessageData[roomNum] = messageDatas[roomNum].messageDataArray[nowID[roomNum]];
				if (waitFlag && messageNum == mSaveCount - 1)
				{
					Debug.Log("受信待ちのためまだ表示しない");
				}
				else
				{
					messagePres = nowMessageData[roomNum].messagePre;
					messages = nowMessageData[roomNum].message;
					messageType = nowMessageData[roomNum].messageType;
					if (messagePres != null)
					{
						string preText;
						if (messagePres.Length == 1)
						{
							preText = messagePres[0];
						}
						else
						{
							// selectNum still holds the choice saved for the previous message, set
							// at the end of the previous iteration, so it picks the lead-in
							// variant that follows that choice.
							preText = messagePres[selectNum[roomNum]];
						}
						if (!string.IsNullOrEmpty(preText))
						{
							preText = string.Format(preText, GameManager.Instance.getLastName(roomNum), GameManager.Instance.getFirstName(roomNum));
							// '@' splits lead-in text into separate chat balloons.
							string[] pres = preText.Split('@');
							for (int i = 0; i < pres.Length; i++)
							{
								chatManager.AddMessage(pres[i]);
							}
						}
						if (nowMessageData[roomNum].waitTime != null)
						{
							if (nowMessageData[roomNum].waitTime.Length == 1)
							{
								waitTime[roomNum] = nowMessageData[roomNum].waitTime[0];
							}
							else
							{
								// For an answered message the saved choice picks the wait entry;
								// for the pending one the previous choice is used.
								waitTime[roomNum] = nowMessageData[roomNum].waitTime[(messageNum < cSaveCount) ? GameManager.Instance.getChatChoicesNum(roomNum, messageNum) : selectNum[roomNum]];
							}
						}
					}
					for (int j = 0; j < messages.Length; j++)
					{
						if (messageType != null && messageType[j] == 1)
						{
							chatManager.AddImageMessage(messages[j]);
						}
						else
						{
							string message = string.Format(messages[j], GameManager.Instance.getLastName(roomNum), GameManager.Instance.getFirstName(roomNum));
							chatManager.AddMessage(message);
						}
					}
					if (messageNum < cSaveCount)
					{
						selectNum[roomNum] = GameManager.Instance.getChatChoicesNum(roomNum, messageNum);
						choiceText = nowMessageData[roomNum].choices[selectNum[roomNum]];
						chatManager.AddChoices(choiceText);
					}
				}
			}
			else
			{
				// An id past the story, e.g. 41 with maxNum 40, reads ending entry 1.
				nowMessageData[roomNum] = endingDatas[roomNum].messageDataArray[nowID[roomNum] - maxNum[roomNum]];
				messagePres = nowMessageData[roomNum].messagePre;
				if (messagePres != null)
				{
					string preText;
					if (messagePres.Length == 1)
					{
						preText = messagePres[0];
					}
					else
					{
						preText = messagePres[selectNum[roomNum]];
					}
					if (!string.IsNullOrEmpty(preText))
					{
						preText = string.Format(preText, GameManager.Instance.getLastName(roomNum), GameManager.Instance.getFirstName(roomNum));
						string[] pres = preText.Split('@');
						for (int k = 0; k < pres.Length; k++)
						{
							chatManager.AddMessage(pres[k]);
						}
					}
				}
				SetEnding(roomNum, nowID[roomNum] - maxNum[roomNum]);
				return;
			}
			messageNum++;
		}
		// A waiting room's badge shows the last choice text; otherwise it shows the last message,
		// or a fixed picture text when that message is an image.
		if (waitFlag)
		{
			SetBadge(roomNum, badge, choiceText);
		}
		else if (messageType != null && messageType[messages.Length - 1] == 1)
		{
			SetBadge(roomNum, badge, "收到图片。     ");
		}
		else
		{
			SetBadge(roomNum, badge, messages[messages.Length - 1]);
		}
	}

	/// <summary>
	/// true shows the waiting layout: a clock icon that turns 180 degrees about Z over 1 s after a
	/// 2 s delay, looping without end. The id "Rotate" lets HideChat and the false branch pause it.
	/// false shows the reply icon and choice buttons and stops the spin.
	/// </summary>
	private void KeyBoardMode(bool flag)
	{
		if (flag)
		{
			openMark.spriteName = "icon_clock_mini";
			waitMode.SetActive(true);
			choiceMode.SetActive(false);
			choiceButons.SetActive(false);
			Debug.Log("Rotate : " + flag);
			if (rotateSeq == null)
			{
				rotateSeq = DOTween.Sequence();
				rotateSeq.SetId("Rotate");
				rotateSeq.Append(openMark.transform.DOLocalRotateQuaternion(new Quaternion(0f, 0f, 1f, 0f), 1f).SetDelay(2f));
				rotateSeq.SetLoops(-1);
				rotateSeq.SetAutoKill(false);
			}
			else
			{
				rotateSeq.Restart(true);
			}
		}
		else
		{
			openMark.spriteName = "icon_reply";
			waitMode.SetActive(false);
			choiceMode.SetActive(true);
			choiceButons.SetActive(true);
			DOTween.Pause("Rotate");
			openMark.transform.setRotateZ(0f);
		}
		openMark.MakePixelPerfect();
		tempWaitFlag = flag;
	}

	public void OnShortTime()
	{
		// The time item only refreshes the display when useTimeItem accepts it for the open room.
		if (GameManager.Instance.useTimeItem(tempRoomNum))
		{
			ConfirmWaitCount();
		}
	}

	/// <summary>
	/// Called once a second by InvokeRepeating from ShowChoices. Example: 125 s left of a 300 s
	/// wait shows "02:05" and fills 1 - 125/300, about 0.58.
	/// </summary>
	private void ConfirmWaitCount()
	{
		int wait = GameManager.Instance.charaWaits[tempRoomNum];
		waitLB.text = string.Format("{0:D2}:{1:D2}", wait / 60, wait % 60);
		waitSP.fillAmount = 1f - (float)wait / waitTime[tempRoomNum];
		timeItemWaitLB.text = GameManager.Instance.timeItemCount.ToString();
	}

	private void SetBadge(int roomNum, int badge, string text)
	{
		Debug.Log("InitChatData SetBadge : getName");
		// The text is a format string: {0} becomes the room's last name and {1} its first name.
		string badgeText = string.Format(text, GameManager.Instance.getLastName(roomNum), GameManager.Instance.getFirstName(roomNum));
		room.RoomNotifycation(roomNum, badge, badgeText);
	}

	/// <summary>
	/// Ending 3 unlocks at 100 percent only when OnBadEndingAnLock returns true. For other endings
	/// the gauge fill picks the side: at or below 0.2 the percent is 1 minus the saved balance, at
	/// or above 0.8 the saved balance itself, otherwise 50. Example: balance 0.15 gives 85. A first
	/// unlock takes priority over an update.
	/// </summary>
	private void SaveEnding(int roomNum, int endingNum)
	{
		Debug.Log("SaveEnding : " + endingNum);
		SetEnding(roomNum, endingNum);
		if (endingNum == 3)
		{
			if (GameManager.Instance.OnBadEndingAnLock(roomNum))
			{
				friend.EndingAnLock(roomNum, 3, 100);
			}
		}
		else
		{
			int percent;
			if (balanceSP.fillAmount <= 0.2f)
			{
				percent = Mathf.RoundToInt((1f - GameManager.Instance.charaBalances[roomNum]) * 100f);
			}
			else if (balanceSP.fillAmount >= 0.8f)
			{
				percent = Mathf.RoundToInt(GameManager.Instance.charaBalances[roomNum] * 100f);
			}
			else
			{
				percent = 50;
			}
			if (GameManager.Instance.OnEndingAnLockConfirm(roomNum, endingNum, percent))
			{
				friend.EndingAnLock(roomNum, endingNum, percent);
			}
			else if (GameManager.Instance.OnEndingUpdate(roomNum, endingNum, percent))
			{
				friend.EndingUpdate(roomNum, endingNum, percent);
			}
		}
	}

	private void SetEnding(int roomNum, int endingNum)
	{
		// Maps ending indexes 0, 1, 2 to progressType 2, 3, 4; any other index, including 3,
		// counts as the bad ending 1. The badge count is reset to 0.
		switch (endingNum)
		{
		case 0:
			progressType[roomNum] = 2;
			SetBadge(roomNum, 0, "完成通常结局    ");
			break;
		case 1:
			progressType[roomNum] = 3;
			SetBadge(roomNum, 0, "完成入教结局  ");
			break;
		case 2:
			progressType[roomNum] = 4;
			SetBadge(roomNum, 0, "完成悔改结局  ");
			break;
		default:
			progressType[roomNum] = 1;
			SetBadge(roomNum, 0, "BAD END & 情绪0  ");
			break;
		}
	}

	private void OnShowTalkRoom(int roomNum)
	{
		chat.SetActive(true);
		background.ChangeBackground(roomNum);
		// The chat table is rebuilt only when the room differs from the last one shown here or
		// from the one chatManager shows.
		if (tempRoomNum != roomNum || chatManager.tempNum != roomNum)
		{
			tempRoomNum = roomNum;
			Debug.Log("OnShowTalkRoom -> tempRoomNum != roomNum : " + roomNum);
			chatManager.ShowChatRoomSetting(roomNum);
		}
		if (GameManager.Instance.getBadgeCount(roomNum) > 0)
		{
			Debug.Log("バッチ有り : " + GameManager.Instance.getBadgeCount(roomNum));
			room.RoomBadge(roomNum, 0);
			chatManager.Resize();
		}
		// Whether the room shows wait mode or choices follows the saved wait flag.
		KeyBoardMode(GameManager.Instance.charaWaitsFlag[tempRoomNum]);
		setChoices();
	}

	public void ShowStatus()
	{
		// Toggles the status panel. The frame moves to (0, -400) and grows 2.5 times while the
		// backdrop darkens from 0.05 to 0.5, then the labels fade and scale in. lValue shows
		// balance and rValue its complement, rounded to whole percent: fill 0.35 shows about 35%
		// and 65%.
		if (!sendFlag && !DOTween.IsTweening("initStateChange") && !choiceAnimeFlag)
		{
			if (showStateFlag)
			{
				HideStatus();
			}
			else
			{
				if (openFlag)
				{
					HideChoices();
				}
				showStateFlag = true;
				blackBack.alpha = 0.05f;
				blackBack.gameObject.SetActive(true);
				lValue.text = balanceSP.fillAmount.ToString("P0");
				rValue.text = (1f - balanceSP.fillAmount).ToString("P0");
				mValue.text = mentalSP.fillAmount.ToString("P0");
				Sequence sequence = DOTween.Sequence();
				sequence.Append(balanceFrame.transform.DOLocalMove(new Vector3(0f, -400f), 0.5f).OnComplete(delegate
				{
					discriptParam.SetActive(true);
				}));
				sequence.Join(balanceFrame.transform.DOScale(2.5f, 0.5f));
				sequence.Join(DOTween.To(() => 0.05f, delegate(float value)
				{
					blackBack.alpha = value;
				}, 0.5f, 0.35f));
				sequence.Append(DOTween.To(() => 0f, delegate(float value)
				{
					stateLBFrame.alpha = value;
				}, 1f, 0.75f).SetEase(Ease.InOutBack));
				sequence.Join(left.transform.DOScale(1.1f, 0.75f).SetEase(Ease.InOutBack));
				sequence.Join(right.transform.DOScale(1.1f, 0.75f).SetEase(Ease.InOutBack));
				sequence.Join(under.transform.DOScale(1.1f, 0.75f).SetEase(Ease.InOutBack));
				sequence.SetId("showState");
			}
		}
	}

	/// <summary>
	/// Pauses rather than kills the show sequence, then snaps labels, backdrop and frame back to
	/// rest at (240, -80) with scale 1.
	/// </summary>
	private void HideStatus()
	{
		if (DOTween.IsTweening("showState"))
		{
			Debug.Log("ステータス表示アニメーション中");
			DOTween.Pause("showState");
		}
		showStateFlag = false;
		discriptParam.SetActive(false);
		stateLBFrame.alpha = 0f;
		blackBack.alpha = 0f;
		blackBack.gameObject.SetActive(false);
		left.transform.setScaleXYZ(0f);
		right.transform.setScaleXYZ(0f);
		under.transform.setScaleXYZ(0f);
		balanceFrame.transform.localPositionXY(240f, -80f);
		balanceFrame.transform.setScaleXYZ(1f);
	}

	/// <summary>
	/// At the last story message with mental above zero, only one choice is shown, picked by
	/// balance: at or below 0.2 choice 2, at or above 0.8 choice 1, otherwise choice 0; e.g. 0.85
	/// shows choice 1. Otherwise up to three slots show the choices in order and unused slots are
	/// hidden.
	/// </summary>
	private void setChoices()
	{
		string[] choices = null;
		if (nowID[tempRoomNum] == maxNum[tempRoomNum] - 1 && GameManager.Instance.charaMentals[tempRoomNum] > 0f)
		{
			Debug.Log("最終選択パラメーターに応じてひとつ表示");
			choices = nowMessageData[tempRoomNum].choices;
			float balance = GameManager.Instance.charaBalances[tempRoomNum];
			if (balance <= 0.2f)
			{
				choiceLBs[2].text = choices[2];
				choiceLBs[2].transform.parent.gameObject.SetActive(true);
				choiceLBs[0].transform.parent.gameObject.SetActive(false);
				choiceLBs[1].transform.parent.gameObject.SetActive(false);
			}
			else if (balance >= 0.8f)
			{
				choiceLBs[1].text = choices[1];
				choiceLBs[1].transform.parent.gameObject.SetActive(true);
				choiceLBs[0].transform.parent.gameObject.SetActive(false);
				choiceLBs[2].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				choiceLBs[0].text = choices[0];
				choiceLBs[0].transform.parent.gameObject.SetActive(true);
				choiceLBs[1].transform.parent.gameObject.SetActive(false);
				choiceLBs[2].transform.parent.gameObject.SetActive(false);
			}
		}
		else
		{
			choices = nowMessageData[tempRoomNum].choices;
			Debug.Log("普通の選択肢表示");
			float[] mValues = nowMessageData[tempRoomNum].mValue;
			for (int i = 0; i < 3; i++)
			{
				if (choices.Length > i)
				{
					// A choice whose mental change is -1 or less turns on the warning effect and
					// plays the bad-end sound.
					if (mValues != null && mValues[i] <= -1f)
					{
						Debug.Log("注意エフェクト : 表示");
						effectSP.SetActive(true);
						GameManager.Instance.se.BadEndSE();
					}
					choiceLBs[i].text = choices[i];
					choiceLBs[i].transform.parent.gameObject.SetActive(true);
				}
				else
				{
					choiceLBs[i].transform.parent.gameObject.SetActive(false);
				}
			}
			// After the bad ending the continue-by-movie button works only while a movie is
			// prepared.
			if (progressType[tempRoomNum] == 1)
			{
				continueMovie.isEnabled = GameManager.Instance.IsPreparedMovie();
			}
			else
			{
				continueMovie.isEnabled = true;
			}
		}
		if (cHintFlag)
		{
			cHintFlag = false;
			for (int j = 0; j < 3; j++)
			{
				goodMarks[j].spriteName = "clear";
				mentalMarks[j].spriteName = "clear";
			}
		}
	}

	/// <summary>
	/// In wait mode with 3 seconds or less left nothing opens. Otherwise wait mode shows the wait
	/// buttons and refreshes them every second. Choice mode flips the icon and, once the room is
	/// finished, hides the hint button and shows the game over or clear overlay instead. Both then
	/// slide the keyboard up to y 350.
	/// </summary>
	public void ShowChoices()
	{
		if (!sendFlag)
		{
			if (openFlag)
			{
				HideChoices();
			}
			else
			{
				if (showStateFlag)
				{
					HideStatus();
				}
				if (tempWaitFlag)
				{
					if (GameManager.Instance.charaWaits[tempRoomNum] <= 3)
					{
						return;
					}
					waitButtons.SetActive(true);
					InvokeRepeating("ConfirmWaitCount", 0f, 1f);
				}
				else
				{
					openMark.flip = UIBasicSprite.Flip.Vertically;
					choiceBtnGrid.Reposition();
					if (progressType[tempRoomNum] > 0)
					{
						cHintBtn.SetActive(false);
						howtoBtn.SetActive(false);
						balanceFrame.alpha = 0f;
						if (progressType[tempRoomNum] == 1)
						{
							OnGameOver(true);
						}
						else
						{
							OnGameClear(true);
						}
					}
					else
					{
						cHintBtn.SetActive(true);
					}
				}
				chatManager.OpenKeyBoard(true);
				keyBoard.DOLocalMoveY(350f, 0.25f).OnComplete(delegate
				{
					openFlag = true;
				}).Play();
			}
		}
	}

	public void ShowHint()
	{
		if (sendFlag)
		{
			return;
		}
		if (openFlag)
		{
			Debug.Log("キーボードが開いている状態の画面説明");
			GameManager.Instance.dialog.dChatOpen();
		}
		else
		{
			Debug.Log("キーボードが閉じている状態の画面説明");
			if (showStateFlag)
			{
				HideStatus();
			}
			if (tempWaitFlag)
			{
				GameManager.Instance.dialog.dChatCloseWait();
			}
			else
			{
				GameManager.Instance.dialog.dChatClose();
			}
		}
	}

	public void OnHint()
	{
		// Hints apply only while the story runs and not at the last message; an item is spent only
		// if no hint is already shown.
		if (progressType[tempRoomNum] == 0 && nowID[tempRoomNum] != maxNum[tempRoomNum] - 1)
		{
			if (cHintFlag)
			{
				Debug.Log("すでにヒント表示中");
			}
			else if (GameManager.Instance.useHintItem())
			{
				Debug.Log("選択肢のヒントを表示");
				StartCoroutine("ShowAnswer");
			}
		}
	}

	/// <summary>
	/// Fills one column of marks every 0.25 s. Exact comparisons pick the sprites: 0.05 and -0.05
	/// give the small marks, other nonzero values the larger ones, and a mental value of exactly -1
	/// gives the bad icon. eValue and mValue need an entry for each index, and at most three are
	/// shown.
	/// </summary>
	private IEnumerator ShowAnswer()
	{
		int count = nowMessageData[tempRoomNum].eValue.Length;
		cHintFlag = true;
		Debug.Log("count : " + count);
		for (int i = 0; i < count; i++)
		{
			float balanceValue = nowMessageData[tempRoomNum].eValue[i];
			float mentalValue = nowMessageData[tempRoomNum].mValue[i];
			if (balanceValue == 0f)
			{
				goodMarks[i].spriteName = "clear";
			}
			else if (balanceValue > 0f)
			{
				goodMarks[i].spriteName = ((balanceValue != 0.05f) ? "good_s_02" : "good_s_01");
			}
			else
			{
				goodMarks[i].spriteName = ((balanceValue != -0.05f) ? "good_k_02" : "good_k_01");
			}
			if (mentalValue == 0f)
			{
				mentalMarks[i].spriteName = "clear";
			}
			else if (mentalValue > 0f)
			{
				mentalMarks[i].spriteName = ((mentalValue != 0.05f) ? "mental_plus_2" : "mental_plus_1");
			}
			else if (mentalValue == -1f)
			{
				mentalMarks[i].spriteName = "bad_icon";
			}
			else
			{
				mentalMarks[i].spriteName = ((mentalValue != -0.05f) ? "mental_minus_2" : "mental_minus_1");
			}
			goodMarks[i].MakePixelPerfect();
			mentalMarks[i].MakePixelPerfect();
			yield return new WaitForSeconds(0.25f);
		}
	}

	private void HideChoices()
	{
		if (tempWaitFlag)
		{
			waitButtons.SetActive(false);
			CancelInvoke("ConfirmWaitCount");
		}
		else
		{
			howtoBtn.SetActive(true);
			cHintBtn.SetActive(false);
			openMark.flip = UIBasicSprite.Flip.Nothing;
		}
		// A finished room also closes the overlay ShowChoices opened and restores the gauge frame.
		if (progressType[tempRoomNum] > 0)
		{
			balanceFrame.alpha = 1f;
			if (progressType[tempRoomNum] == 1)
			{
				OnGameOver(false);
			}
			else
			{
				OnGameClear(false);
			}
		}
		chatManager.OpenKeyBoard(false);
		keyBoard.DOLocalMoveY(0f, 0.2f).OnComplete(delegate
		{
			openFlag = false;
		}).Play();
	}

	public void OnChoice()
	{
		// The choice index comes from the pressed button's name. A nextId array with one entry
		// sends every choice to the same message.
		selectNum[tempRoomNum] = int.Parse(UIButton.current.name);
		Debug.Log("選択番号 : " + selectNum[tempRoomNum]);
		int nextID;
		if (nowMessageData[tempRoomNum].nextId.Length > 1)
		{
			nextID = nowMessageData[tempRoomNum].nextId[selectNum[tempRoomNum]];
		}
		else
		{
			nextID = nowMessageData[tempRoomNum].nextId[0];
		}
		HideChoices();
		// Below maxNum the choice advances the story; on an ending message the next id is read as
		// a command in the else branch.
		if (nowID[tempRoomNum] < maxNum[tempRoomNum])
		{
			blackBack.alpha = 0.05f;
			blackBack.gameObject.SetActive(true);
			sendFlag = true;
			if (effectSP.activeSelf)
			{
				effectSP.SetActive(false);
			}
			string choiceText = nowMessageData[tempRoomNum].choices[selectNum[tempRoomNum]];
			GameManager.Instance.addChatChoicesNum(tempRoomNum, selectNum[tempRoomNum]);
			chatManager.AddChoices(choiceText);
			GameManager.Instance.se.TalkBalloonSE();
			SetBadge(tempRoomNum, 0, choiceText);
			if (nowID[tempRoomNum] == maxNum[tempRoomNum] - 1)
			{
				Debug.Log("最終選択");
				// Example: with maxNum 40 and nextID 42, this loads ending entry 2, which SaveEnding
				// treats as ending number 2.
				nowMessageData[tempRoomNum] = endingDatas[tempRoomNum].messageDataArray[nextID - maxNum[tempRoomNum]];
				nowID[tempRoomNum] = nextID;
				GameManager.Instance.addChatMessageID(tempRoomNum, nextID);
				SaveEnding(tempRoomNum, nowID[tempRoomNum] - maxNum[tempRoomNum]);
				KeyBoardMode(true);
				StartCoroutine("EndReplyMessage");
			}
			else
			{
				Debug.Log("结局      :       " + choiceText);
				Debug.Log("结局前NextID :     " + nextID);
				choiceAnimeFlag = true;
				float balanceChange = nowMessageData[tempRoomNum].eValue[selectNum[tempRoomNum]];
				float mentalChange = nowMessageData[tempRoomNum].mValue[selectNum[tempRoomNum]];
				float nowBalance = balanceSP.fillAmount;
				// Both gauges stay within 0 to 1: balance 0.95 plus 0.1 becomes 1.
				float newBalance = Mathf.Clamp01(nowBalance + balanceChange);
				float nowMental = mentalSP.fillAmount;
				float newMental = Mathf.Clamp01(nowMental + mentalChange);
				// A mental value of 0.01 or less counts as empty and leads to an ending.
				bool emptyFlag = 0.01f >= newMental;
				// growSide picks which side label grows: 0 is no change, 1 is a gain on the left, 2
				// is a gain on the right.
				int growSide;
				if (balanceChange >= 0f)
				{
					if (balanceChange == 0f)
					{
						growSide = 0;
					}
					else
					{
						growSide = 1;
					}
					// Example: new balance 0.6 after +0.1 shows "60%\n(+10%)" on the left and
					// "40%\n(-10%)" on the right.
					lValue.text = string.Format("{0}\n(+{1})", newBalance.ToString("P0"), balanceChange.ToString("P0"));
					rValue.text = string.Format("{0}\n(-{1})", (1f - newBalance).ToString("P0"), balanceChange.ToString("P0"));
				}
				else
				{
					growSide = 2;
					balanceChange = Mathf.Abs(balanceChange);
					lValue.text = string.Format("{0}\n(-{1})", newBalance.ToString("P0"), balanceChange.ToString("P0"));
					rValue.text = string.Format("{0}\n(+{1})", (1f - newBalance).ToString("P0"), balanceChange.ToString("P0"));
				}
				bool mentalPlus;
				if (mentalChange >= 0f)
				{
					mentalPlus = true;
					mValue.text = string.Format("{0}\n(+{1})", newMental.ToString("P0"), mentalChange.ToString("P0"));
				}
				else
				{
					mentalPlus = false;
					mentalChange = Mathf.Abs(mentalChange);
					mValue.text = string.Format("{0}\n(-{1})", newMental.ToString("P0"), mentalChange.ToString("P0"));
				}
				if (emptyFlag)
				{
					Debug.Log("changeValueM : " + mentalChange);
					GameManager.Instance.setStates(tempRoomNum, newBalance, newMental);
					// mentalChange is now the absolute value, so 1 means the choice had mValue -1. That
					// choice's own nextId then picks the ending. Any other drop to empty uses the
					// last entry of endingDatas instead.
					if (mentalChange == 1f)
					{
						Debug.Log("即エンド");
						nowMessageData[tempRoomNum] = endingDatas[tempRoomNum].messageDataArray[nextID - maxNum[tempRoomNum]];
					}
					else
					{
						Debug.Log("情绪0结局   ");
						// The mental-zero ending must be the last entry of endingDatas. Example:
						// with 4 endings and maxNum 40, nextID becomes 43.
						int lastEnding = endingDatas[tempRoomNum].messageDataArray.Length - 1;
						nextID = maxNum[tempRoomNum] + lastEnding;
						nowMessageData[tempRoomNum] = endingDatas[tempRoomNum].messageDataArray[lastEnding];
						Debug.Log("情绪0结局      " + nextID);
					}
					SaveEnding(tempRoomNum, 3);
				}
				else
				{
					int waitIndex;
					if (nowMessageData[tempRoomNum].waitTime.Length > 1)
					{
						waitIndex = selectNum[tempRoomNum];
					}
					else
					{
						waitIndex = 0;
					}
					waitTime[tempRoomNum] = nowMessageData[tempRoomNum].waitTime[waitIndex];
					GameManager.Instance.setStates(tempRoomNum, newBalance, newMental, waitTime[tempRoomNum]);
					// The next story message becomes current but is not played;
					// OnConfirmBannerNotify plays it after the wait.
					nowMessageData[tempRoomNum] = messageDatas[tempRoomNum].messageDataArray[nextID];
				}
				nowID[tempRoomNum] = nextID;
				GameManager.Instance.addChatMessageID(tempRoomNum, nextID);
				// Sequence order: the +pt label rises and fades in, then 10 points are added; the
				// frame enlarges; each gauge animates for 1.2 s only if it changed; the labels
				// fade in; after a 1.75 s pause the frame returns to rest.
				Sequence sequence = DOTween.Sequence();
				sequence.Append(addPtLB.transform.DOLocalMoveY(30f, 0.75f).OnComplete(delegate
				{
					GameManager.Instance.AddPoint(10);
					addPtLB.alpha = 0f;
					addPtLB.transform.localPositionY(10f);
				}));
				sequence.Join(DOTween.To(() => 0f, delegate(float value)
				{
					addPtLB.alpha = value;
				}, 1f, 0.55f));
				sequence.Append(balanceFrame.transform.DOLocalMove(new Vector3(0f, -400f), 0.75f).OnComplete(delegate
				{
					discriptParam.SetActive(true);
				}));
				sequence.Join(balanceFrame.transform.DOScale(2.5f, 0.75f));
				sequence.Join(DOTween.To(() => 0.05f, delegate(float value)
				{
					blackBack.alpha = value;
				}, 0.5f, 0.5f));
				if (balanceChange != 0f)
				{
					sequence.Append(DOTween.To(() => nowBalance, delegate(float value)
					{
						balanceSP.fillAmount = value;
					}, newBalance, 1.2f).OnStart(delegate
					{
						GameManager.Instance.se.GaugeUPSE();
					}));
				}
				if (mentalChange != 0f)
				{
					sequence.Append(DOTween.To(() => nowMental, delegate(float value)
					{
						mentalSP.fillAmount = value;
					}, newMental, 1.2f).OnStart(delegate
					{
						if (mentalPlus)
						{
							GameManager.Instance.se.GaugeUPSE();
						}
						else
						{
							GameManager.Instance.se.GaugeDownSE();
						}
					}));
				}
				sequence.Append(DOTween.To(() => 0f, delegate(float value)
				{
					stateLBFrame.alpha = value;
				}, 1f, 0.75f).SetEase(Ease.InOutBack));
				switch (growSide)
				{
				case 0:
					sequence.Join(left.transform.DOScale(1.1f, 0.75f).SetEase(Ease.InOutBack));
					sequence.Join(right.transform.DOScale(1.1f, 0.75f).SetEase(Ease.InOutBack));
					break;
				case 1:
					sequence.Join(left.transform.DOScale(1.25f, 0.75f).SetEase(Ease.InOutBack));
					sequence.Join(right.transform.DOScale(1f, 0.75f).SetEase(Ease.InOutBack));
					break;
				case 2:
					sequence.Join(left.transform.DOScale(1f, 0.75f).SetEase(Ease.InOutBack));
					sequence.Join(right.transform.DOScale(1.25f, 0.75f).SetEase(Ease.InOutBack));
					break;
				}
				sequence.Join(under.transform.DOScale(1.1f, 0.75f).SetEase(Ease.InOutBack));
				sequence.Append(balanceFrame.transform.DOLocalMove(new Vector3(240f, -80f), 0.75f).SetDelay(1.75f).OnStart(delegate
				{
					stateLBFrame.alpha = 0f;
					left.transform.setScaleXYZ(0f);
					right.transform.setScaleXYZ(0f);
					under.transform.setScaleXYZ(0f);
					discriptParam.SetActive(false);
				}));
				sequence.Join(balanceFrame.transform.DOScale(1f, 0.75f));
				sequence.Join(DOTween.To(() => 0.5f, delegate(float value)
				{
					blackBack.alpha = value;
				}, 0.05f, 0.5f)).OnComplete(delegate
				{
					if (emptyFlag)
					{
						StartCoroutine("EndReplyMessage");
					}
					else
					{
						if (GameManager.Instance.IsPreparedMovie())
						{
							if (UnityEngine.Random.Range(0, 100) <= 25)
							{
								GameManager.Instance.tempBalance = nowBalance;
								GameManager.Instance.tempMental = nowMental;
								movieBtn.SetActive(true);
							}
							else if (UnityEngine.Random.Range(0, 100) <= 8)
							{
								room.ShowMovieGodRoom();
							}
						}
						blackBack.alpha = 0f;
						blackBack.gameObject.SetActive(false);
						sendFlag = false;
					}
					GameManager.Instance.RestartTimeCount();
					Debug.Log("choiceAnimeFlag = false;");
					choiceAnimeFlag = false;
					KeyBoardMode(true);
				});
			}
		}
		else
		{
			Debug.Log("エンディング後NextID : " + nextID);
			// Ending-screen command ids: 981 and 982 open continue dialogs with the current
			// balance, 983 and 993 retry, 991 shares by ending type, 992 replays the ending
			// progressType - 2, so types 2 to 4 give endings 0 to 2.
			switch (nextID)
			{
			case 981:
				Debug.Log("動画continue");
				GameManager.Instance.ShowMovieContinueDialog(tempRoomNum, balanceSP.fillAmount);
				break;
			case 982:
				Debug.Log("Pointcontinue");
				GameManager.Instance.ShowPointContinueDialog(tempRoomNum, balanceSP.fillAmount);
				break;
			case 983:
				Debug.Log("从头开始");
				GameManager.Instance.ShowRetry(tempRoomNum);
				break;
			case 991:
				Debug.Log("分享 ");
				switch (progressType[tempRoomNum])
				{
				case 2:
					GameManager.Instance.OnShare();
					break;
				case 3:
					GameManager.Instance.OnShareNyusin(tempRoomNum);
					break;
				case 4:
					GameManager.Instance.OnShareKaisin(tempRoomNum);
					break;
				}
				break;
			case 992:
				Debug.Log("再次观看结局       ");
				RePlayEnding(tempRoomNum, progressType[tempRoomNum] - 2);
				break;
			case 993:
				Debug.Log("从头开始");
				GameManager.Instance.ShowRetry(tempRoomNum);
				break;
			}
			KeyBoardMode(false);
		}
	}

	public void OnReset()
	{
		// Closes the dialog content before asking GameManager to retry the open room.
		GameManager.Instance.dialog.HideDialogContent();
		GameManager.Instance.ShowRetry(tempRoomNum);
	}

	public void OnProfile()
	{
		if (!sendFlag)
		{
			if (openFlag)
			{
				HideChoices();
			}
			// Closes the keyboard first so the profile dialog is not opened over open choices.
			GameManager.Instance.OnResetProfileDialog(tempRoomNum);
		}
	}

	public void OnImage(string name)
	{
		if (!sendFlag)
		{
			GameManager.Instance.dialog.ShowImage(name);
		}
	}

	private void OnGameOver(bool flag)
	{
		if (flag)
		{
			// Shows the game over overlay on a 0.9 alpha backdrop; false hides both.
			blackBack.alpha = 0.9f;
			blackBack.gameObject.SetActive(true);
			gameOver.SetActive(true);
		}
		else
		{
			blackBack.gameObject.SetActive(false);
			gameOver.SetActive(false);
		}
	}

	private void OnGameClear(bool flag)
	{
		if (flag)
		{
			blackBack.alpha = 0.9f;
			blackBack.gameObject.SetActive(true);
			// Passes the ending type, final gauges and continue count so the clear screen can show
			// them.
			gameClear.OnGameClear(progressType[tempRoomNum], GameManager.Instance.charaBalances[tempRoomNum], GameManager.Instance.charaMentals[tempRoomNum], GameManager.Instance.continueCounts[tempRoomNum]);
		}
		else
		{
			blackBack.gameObject.SetActive(false);
			gameClear.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns false when the room's chat is open on screen (cBackBtn active): the reply then plays
	/// live through ReplyMessage unless the room is on an ending. Otherwise the pending message's
	/// lines are added as notify messages, the badge grows by the number of lines added, and true
	/// is returned.
	/// </summary>
	public bool OnConfirmBannerNotify(int roomNum)
	{
		if (cBackBtn.activeSelf && tempRoomNum == roomNum)
		{
			Debug.Log("现在聊天室   ");
			if (nowID[roomNum] < maxNum[roomNum])
			{
				if (movieBtn.activeSelf)
				{
					movieBtn.SetActive(false);
				}
				StartCoroutine("ReplyMessage");
			}
			return false;
		}
		string[] messagePre = nowMessageData[roomNum].messagePre;
		string[] message = nowMessageData[roomNum].message;
		int[] messageType = nowMessageData[roomNum].messageType;
		int preCount = 0;
		int messageCount = message.Length;
		int i = 0;
		Debug.Log("其他聊天室:      " + messageCount);
		if (messagePre != null)
		{
			string preText;
			if (messagePre.Length == 1)
			{
				preText = messagePre[0];
			}
			else
			{
				preText = messagePre[selectNum[roomNum]];
			}
			if (!string.IsNullOrEmpty(preText))
			{
				Debug.Log("InitChatData OnConfirmBannerNotify PreMessage : getName");
				preText = string.Format(preText, GameManager.Instance.getLastName(roomNum), GameManager.Instance.getFirstName(roomNum));
				string[] pres = preText.Split('@');
				while (pres.Length > preCount)
				{
					chatManager.AddNotifyMessage(roomNum, pres[preCount]);
					preCount++;
				}
			}
		}
		while (messageCount > i)
		{
			if (messageType != null && messageType[i] == 1)
			{
				chatManager.AddNotifyImageMessage(roomNum, message[i]);
			}
			else
			{
				Debug.Log("InitChatData OnConfirmBannerNotify Message : getName");
				chatManager.AddNotifyMessage(roomNum, string.Format(message[i], GameManager.Instance.getLastName(roomNum), GameManager.Instance.getFirstName(roomNum)));
			}
			i++;
		}
		// i equals messageCount here, so i - 1 is the last message line.
		if (messageType != null && messageType[i - 1] == 1)
		{
			SetBadge(roomNum, messageCount + preCount, "收到图片。     ");
		}
		else
		{
			SetBadge(roomNum, messageCount + preCount, message[i - 1]);
		}
		GameManager.Instance.updateBadge(roomNum, messageCount + preCount);
		return true;
	}

	public void SkipWriting()
	{
		// Only a running countdown is cut, so calls outside a typing wait do nothing.
		if (writeWait > 0f)
		{
			writeWait = 0f;
		}
	}

	/// <summary>
	/// Closes the keyboard and, when the status panel is open, calls ShowStatus to toggle it off
	/// before sendFlag is set. Lead-in lines type at 0.075 s per character and body lines at 0.125
	/// s, so a 20-character line waits 2.5 s; images appear after the 0.5 s gap without typing. At
	/// the end the badge, choices and input are restored.
	/// </summary>
	private IEnumerator ReplyMessage()
	{
		if (openFlag)
		{
			HideChoices();
		}
		if (showStateFlag)
		{
			ShowStatus();
		}
		else
		{
			GameManager.Instance.dialog.HideHowto();
		}
		blackBack.alpha = 0.05f;
		blackBack.gameObject.SetActive(true);
		sendFlag = true;
		// Waiting one frame lets the layout settle before earlier messages are marked read.
		yield return new WaitForEndOfFrame();
		chatManager.OnAlreadyRead();
		yield return new WaitForSeconds(0.5f);
		skipBtn.SetActive(true);
		string[] messagePres = nowMessageData[tempRoomNum].messagePre;
		string[] messages = nowMessageData[tempRoomNum].message;
		int[] messageType = nowMessageData[tempRoomNum].messageType;
		int i = 0;
		if (messagePres != null)
		{
			string st;
			if (messagePres.Length == 1)
			{
				st = messagePres[0];
			}
			else
			{
				st = messagePres[selectNum[tempRoomNum]];
			}
			if (!string.IsNullOrEmpty(st))
			{
				string premessage = string.Format(st, GameManager.Instance.getLastName(tempRoomNum), GameManager.Instance.getFirstName(tempRoomNum));
				string[] pres = premessage.Split('@');
				int p = 0;
				while (pres.Length > p)
				{
					chatManager.AddMessage();
					GameManager.Instance.se.TalkBalloonSE();
					writeWait = pres[p].Length * 0.075f;
					while (true)
					{
						writeWait -= Time.deltaTime;
						if (writeWait <= 0f)
						{
							break;
						}
						yield return null;
					}
					chatManager.WroteMessage(pres[p]);
					p++;
				}
			}
		}
		while (messages.Length > i)
		{
			yield return new WaitForSeconds(0.5f);
			if (messageType != null && messageType[i] == 1)
			{
				chatManager.AddImageMessage(messages[i]);
				GameManager.Instance.se.TalkBalloonSE();
			}
			else
			{
				string message = string.Format(messages[i], GameManager.Instance.getLastName(tempRoomNum), GameManager.Instance.getFirstName(tempRoomNum));
				chatManager.AddMessage();
				GameManager.Instance.se.TalkBalloonSE();
				writeWait = message.Length * 0.125f;
				while (true)
				{
					writeWait -= Time.deltaTime;
					if (writeWait <= 0f)
					{
						break;
					}
					yield return null;
				}
				chatManager.WroteMessage(message);
			}
			i++;
		}
		if (messageType != null && messageType[i - 1] == 1)
		{
			SetBadge(tempRoomNum, 0, "收到图片。     ");
		}
		else
		{
			SetBadge(tempRoomNum, 0, messages[i - 1]);
		}
		skipBtn.SetActive(false);
		setChoices();
		KeyBoardMode(false);
		sendFlag = false;
		blackBack.gameObject.SetActive(false);
	}

	/// <summary>
	/// Plays only the first lead-in entry of the ending message, pauses 2.5 s, then opens the
	/// ending dialog: types up to 2 use text only, types 3 and 4 add an image key such as "end2_3".
	/// sendFlag clears 1.25 s later.
	/// </summary>
	private IEnumerator EndReplyMessage()
	{
		Debug.Log("EndReplyMessage");
		Debug.Log("nowID[tempRoomNum]  : " + nowID[tempRoomNum]);
		Debug.Log("maxNum[tempRoomNum] : " + maxNum[tempRoomNum]);
		chatManager.OnAlreadyRead();
		yield return new WaitForSeconds(0.5f);
		skipBtn.SetActive(true);
		string[] messagePres = nowMessageData[tempRoomNum].messagePre;
		string[] messages = nowMessageData[tempRoomNum].message;
		int[] messageType = nowMessageData[tempRoomNum].messageType;
		int i = 0;
		if (messagePres != null)
		{
			string st = messagePres[0];
			if (!string.IsNullOrEmpty(st))
			{
				string premessage = string.Format(st, GameManager.Instance.getLastName(tempRoomNum), GameManager.Instance.getFirstName(tempRoomNum));
				string[] pres = premessage.Split('@');
				int p = 0;
				while (pres.Length > p)
				{
					chatManager.AddMessage();
					GameManager.Instance.se.TalkBalloonSE();
					writeWait = pres[p].Length * 0.125f;
					while (true)
					{
						writeWait -= Time.deltaTime;
						if (writeWait <= 0f)
						{
							break;
						}
						yield return null;
					}
					chatManager.WroteMessage(pres[p]);
					p++;
				}
			}
		}
		skipBtn.SetActive(false);
		yield return new WaitForSeconds(2.5f);
		if (progressType[tempRoomNum] <= 2)
		{
			GameManager.Instance.dialog.SetEndingText(tempRoomNum, nowMessageData[tempRoomNum].message, EndingCompleteConfirm);
		}
		else
		{
			GameManager.Instance.dialog.SetEndingText(tempRoomNum, string.Format("end{0}_{1}", tempRoomNum, progressType[tempRoomNum]), nowMessageData[tempRoomNum].message, EndingCompleteConfirm);
		}
		GameManager.Instance.bgm.PlayEndingBGM(progressType[tempRoomNum]);
		setChoices();
		KeyBoardMode(false);
		yield return new WaitForSeconds(1.25f);
		sendFlag = false;
	}

	private void EndingCompleteConfirm()
	{
		Debug.Log("EndingCompleteConfirm");
		// A completed ending fades to black, running EndingSetting1 and then EndingSetting2;
		// otherwise the keyboard reopens with the ending commands.
		if (GameManager.Instance.EndingComplete())
		{
			GameManager.Instance.dialog.ScreenBlackFade(EndingSetting1, EndingSetting2);
		}
		else
		{
			ShowChoices();
		}
	}

	/// <summary>
	/// Closes the chat without a slide: positions are set directly to the resting values of the
	/// close sequence and HideChatComplete runs at once.
	/// </summary>
	private void EndingSetting1()
	{
		background.DefBackground();
		roomListObj.gameObject.SetActive(true);
		blackBack.alpha = 0f;
		blackBack.gameObject.SetActive(false);
		balanceFrame.alpha = 0f;
		mentalSP.fillAmount = 0f;
		balanceSP.fillAmount = 0.5f;
		roomTableTrans.localPositionX(0f);
		chatTableTrans.localPositionX(640f);
		room.ShowGodRoom();
		HideChatComplete();
		OnTab(1);
	}

	private void EndingSetting2()
	{
		GameManager.Instance.dialog.OnReplyBannerNotify(5);
		GameManager.Instance.dialog.ShowEndDialog();
	}

	/// <summary>
	/// end is the ending index. Ending 0 uses music 2 and ending 3 uses music 1, as their
	/// progressType does. Endings 1 and 2 use an image key and music end + 2, matching
	/// progressType.
	/// </summary>
	public void RePlayEnding(int chara, int end)
	{
		if (end == 0)
		{
			GameManager.Instance.dialog.SetEndingText(chara, endingDatas[chara].messageDataArray[end].message, null);
			GameManager.Instance.bgm.PlayEndingBGM(2);
		}
		else if (end == 3)
		{
			GameManager.Instance.dialog.SetEndingText(chara, endingDatas[chara].messageDataArray[end].message, null);
			GameManager.Instance.bgm.PlayEndingBGM(1);
		}
		else
		{
			// Example: chara 2 with end 1 uses image key "end2_3" and ending music 3.
			GameManager.Instance.dialog.SetEndingText(chara, string.Format("end{0}_{1}", chara, end + 2), endingDatas[chara].messageDataArray[end].message, null);
			GameManager.Instance.bgm.PlayEndingBGM(end + 2);
		}
	}

	public void RedoMovie()
	{
		// Closes the keyboard before the movie dialog and hides the movie button so it offers one
		// use.
		if (openFlag)
		{
			HideChoices();
		}
		GameManager.Instance.ShowRedoMovieDialog(tempRoomNum);
		movieBtn.SetActive(false);
	}
}
