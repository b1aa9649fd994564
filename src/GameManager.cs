/*
 * Holds the player's saved game state as a singleton MonoBehaviour. This covers points, the
 * hourglass (time item) stock and its refill, hint items, five characters' chat progress and reply
 * waits, and ending unlocks. Awake loads it all from PlayerPrefs, and each change is written back
 * as it happens. One repeating Invoke of OnWaitTimeCount, once per second, drives both the
 * hourglass refill (while tItemCountFlag is set) and the reply countdowns (counted by waitCount
 * and charaWaitsFlag); methods that begin or finish either countdown start or cancel that shared
 * invoke. Pausing saves a timestamp and schedules local notifications, and resuming subtracts the
 * elapsed seconds from both countdowns. For reward videos, a caller sets movieType and calls
 * ShowMovieAds, and MovieRewardCallback grants the reward or shows the failure dialog for that
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using adfurikun;
using SA.Analytics.Google;
using SocialConnector;

public class GameManager : SingletonMonoBehaviourFast<GameManager> {
	//すべて削除
	[SerializeField] bool resetFlag;
	/// <summary>
	/// When true, banners show, rectangle-ad polling may start and interstitials may be queued;
	/// DeleteAd clears it.
	/// </summary>
	[SerializeField] public bool adFlag;
	/// <summary>
	/// Set by ShowRectAd when it opens the rectangle ad, and ShowRectAd does nothing while it stays
	/// set; nothing in this class clears it.
	/// </summary>
	[SerializeField] public bool rectAdFlag;

	//ダイアログ
	[SerializeField] public DialogManager dialog;
	/// <summary>
	/// Shown with movieBtnMessage only when the stock is low and a reward video is ready, and
	/// hidden again when the stock recovers; see ItemCountColor.
	/// </summary>
	[SerializeField] GameObject movieBtn;
	[SerializeField] GameObject movieBtnMessage;
	/// <summary>
	/// NonConsume00 hides timerFrame and timerFrameChat and shows timerFrameInfinity once the
	/// infinite hourglass is owned.
	/// </summary>
	[SerializeField] GameObject timerFrame;
	[SerializeField] GameObject timerFrameInfinity;
	[SerializeField] GameObject timerFrameChat;
	[SerializeField] UILabel timeItemLB;
	[SerializeField] UILabel timeItemMaxLB;
	[SerializeField] UILabel timeItemWaitLB;
	[SerializeField] UISprite timeItemLine;
	/// <summary>
	/// Colour given to the count label and line while the stock is low; white is restored
	/// otherwise.
	/// </summary>
	[SerializeField] Color timeColor;

	//妨碍
	[SerializeField] public int tempNum;
	/// <summary>
	/// 0 selects keysyo_men in getFirstName and getLastName; any other value selects keysyo_woman.
	/// Saved as PlayerPrefsMale.
	/// </summary>
	[SerializeField] public int maleFlag;
	/// <summary>
	/// 0 means the tutorial has not finished, which GameStart, OnApplicationPause and
	/// DelayShowInter test; addLoginDay raises it once per new day.
	/// </summary>
	[SerializeField] public int loginDay;
	/// <summary>
	/// Number of unlocked characters; it also indexes anLockValue, so it sets the price of the next
	/// unlock.
	/// </summary>
	[SerializeField] public int friendCount;
	/// <summary>
	/// Incremented once per ending on its first unlock; EndingComplete reacts when it reaches 20.
	/// </summary>
	[SerializeField] public int endingCount;
	/// <summary>
	/// Completion stage: EndingComplete moves it from 0 to 1 and EndingEnd increments it. GameStart
	/// shows the god room at 1 and clears special unlocks at 2.
	/// </summary>
	[SerializeField] public int compInit;
	/// <summary>
	/// Values that BackData writes back into the character's stats; the continue dialogs set the
	/// balance from the caller and the mental always to 1.
	/// </summary>
	[HideInInspector] public float tempBalance;
	[HideInInspector] public float tempMental;
	/// <summary>
	/// Until set, OnApplicationPause neither saves nor reads timestamps; GameStart and
	/// SaveOpeningValue set it.
	/// </summary>
	[SerializeField] public bool startFlag;
	/// <summary>
	/// Raised by saveMySetting on any change; NameChangeConfirm consumes it to reload every chat
	/// text with the new name.
	/// </summary>
	[SerializeField] public bool changeSettingFlag;
	/// <summary>
	/// True while a reward video plays; OnWaitTimeCount and ShowRectAd skip their work then, so no
	/// countdown advances during the video.
	/// </summary>
	[SerializeField] public bool movieFlag;
	[SerializeField] public string firstName;
	[SerializeField] public string lastName;
	[SerializeField] string[] charaNames;
	[SerializeField] string[] keysyo_men;
	[SerializeField] string[] keysyo_woman;
	/// <summary>
	/// Per character: true while a reply wait is running. waitCount must equal the number of true
	/// entries, because the timer stops when waitCount falls to 0.
	/// </summary>
	[SerializeField] public bool[] charaWaitsFlag;
	/// <summary>
	/// Indexed by NonConsumeItem; GetPlayerPrefs does not load it, so ownership comes from
	/// ConfirmNonConsumeItem.
	/// </summary>
	[SerializeField] public bool[] nonConsumeItem;
	/// <summary>
	/// Seconds until each character's reply. OnWaitTimeCount lowers it by 1 each tick, resume
	/// lowers it by the pause length, and an hourglass use lowers it by fixTimePower.
	/// </summary>
	[SerializeField] public int[] charaWaits;
	[SerializeField] public int[] continueCounts;
	/// <summary>
	/// Slot returned by messanger.OnFriendAnLock; a value above 0 marks the character as unlocked
	/// for InitLoadChatTexts and ReLoadChatText.
	/// </summary>
	[SerializeField] public int[] charaSortNum;
	/// <summary>
	/// [character][ending]: 0 while locked, otherwise the best percent reached; the bad ending
	/// stores 100.
	/// </summary>
	[SerializeField] public int[][] endingAnLock;
	/// <summary>
	/// Set to 1 once an unlocked ending has been opened, so its new badge and clear bonus are
	/// handled only the first time.
	/// </summary>
	[SerializeField] public int[][] endingConfirm;
	[SerializeField] public float[] charaBalances;
	[SerializeField] public float[] charaMentals;

	//time itemの回復
	[SerializeField] bool tItemCountFlag;

	//变量
	[SerializeField] public int myPoint;//神的话
	/// <summary>
	/// Current hourglass stock; addTimeItemNoSE caps it at timeItemMax, and it is 999 once
	/// infinite.
	/// </summary>
	[SerializeField] public int timeItem;
	[SerializeField] public int timeItemMax;
	/// <summary>
	/// Remaining max-extension purchases: buyTimeItemMax lowers it by count, and GetPlayerPrefs
	/// raises a negative saved value to 0.
	/// </summary>
	[SerializeField] public int timeItemLimit;
	[SerializeField] public int timeItemCount;//1秒子会知道
	/// <summary>
	/// Length in seconds of one refill slice; one hourglass comes back per slice.
	/// </summary>
	[SerializeField] public int fixTime;
	/// <summary>
	/// Seconds that one hourglass use cuts from a character's reply wait.
	/// </summary>
	[SerializeField] public int fixTimePower;
	[SerializeField] public int hintItem;
	[SerializeField] public int timeItemCure;//沙漏全回复
	[SerializeField] public int hintItemUse;
	[SerializeField] public int timeItemUse;
	[SerializeField] public int continueCount;
	[SerializeField] public int retryCount;

	/// <summary>
	/// Point price of the next character unlock, indexed by friendCount.
	/// </summary>
	[SerializeField] int[] anLockValue;
	/// <summary>
	/// Starting balance and mental per character, copied in by AnLock and ResetData.
	/// </summary>
	[SerializeField] float[] charaBalancesFix;
	[SerializeField] float[] charaMentalsFix;
	/// <summary>
	/// Per-character value handed to messanger with each chat load; saved as PlayerPrefsBadge with
	/// a default of 1.
	/// </summary>
	[SerializeField] int[] badges;
	[SerializeField] List<int>[] messageIDList;
	[SerializeField] List<int>[] choicesNumList;
	//BGM SE 开关
	[SerializeField] public bool soundFlag;
	[SerializeField] public bool pushFlag;
	[SerializeField] public BGMManager bgm;
	[SerializeField] public SEManager se;
	/// <summary>
	/// Date last counted as a login day; ConfirmLogin adds a login day when today is later than
	/// this.
	/// </summary>
	[SerializeField] DateTime tempDayTime;//前回登录日时
	/// <summary>
	/// tempDayTime as an invariant-culture string, which is the form stored in PlayerPrefsDayStamp.
	/// </summary>
	[SerializeField] string dayStamp;
	[SerializeField] public Messanger messanger;
	[SerializeField] public MessangerInit messangerInit;//messanger init
	/// <summary>
	/// Count of running reply waits. OnWaitTimeCount returns early at 0, and the shared invoke is
	/// cancelled once both this and the refill are done.
	/// </summary>
	[SerializeField] int waitCount;

	/// <summary>
	/// Seconds left before the next rectangle ad; a touch or a shown ad sets it back to 30.
	/// </summary>
	[SerializeField] float showAdTime = 0.0f;

	[SerializeField] [Multiline] string[] charaProf;//profile

	//StringBuilder 
	[HideInInspector]
	StringBuilder sb = new StringBuilder();

	/// <summary>
	/// Listeners added through the addDelegate methods are called at once with the current value
	/// and again on every change; this one gets the stock as text, or the infinity sign.
	/// </summary>
	public delegate void AddFinishTimeItem(string add);
	public AddFinishTimeItem addFinishTimeItem;
	public delegate void AddFinishTimeItemMax(int add, int limit);
	public AddFinishTimeItemMax addFinishTimeItemMax;
	public delegate void AddFinishTimeItemCure(string add);
	public AddFinishTimeItemCure addFinishTimeItemCure;
	public delegate void AddFinishHintItem(int add, bool infinite);
	public AddFinishHintItem addFinishHintItem;
	/// <summary>
	/// Called with 0, 1, 2 or 3 as the infinite hourglass, infinite hints, ad removal or the
	/// package becomes owned.
	/// </summary>
	public delegate void SoldOutItem(int add);
	public SoldOutItem soldOutItem;

	/// <summary>
	/// Remembers whether the low-stock look is applied, so ItemCountColor changes the UI only on a
	/// transition.
	/// </summary>
	private bool notWhiteFlag;
	[SerializeField]
	public ParticleSystem tapPartcle;//タップパーティクル

	[SerializeField] string[] share_prof;
	[SerializeField] string[] share_nyuusin;
	[SerializeField] string[] share_kaisin;
	[SerializeField] string[] appURL_Android;
	[SerializeField] string[] appURL_iOS;

	/// <summary>
	/// Each Play method sets this just before ShowMovieAds, and MovieRewardCallback reads it to
	/// choose the reward; a later request overwrites an earlier one.
	/// </summary>
	public MovieType movieType = MovieType.none;
	public enum MovieType {
		mRedo,
		mCure,
		mContinue,
		mGod,
		none
	};

	/// <summary>
	/// Order matters: prefs must be loaded before InitLoadChatTexts reads charaSortNum and before
	/// ConfirmSound reads soundFlag.
	/// </summary>
	protected override void Awake() {
		Debug.Log("GameManager : Awake");
		Application.targetFrameRate = 30;

		//resetしたい時はチェックを入れてスタートする。
		if (resetFlag) {
			PlayerPrefs.DeleteAll();
		}

		GetPlayerPrefs();
		InitLoadChatTexts();

		//SE --音沒了的原因判定
		ConfirmSound();
	}

	/// <summary>
	/// Runs after Awake, so the point counter can count from 0 up to the loaded myPoint.
	/// </summary>
	void Start() {

		Debug.Log("GameManager : Start");
		Manager.StartTracking();
		//设置动画广告
		AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(this.gameObject);

		messanger.ShowCountPoint(0, myPoint);
		// Only sets the flag; GameStart starts the invoke through RestartTimeCount.
		tItemCountFlag = (timeItem < timeItemMax);
	}

	/// <summary>
	/// Pausing saves waits and time; resuming catches up. Both are skipped during the tutorial and
	/// before startFlag is set.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {

		if (loginDay == 0) {
			//教程时什么都不动

		} else {
			if (!startFlag) {
				return;
			}

			//OnApplicationQuit >>> this
			if (pauseStatus) {
				SetTimeStamp();

			} else {
				GetTimeStamp();

			}
		}
	}
	//OnApplicationQuit -- this
	private void SetTimeStamp() {
		// The time is written in the invariant culture, so ConfirmTimeStamp can parse it back
		// whatever the device language.
		Debug.Log("SetTimeStamp");
		PlayerPrefsX.SetIntArray("PlayerPrefsWaits", charaWaits);
		PlayerPrefs.SetString("PrefsTimeStamp", DateTime.Now.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
		//通知栏 一定条件下判定
		if (pushFlag) {
			for (int i = 0; i < charaWaits.Length; i++) {
				if (charaWaitsFlag[i]) {
					// The delay is the remaining wait in seconds, so each notification comes due
					// when that reply would be ready.
					UM_NotificationController.Instance.ScheduleLocalNotification("你相信神吗？      ", string.Format("{0}发来了信息！         ", charaNames[i]), charaWaits[i]);
				}
			}
		}
	}

	//开始 -- this
	private void GetTimeStamp() {
		// Clears notifications scheduled on pause before the date and the timers are caught up.
		AN_NotificationProxy.HideAllNotifications();
		UM_NotificationController.Instance.CancelAllLocalNotifications();

		//登录检测
		ConfirmLogin();
		ConfirmTimeStamp();

	}
	/// <summary>
	/// 判断上次运行的时间
	/// </summary>
	private void ConfirmTimeStamp() {
		// The stamp is blanked once read, so a second resume without a new pause changes nothing.
		string dt = PlayerPrefs.GetString("PrefsTimeStamp", string.Empty);

		if (!string.IsNullOrEmpty(dt)) {

			PlayerPrefs.SetString("PrefsTimeStamp", string.Empty);//保存放弃

			// DateTime.Parse reads the string that SetTimeStamp wrote, both in the invariant
			// culture, so a change of device language in between still reads; the whole-second
			// value is subtracted straight from every pending wait.
			int pauseTime = (int)(DateTime.Now - DateTime.Parse(dt, CultureInfo.InvariantCulture)).TotalSeconds;
			Debug.Log(string.Format("距离之前经过了{0}秒！   ", pauseTime));

			bool waitFlag = false;//全部waitTimeが終わったか確認

			// Catch-up runs only if a refill was in progress when the app paused.
			if (tItemCountFlag) {
				// Catch-up for the hourglass refill while paused: the seconds still needed to
				// reach the cap are the time left of the running slice (timeItemCount) plus
				// fixTime for each further missing item. Example: timeItemMax 30, timeItem 27,
				// fixTime 30, timeItemCount 10 gives 2*30+10 = 70 seconds.
				if (pauseTime >= (timeItemMax - timeItem - 1) * fixTime + timeItemCount) {
					//回复超过上限值不考虑回复的剩余时间	
					tItemCountFlag = false;
					// Enough time passed to fill every missing item, so the slice time left over
					// is dropped.
					timeItem = timeItemMax;
					PlayerPrefs.SetInt("PlayerPrefsTimeItem", timeItem);
					timeItemCount = 0;//直接变为0
					timeItemWaitLB.text = "距离回复0";

					timeItemLB.text = timeItem.ToString();
					addFinishTimeItem(timeItem.ToString());

				} else {
					// Each whole fixTime grants one item and the rest comes off the running slice.
					// Example: timeItemMax 30, timeItem 25, fixTime 30, timeItemCount 20 gives a
					// threshold of 4*30+20 = 140; a pause of 45 grants 1 item and leaves 20-15 =
					// 5.
					int i = pauseTime / fixTime;
					if (i > 0) {
						addTimeItem(i);
					}
					// The remainder can exceed timeItemCount, e.g. 5 left and a 28-second pause
					// gives -23; RecoveryShortTimeItem treats any value up to 0 as a finished
					// slice and grants an item on the next tick.
					timeItemCount -= pauseTime % fixTime;
					timeItemWaitLB.text = string.Format("距离回复{0}", timeItemCount);
					timeItemLB.text = timeItem.ToString();
				}

			}

			// Each running wait loses the whole pause; waits that reach 0 or below go through
			// OnNotification, which clears the flag and saves.
			for (int i = 0; i < charaWaits.Length; i++) {
				if (charaWaitsFlag[i]) {
					charaWaits[i] -= pauseTime;
					if (charaWaits[i] <= 0) {
						waitFlag = false;
						OnNotification(i);
					} else {
						waitFlag = true;
					}
				}
			}
			// Saved here when the last running wait checked is still positive; finished waits were
			// already saved by OnNotification.
			if (waitFlag) {
				PlayerPrefsX.SetIntArray("PlayerPrefsWaits", charaWaits);
				PlayerPrefs.Save();
			}

		}
	}


	//全ての保存値読み込み
	private void GetPlayerPrefs() {
		// Each read carries the default for a first run: sound and push on, 300 points, 5 hints,
		// 30 hourglasses with a cap of 30, 5 max purchases.
		Debug.Log("GetPlayerPrefs");
		soundFlag = (PlayerPrefs.GetInt("PlayerPrefsSound", 1) == 1);//初期値 ON
		pushFlag = (PlayerPrefs.GetInt("PlayerPrefsPush", 1) == 1);

		loginDay = PlayerPrefs.GetInt("PlayerPrefsLoginDay", 0);
		maleFlag = PlayerPrefs.GetInt("PlayerPrefsMale", 0);

		endingCount = PlayerPrefs.GetInt("PlayerPrefsEndingCount", 0);
		friendCount = PlayerPrefs.GetInt("PlayerPrefsFriendCount", 0);
		compInit = PlayerPrefs.GetInt("PlayerPrefsEndingComp", 0);

		firstName = PlayerPrefs.GetString("PlayerPrefsFisrtName", "亮太");
		lastName = PlayerPrefs.GetString("PlayerPrefsLastName", "中野");
		// A first run stores today, so no extra login day is counted on that day; addLoginDay
		// counts the first one when the tutorial ends.
		dayStamp = PlayerPrefs.GetString("PlayerPrefsDayStamp", DateTime.Today.ToString(CultureInfo.InvariantCulture));

		tempDayTime = DateTime.Parse(dayStamp, CultureInfo.InvariantCulture);

		hintItemUse = PlayerPrefs.GetInt("PlayerPrefsHintItemUse", 0);
		timeItemUse = PlayerPrefs.GetInt("PlayerPrefsTimeItemUse", 0);
		continueCount = PlayerPrefs.GetInt("PlayerPrefsContinueCount", 0);
		retryCount = PlayerPrefs.GetInt("PlayerPrefsRetryCount", 0);

		myPoint = PlayerPrefs.GetInt("PlayerPrefsMyPoint", 300);
		hintItem = PlayerPrefs.GetInt("PlayerPrefsHintItem", 5);
		timeItem = PlayerPrefs.GetInt("PlayerPrefsTimeItem", 30);
		timeItemMax = PlayerPrefs.GetInt("PlayerPrefsTimeItemMax", 30);
		timeItemLimit = PlayerPrefs.GetInt("PlayerPrefsTimeItemLimit", 5);
		if (timeItemLimit < 0) {
			timeItemLimit = 0;
		}
		timeItemCure = PlayerPrefs.GetInt("PlayerPrefsTimeItemCure", 0);

		// Each array is read with a default value and size 5 (balance 0.5, mental 1, badge 1,
		// others 0), one entry per character.
		charaBalances = PlayerPrefsX.GetFloatArray("PlayerPrefsCBalances", 0.5f, 5);
		charaMentals = PlayerPrefsX.GetFloatArray("PlayerPrefsCMentals", 1, 5);
		charaSortNum = PlayerPrefsX.GetIntArray("PlayerPrefsSortNum", 0, 5);
		charaWaits = PlayerPrefsX.GetIntArray("PlayerPrefsWaits", 0, 5);
		continueCounts = PlayerPrefsX.GetIntArray("PlayerPrefsContinueCounts", 0, 5);
		badges = PlayerPrefsX.GetIntArray("PlayerPrefsBadge", 1, 5);

		// Four ending slots per character, indexed by the Ending values.
		endingAnLock = new int[5][];
		endingConfirm = new int[5][];
		messageIDList = new List<int>[5];
		choicesNumList = new List<int>[5];
		for (int i = 0; i < 5; i++) {

			//読み込み
			endingAnLock[i] = PlayerPrefsX.GetIntArray("PlayerPrefsEndingAnLock" + i, 0, 4);
			endingConfirm[i] = PlayerPrefsX.GetIntArray("PlayerPrefsEndingConfirm" + i, 0, 4);


			messageIDList[i] = new List<int>();

			// A new room's message list defaults to the single ID 0, the same state ResetData
			// writes.
			messageIDList[i].AddRange(PlayerPrefsX.GetIntArray("PlayerPrefsMessageID" + i, 0, 1));

			choicesNumList[i] = new List<int>();
			choicesNumList[i].AddRange(PlayerPrefsX.GetIntArray("PlayerPrefsChoicesNums" + i, 0, 0));

			// waitCount is rebuilt from the saved waits: each positive wait counts once and sets
			// its flag.
			if (charaWaits[i] > 0) {
				waitCount++;
				charaWaitsFlag[i] = true;//ここでは必ずメッセージが送られているか判定する
			}
		}

	}

	//新規スタートの時
	public void ResetData(int roomNum) {

		// Restarts a character: starting stats, message list reduced to ID 0, no choices, no
		// pending wait, continue count 0; then saves and rebuilds the chat page.
		charaBalances[roomNum] = charaBalancesFix[roomNum];
		charaMentals[roomNum] = charaMentalsFix[roomNum];
		messageIDList[roomNum].Clear();
		messageIDList[roomNum].Add(0);
		choicesNumList[roomNum].Clear();
		// The key is deleted rather than saved empty, so the next load falls back to the
		// zero-length default.
		PlayerPrefs.DeleteKey("PlayerPrefsChoicesNums" + roomNum);

		if (charaWaitsFlag[roomNum]) {
			waitCount--;
			charaWaits[roomNum] = 0;
			charaWaitsFlag[roomNum] = false;//FALSEにして終わり
			// The shared invoke stops only when no reply wait and no refill remain.
			if (waitCount == 0 && !tItemCountFlag) {
				CancelInvoke("OnWaitTimeCount");
			}
		}

		//カウント
		continueCounts[roomNum] = 0;

		//保存
		PlayerPrefsX.SetIntArray("PlayerPrefsContinueCounts", continueCounts);
		PlayerPrefsX.SetIntArray("PlayerPrefsMessageID" + roomNum, messageIDList[roomNum].ToArray());
		//保存
		PlayerPrefsX.SetFloatArray("PlayerPrefsCBalances", charaBalances);
		PlayerPrefsX.SetFloatArray("PlayerPrefsCMentals", charaMentals);
		PlayerPrefsX.SetIntArray("PlayerPrefsWaits", charaWaits);
		PlayerPrefs.Save();

		//ChatPageのリセット処理
		messanger.ResetChatData(roomNum,
								getBadgeCount(roomNum),
								getMessageCount(roomNum),
								getChoicesCount(roomNum));


	}

	//やりなおしの時
	public void BackData(int roomNum) {

		// Undoes the last answer by dropping the last choice and the last message ID; both lists
		// must hold an entry or RemoveAt throws.
		int f = choicesNumList[roomNum].Count - 1;
		int m = messageIDList[roomNum].Count - 1;
		//リストから削除
		choicesNumList[roomNum].RemoveAt(f);
		messageIDList[roomNum].RemoveAt(m);

		//回数を0にする waitFlagの処理
		if (charaWaits[roomNum] > 0) {
			waitCount--;
			charaWaits[roomNum] = 0;
			charaWaitsFlag[roomNum] = false;//FALSEにして終わり
		}

		charaBalances[roomNum] = tempBalance;
		charaMentals[roomNum] = tempMental;

		//保存
		if (choicesNumList[roomNum].Count == 0) {
			PlayerPrefs.DeleteKey("PlayerPrefsChoicesNums" + roomNum);
		} else {
			PlayerPrefsX.SetIntArray("PlayerPrefsChoicesNums" + roomNum, choicesNumList[roomNum].ToArray());
		}
		PlayerPrefsX.SetIntArray("PlayerPrefsMessageID" + roomNum, messageIDList[roomNum].ToArray());

		//保存
		PlayerPrefsX.SetFloatArray("PlayerPrefsCBalances", charaBalances);
		PlayerPrefsX.SetFloatArray("PlayerPrefsCMentals", charaMentals);
		PlayerPrefsX.SetIntArray("PlayerPrefsWaits", charaWaits);
		PlayerPrefs.Save();

		//ChatPageのリセット処理
		messanger.ResetChatData(roomNum,
								getBadgeCount(roomNum),
								getMessageCount(roomNum),
								getChoicesCount(roomNum));
	}

	/// <summary>
	/// Reuses the shared StringBuilder; the result is two-digit hours and minutes, e.g. 09:05.
	/// </summary>
	public string getHourMinutes() {
		sb.Length = 0;
		sb.AppendFormat("{0:D2}:{1:D2}", DateTime.Now.Hour, DateTime.Now.Minute);
		return sb.ToString();
	}

	public string getCharacterName(int num) {
		return charaNames[num];
	}

	/// <summary>
	/// Appends entry num of keysyo_men or keysyo_woman to the player's first name, chosen by
	/// maleFlag.
	/// </summary>
	public string getFirstName(int num) {
		if (maleFlag == 0) {
			return firstName + keysyo_men[num];
		} else {
			return firstName + keysyo_woman[num];
		}

	}
	public string getLastName(int num) {
		if (maleFlag == 0) {
			return lastName + keysyo_men[num];
		} else {
			return lastName + keysyo_woman[num];
		}
	}
	public int getMaleNum() {
		return maleFlag;
	}

	/// <summary>
	/// Saves each field that differs and returns true when any differed; a change also raises
	/// changeSettingFlag for a later chat reload.
	/// </summary>
	public bool saveMySetting(string first, string last, int maleNum) {
		bool nameChangeFlag = false;

		if (!firstName.Equals(first)) {

			Debug.Log("保存名字更改 : " + first);
			//名前が変更された時
			nameChangeFlag = true;
			firstName = first;
			PlayerPrefs.SetString("PlayerPrefsFisrtName", first);
		}
		if (!lastName.Equals(last)) {
			Debug.Log("保存姓氏更改 : " + last);
			//名前が変更された時
			nameChangeFlag = true;
			lastName = last;
			PlayerPrefs.SetString("PlayerPrefsLastName", last);
		}
		if (maleFlag != maleNum) {
			Debug.Log("性別変更保存 : " + maleNum);
			//名前が変更された時
			nameChangeFlag = true;
			//性別
			maleFlag = maleNum;
			PlayerPrefs.SetInt("PlayerPrefsMale", maleFlag);
		}
		if (nameChangeFlag) {
			Debug.Log(string.Format("{0} {1}", last, first));
			changeSettingFlag = true;
			PlayerPrefs.Save();
		}
		return nameChangeFlag;
	}

	/// <summary>
	/// Setting Capacity after emptying resizes the buffer to 1024 characters.
	/// </summary>
	public void clearStringBuilder() {
		sb.Length = 0;
		sb.Capacity = 1024;//(512)なら強制的に512byteになる
	}

	/// <summary>
	/// With loginDay 0 it loads the opening chat for the tutorial. Otherwise it catches up login
	/// and timers, shows the stock, starts ads and the shared invoke, and restores the completion
	/// state.
	/// </summary>
	public void GameStart() {

		bgm.ChangeBGM(BGMManager.PlayAudio.common);

		if (loginDay == 0) {
			Debug.Log("GameStart");

			//メッセージ読み込みfsofj
			var file = Instantiate(Resources.Load("Message/opening")) as TextAsset;
			var text = file.text;

			//省略チャット追加
			messanger.OnInitTalk();

			//チャットメッセージ取得
			messangerInit.LoadSetChatMessages(JsonUtility.FromJson<MessageDatas>(text));

			//TimeItemの個数
			timeItemLB.text = timeItem.ToString();
			timeItemMaxLB.text = timeItemMax.ToString();
			//教程が始まった時
			Manager.Client.CreateHit(HitType.EVENT);
			Manager.Client.SetEventCategory("教学     ");
			Manager.Client.SetEventAction("教学开始     ");
			Manager.Client.Send();

		} else {
			// Set before the catch-up so that any later pause saves a timestamp.
			startFlag = true;

			ConfirmLogin();
			ConfirmTimeStamp();
			if(nonConsumeItem[(int)NonConsumeItem.InfinityTimeItem]) {
				timeItemLB.text = "∞";
				timeItemMaxLB.text = "∞";
			} else {
				timeItemLB.text = timeItem.ToString();
				timeItemMaxLB.text = timeItemMax.ToString();
			}


			Debug.Log("timeItem    : " + timeItem);
			Debug.Log("timeItemMax : " + timeItemMax);

			if (adFlag) {
				AdfurikunUtility.instance.showBannerAd(0);
				if(!IsInvoking("ShowRectAd")) {
					// ShowRectAd polls every 0.035 seconds; the IsInvoking check keeps only one
					// repeat running.
					InvokeRepeating("ShowRectAd", .035f, .035f);
				}
			}

			//タイミング考える
			if (waitCount > 0 || tItemCountFlag) {
				Debug.Log("StartWaitCount : " + waitCount);
				RestartTimeCount();
			}

			//done
			if(compInit == 1) {
				messanger.room.ShowGodRoom();
			} else if(compInit == 2) {
				messanger.friend.ClearSPAnLock();
			}
			messanger.UpdateUserSetting();
			messanger.OnFriend();
		}
	}
	/// <summary>
	/// Tutorial version of saveMySetting: it saves without raising changeSettingFlag, hides the
	/// dialog and moves the opening chat on.
	/// </summary>
	public void NameChangeInit(string first, string last, int maleNum) {

		//名前の確認
		if (!firstName.Equals(first)) {

			Debug.Log("保存名字更改 : " + first);
			//名前が変更された時
			firstName = first;
			PlayerPrefs.SetString("PlayerPrefsFisrtName", first);
		}
		if (!lastName.Equals(last)) {
			Debug.Log("保存姓氏更改 : " + last);
			//名前が変更された時
			lastName = last;
			PlayerPrefs.SetString("PlayerPrefsLastName", last);
		}
		if (maleFlag != maleNum) {
			Debug.Log("性別変更保存 : " + maleNum);
			//名前が変更された時
			//性別
			maleFlag = maleNum;
			PlayerPrefs.SetInt("PlayerPrefsMale", maleFlag);
		}
		Debug.Log(string.Format("{0} {1}", last, first));
		PlayerPrefs.Save();

		//見た目を消す
		dialog.HideDialog();

		messangerInit.OnNameChoice();
	}

	/// <summary>
	/// end -- > main
	/// </summary>
	/// <param name="charaNum"></param>
	public void OpeningEnd(int charaNum) {
		tempNum = charaNum;//TimePressで使う
		// Fades out; the tutorial chat ends and SaveOpeningValue then unlocks the character stored
		// in tempNum.
		dialog.ScreenBlackFade(messangerInit.EndMessanger, SaveOpeningValue);

		AdfurikunUtility.instance.showBannerAd(0);

		// Two hits are sent: the tutorial end, then the character choice.
		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("教学     ");
		Manager.Client.SetEventAction("教学结束     ");
		Manager.Client.Send();
		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("初次选择角色 ");
		Manager.Client.SetEventAction(charaNames[charaNum]);
		Manager.Client.Send();

	}

	/// <summary>
	/// 入手アイテム決め。表示開始 mainmanager
	/// </summary>
	public void GetMovieItemStart() {
		//0 hint
		//1 tItem
		//2 point
		dialog.ShowMovieItemSelect();

	}
	/// <summary>
	/// アイテム入手ダイアログの表示。tap
	/// </summary>
	/// <param name="name"></param>
	public void GetMovieItemEnd(string name) {
		// The tapped object's name is the item index: 0 adds a hint, 1 a cure, 2 adds 100 points;
		// other values show the dialog only.
		int itemNum = int.Parse(name);
		dialog.ShowMovieItemGet(itemNum);

		switch (itemNum) {
			case 0:
				addHintItem(1);
				break;
			case 1:
				addTimeItemCure(1);
				break;
			case 2:
				AddPoint(100);
				break;
		}
	}

	/// <summary>
	/// Loads the ending chat script the same way GameStart loads the opening one.
	/// </summary>
	public void EndingStart() {
		Debug.Log("EndingStart");

		//メッセージ読み込み
		var file = Instantiate(Resources.Load("Message/ending")) as TextAsset;
		var text = file.text;

		//省略チャット追加
		messanger.OnInitTalk();

		//チャットメッセージ取得
		messangerInit.LoadSetEndingChatMessages(JsonUtility.FromJson<MessageDatas>(text));

	}

	/// <summary>
	/// Each call raises compInit by one and saves it; GameStart acts on 1 and 2.
	/// </summary>
	public void EndingEnd() {
		dialog.ScreenBlackFade(messangerInit.EndMessanger, dialog.ShowGameClear);
		compInit++;
		PlayerPrefs.SetInt("PlayerPrefsEndingComp", compInit);
		PlayerPrefs.Save();
		messanger.friend.ClearSPAnLock();
	}

	/// <summary>
	/// お試しアイテムゲット時に入手アイテム表示
	/// </summary>
	private void ShowMovieItemDialog() {
		// Same rewards as GetMovieItemEnd, with the item taken from tempNum.
		dialog.ShowGetItem(tempNum);
		switch (tempNum) {
			case 0:
				addHintItem(1);
				break;
			case 1:
				addTimeItemCure(1);
				break;
			case 2:
				AddPoint(100);
				break;
		}
	}

	private void SaveOpeningValue() {

		// Runs after the tutorial fade: marks the game started, counts the first login day,
		// unlocks tempNum, shows the result and starts rectangle-ad polling.
		startFlag = true;

		//セットアップ
		messanger.UpdateUserSetting();

		//ログイン
		addLoginDay();

		//AnLock
		AnLock();

		//結果表示
		dialog.ShowTutorialEnd();
		//banner
		if(!IsInvoking("ShowRectAd")) {
			InvokeRepeating("ShowRectAd", .035f, .035f);
		}
	}

	/// <summary>
	/// 友人追加処理 : YES
	/// </summary>
	public void OnCharacterAnLock() {

		//ポイント足りている
		if (ConfirmPoint(anLockValue[friendCount])) {
			//ポイント消化
			UsePoint(anLockValue[friendCount]);
			//ダイアログを閉じる
			HideDialog();
			//アンロック
			AnLock();

			// Points are spent before AnLock raises friendCount, so the price charged is the same
			// anLockValue[friendCount] that OnReleaseProfDialog showed for tempNum.
			Manager.Client.CreateHit(HitType.EVENT);
			Manager.Client.SetEventCategory("AnLock角色 ");
			Manager.Client.SetEventAction(charaNames[tempNum]);
			Manager.Client.Send();
		} else {
			//ポイント足りていない
			//ポイントを手に入れよう ポップ
			dialog.ShowNoPoint();
		}
	}

	/// <summary>
	/// アンロック処理
	/// </summary>
	private void AnLock() {
		//ステータス初期化
		charaBalances[tempNum] = charaBalancesFix[tempNum];
		// Starts the character at its initial stats, gets a sort slot from messanger, shows the
		// banner and loads its chat text.
		charaMentals[tempNum] = charaMentalsFix[tempNum];

		int sortNum = messanger.OnFriendAnLock(tempNum);

		//バナー処理
		dialog.OnReplyBannerNotify(tempNum);

		LoadChatText(tempNum);//メッセージセット

		// A slot above 0 marks the character as unlocked; friendCount then rises, so the next
		// unlock costs the following anLockValue entry.
		charaSortNum[tempNum] = sortNum;

		//保存
		friendCount++;
		PlayerPrefs.SetInt("PlayerPrefsFriendCount", friendCount);
		PlayerPrefsX.SetFloatArray("PlayerPrefsCBalances", charaBalances);
		PlayerPrefsX.SetFloatArray("PlayerPrefsCMentals", charaMentals);
		PlayerPrefsX.SetIntArray("PlayerPrefsSortNum", charaSortNum);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Counts the bad ending and stores 100 only the first time; returns false once it is unlocked.
	/// </summary>
	public bool OnBadEndingAnLock(int charaNum) {
		//フラグの確認 BadEndingは4
		int fl = endingAnLock[charaNum][(int)Ending.d_endding];
		if (fl == 0) {
			//初回達成の時
			endingCount++;
			PlayerPrefs.SetInt("PlayerPrefsEndingCount", endingCount);
			endingAnLock[charaNum][(int)Ending.d_endding] = 100;
			PlayerPrefsX.SetIntArray("PlayerPrefsEndingAnLock" + charaNum, endingAnLock[charaNum]);
			PlayerPrefs.Save();
			return true;
		} else {
			return false;
		}
	}
	/// <summary>
	/// 結局アンロック gameEnd
	/// </summary>
	/// <param name="charaNum"></param>
	/// <param name="endingNum"></param>
	/// <param name="percent"></param>
	/// <returns></returns>
	public bool OnEndingAnLockConfirm(int charaNum, int endingNum, int percent) {
		//フラグの確認
		int fl = endingAnLock[charaNum][endingNum];
		// Counts the ending and stores percent only on the first unlock; a percent of 0 would
		// leave the slot reading as locked.
		if (fl == 0) {
			//初回達成の時
			Debug.Log("OnEndingAnLock : 初次开启结局   ");
			endingCount++;
			PlayerPrefs.SetInt("PlayerPrefsEndingCount", endingCount);
			endingAnLock[charaNum][endingNum] = percent;
			PlayerPrefsX.SetIntArray("PlayerPrefsEndingAnLock" + charaNum, endingAnLock[charaNum]);
			PlayerPrefs.Save();
			return true;
		} else {
			return false;
		}
	}
	/// <summary>
	/// 結局アンロック gameEnd
	/// </summary>
	/// <param name="charaNum"></param>
	/// <param name="endingNum"></param>
	/// <param name="percent"></param>
	/// <returns></returns>
	public bool OnEndingUpdate(int charaNum, int endingNum, int percent) {
		//フラグの確認
		int fl = endingAnLock[charaNum][endingNum];
		// Keeps the best percent and returns true when it improves; endingCount does not change.
		if (percent > fl) {
			//更新された時
			endingAnLock[charaNum][endingNum] = percent;
			PlayerPrefsX.SetIntArray("PlayerPrefsEndingAnLock" + charaNum, endingAnLock[charaNum]);
			PlayerPrefs.Save();
			return true;
		} else {
			return false;
		}

	}

	/// <summary>
	/// 結局表示 ending:button
	/// </summary>
	public void ShowEnding() {
		// Ending buttons are named by ending number, nested two levels below an object named by
		// character number.
		int charaNum = int.Parse(UIButton.current.transform.parent.parent.name);
		int endingNum = int.Parse(UIButton.current.name);
		Debug.Log("charaNum  : " + charaNum);
		Debug.Log("endingNum : " + endingNum);

		Debug.Log(endingAnLock[charaNum][endingNum]);
		// 0 means locked. An unlocked ending opened for the first time clears its badge; the bad
		// ending then replays, while the others grant a bonus and return without replaying.
		if (endingAnLock[charaNum][endingNum] != 0) {
			//未確認newが立っているなら
			if (endingConfirm[charaNum][endingNum] == 0) {

				//badEndingが最後に開けるなら
				if (endingNum == (int)Ending.d_endding) {
					messanger.friend.HideNewBadge(charaNum, endingNum);
					endingConfirm[charaNum][endingNum] = 1;
					PlayerPrefsX.SetIntArray("PlayerPrefsEndingConfirm" + charaNum, endingConfirm[charaNum]);
					PlayerPrefs.Save();

				} else {

					messanger.friend.HideNewBadge(charaNum, endingNum);
					// ShowClearBonus gets endingNum + 2 and the point, max and hint values from
					// before the bonus is added.
					dialog.ShowClearBonus(endingNum + 2, myPoint, timeItemMax, hintItem);
					AddPoint(100);
					addTimeItemMax(2);
					addHintItem(1);
					//timeItemが無限ではないなら
					if (!nonConsumeItem[(int)NonConsumeItem.InfinityTimeItem]) {
						// addTimeItemMax just set tItemCountFlag and started the invoke, so it is
						// cancelled here again when no reply is waiting, before the full refill.
						if (tItemCountFlag) {
							if (waitCount <= 0) {
								CancelInvoke("OnWaitTimeCount");
							}
						}
						tItemCountFlag = false;
						timeItemCount = 0;
						// Adding timeItemMax is always enough, because addTimeItemNoSE caps the
						// stock at the max.
						addTimeItem(timeItemMax);
						timeItemWaitLB.text = "距离回复0";
					}
					endingConfirm[charaNum][endingNum] = 1;
					PlayerPrefsX.SetIntArray("PlayerPrefsEndingConfirm" + charaNum, endingConfirm[charaNum]);
					PlayerPrefs.Save();

					return;
				}
			}
			Debug.Log("播放结局    ");
			messanger.RePlayEnding(charaNum, endingNum);
		} else {
			Debug.Log("未开启结局    ");
			switch (endingNum) {
				case (int)Ending.a_ending:
					dialog.ShowNoClear("（普通结局）\n信仰&悔改79%以下\n完成故事时开启。               ");
					break;
				case (int)Ending.b_ending:
					dialog.ShowNoClear("（入教结局）\n信仰80%以上\n完成故事时开启。             ");
					break;
				case (int)Ending.c_endeing:
					dialog.ShowNoClear("（悔改结局）\n悔改80%以上\n完成故事时开启。             ");
					break;
				case (int)Ending.d_endding:
					dialog.ShowNoClear("（情绪０结局）\nGame Over\n就会开启。     ");
					break;
			}
		}

	}

	/// <summary>
	/// Returns true once: the first call that finds 20 or more endings while compInit is 0.
	/// </summary>
	public bool EndingComplete() {
		if (endingCount >= 20) {
			Debug.Log("endingCount : " + endingCount);
			if (compInit == 0) {
				compInit++;
				PlayerPrefs.SetInt("PlayerPrefsEndingComp", compInit);
				PlayerPrefs.Save();
				return true;
			}
		}
		return false;
	}

	//dialog
	public void NotTap(bool flag) {
		dialog.NotTap(flag);
	}
	public void HideDialog() {
		dialog.HideDialog();
	}
	public void ShowDetailDialog() {
		dialog.ShowDetail("splash_caution", "道具  ", "详情   ");
	}

	/// <summary>
	/// プロフィールを表示
	/// </summary>
	public void SelectProfileDialog() {
		// Profile buttons are named by character number.
		int num = int.Parse(UIButton.current.name);

		OnTalkProfileDialog(num);
	}

	/// <summary>
	/// プロフィール(聊聊)を表示
	/// </summary>
	/// <param name="num"></param>
	public void OnTalkProfileDialog(int num) {
		tempNum = num;
		dialog.ShowTalkProfile(num, charaProf[num]);
	}

	/// <summary>
	/// プロフィール(重开)を表示
	/// </summary>
	/// <param name="num"></param>
	public void OnResetProfileDialog(int num) {
		tempNum = num;
		dialog.ShowResetProfile(num, charaProf[num]);
	}

	/// <summary>
	/// プロフィールを開いて聊聊対象人物を変更
	/// </summary>
	public void OnReleaseProfDialog() {
		tempNum = int.Parse(UIButton.current.name);
		// The price shown is that of the next unlock, which OnCharacterAnLock charges.
		dialog.ShowReleaseProfile(tempNum, anLockValue[friendCount], charaProf[tempNum]);
	}

	/// <summary>
	/// 重开お伺いを案内
	/// </summary>
	public void ShowRetry() {
		dialog.ShowReset(charaNames[tempNum]);
	}

	/// <summary>
	/// 重开データを削除しにいく。
	/// </summary>
	public void ShowResetComplete() {
		ResetData(tempNum);
		dialog.ShowResetComplete(charaNames[tempNum]);
	}

	/// <summary>
	/// retryの確認置き場
	/// </summary>
	public void ShowRetry(int charaNum) {
		//mainの対象人物設定
		tempNum = charaNum;
		dialog.ShowRetry(charaNames[tempNum]);
	}

	/// <summary>
	/// retry objがTAPされたら
	/// </summary>
	public void ShowRetryComplete() {
		// A retry is refused while messanger.sendFlag is set.
		if (messanger.sendFlag) {
			dialog.ShowRetryFailed();
		} else {
			ResetData(tempNum);
			dialog.ShowRetryComplete();
			// retryCount += 1 updates the field and passes the new value to be saved.
			PlayerPrefs.SetInt("PlayerPrefsRetryCount", retryCount += 1);
		}
	}

	/// <summary>
	/// 回答mov 確認
	/// </summary>
	/// <param name="num"></param>
	public void ShowRedoMovieDialog(int num) {
		//mainの対象人物設定
		tempNum = num;
		dialog.ShowRedoMovie();
	}

	/// <summary>
	/// 有料继续 or 无料动画继续
	/// </summary>
	/// <param name="num"></param>
	/// <param name="b"></param>
	public void ShowPointContinueDialog(int num, float b) {

		// BackData reads these: the balance to restore and a mental reset to 1.
		tempNum = num;
		tempBalance = b;
		tempMental = 1;

		dialog.ShowPointContinue();
	}
	public void ShowMovieContinueDialog(int num, float b) {

		Debug.Log("tempBalance : " + b);

		tempNum = num;
		tempBalance = b;
		tempMental = 1;
		dialog.ShowMovieContinue();
	}

	/// <summary>
	/// SE ON OFF
	/// </summary>
	/// <returns></returns>
	public bool OnSound() {
		soundFlag = !soundFlag;
		//SE 変更
		ConfirmSound();

		return soundFlag;
	}

	/// <summary>
	/// BGM SE の音量をON,OFFする
	/// </summary>
	private void ConfirmSound() {
		// Sets the key but does not call PlayerPrefs.Save; a later Save elsewhere persists it.
		if (soundFlag) {
			//play BGM
			bgm.BgmON();
			se.SeON();
			PlayerPrefs.SetInt("PlayerPrefsSound", 1);

		} else {
			//stop BGM
			bgm.BgmOFF();
			se.SeOFF();
			PlayerPrefs.SetInt("PlayerPrefsSound", 0);

		}
	}

	/// <summary>
	/// 通知 ON OFF
	/// </summary>
	/// <returns></returns>
	public bool PUSH_ONOFF() {
		pushFlag = !pushFlag;
		if (pushFlag) {
			PlayerPrefs.SetInt("PlayerPrefsPush", 1);
		} else {
			PlayerPrefs.SetInt("PlayerPrefsPush", 0);
		}
		return pushFlag;
	}

	//インプレッション
	public void DelayShowInter() {
		// Random.Range over ints returns 0 to 9, so above 6 skips; an interstitial is queued 7
		// times in 10, one second later, unless one is already pending.
		if (UnityEngine.Random.Range(0, 10) > 6) {
			return;
		}
		if (IsInvoking("ShowInter")) {
			return;
		}
		if (adFlag) {
			if (loginDay != 0) {
				Invoke("ShowInter", 1f);
			}
		}
	}
	private void ShowInter() {
		AdfurikunUtility.instance.showIntersAd(this.gameObject, 0);
	}

	//mainManager触发
	/// <summary>
	/// チャット回答動画再生
	/// </summary>
	public void PlayRedoMovie() {
		// The redo video is offered only while this character's reply is still pending.
		if (charaWaitsFlag[tempNum]) {
			movieType = MovieType.mRedo;
			ShowMovieAds();//動画始まるよ 起動ポイント
		} else {
			dialog.ShowRedoMovieFailed();
		}
	}
	//start -- this
	public void CompRedoMovie() {
		HideDialog();
	}

	public void PointContinue() {

		// Costs 50 points; BackData restores the balance stored by ShowPointContinueDialog.
		if (ConfirmPoint(50)) {
			//ポイント足りている
			UsePoint(50);
			BackData(tempNum);
			dialog.ShowPointContinueComp();
			continueCounts[tempNum]++;
			PlayerPrefsX.SetIntArray("PlayerPrefsContinueCounts", continueCounts);
			PlayerPrefs.SetInt("PlayerPrefsContinueCount", continueCount += 1);
		} else {
			//ポイントを手に入れよう ポップ
			dialog.ShowPointContinueFailed();
		}
	}
	public void MovieContinue() {
		movieType = MovieType.mContinue;
		ShowMovieAds();//動画始まるよ
	}
	//mainManager
	public void MovieContinueComp() {
		//こんてぃぬ動画再生完了
		dialog.ShowMovieContinueComp();
		continueCounts[tempNum]++;
		PlayerPrefsX.SetIntArray("PlayerPrefsContinueCounts", continueCounts);
		PlayerPrefs.SetInt("PlayerPrefsContinueCount", continueCount += 1);
		// tempNum and tempBalance come from ShowMovieContinueDialog.
		BackData(tempNum);
	}

	public void PlayMovieCure() {
		movieType = MovieType.mCure;
		ShowMovieAds();//動画始まるよ
	}
	public void PlayMovieGod() {
		movieType = MovieType.mGod;
		ShowMovieAds();//動画始まるよ
	}
	/// <summary>
	/// point 確認
	/// </summary>
	/// <param name="point"></param>
	public bool ConfirmPoint(int point) {
		//ポイントが足りているか
		return myPoint >= point;
	}
	/// <summary>
	/// あると使用する
	/// </summary>
	/// <param name="point"></param>
	public void UsePoint(int point) {
		// Does nothing when points are short, so callers check ConfirmPoint first to choose a
		// dialog.
		if (myPoint >= point) {
			AddPoint(-point);
		}
	}
	/// <summary>
	/// point増減
	/// </summary>
	/// <param name="add"></param>
	public void AddPoint(int add) {

		if (add > 0) {
			se.NumUPSE();
		}
		// messanger gets the old and new totals before the field changes.
		messanger.ShowCountPoint(myPoint, myPoint + add);
		myPoint += add;
		PlayerPrefs.SetInt("PlayerPrefsMyPoint", myPoint);
		PlayerPrefs.Save();
	}

	public void addDelegateTimeItem(AddFinishTimeItem d) {
		// The whole chain is invoked, so existing listeners also receive the current value again.
		addFinishTimeItem += d;
		addFinishTimeItem(timeItem.ToString());

	}

	public void addDelegateTimeItemCure(AddFinishTimeItemCure d) {
		addFinishTimeItemCure += d;
		addFinishTimeItemCure(timeItemCure.ToString());

	}

	public void addDelegateTimeItemMax(AddFinishTimeItemMax d) {
		addFinishTimeItemMax += d;
		addFinishTimeItemMax(timeItemMax, timeItemLimit);
	}

	public void addDelegateHintItem(AddFinishHintItem d) {
		addFinishHintItem += d;
		addFinishHintItem(hintItem, nonConsumeItem[(int)NonConsumeItem.InfinityHintItem]);
	}

	/// <summary>
	/// プレイ時間を10秒短縮する。
	/// </summary>
	/// <param name="roomNum"></param>
	/// <returns></returns>
	public bool useTimeItem(int roomNum) {
		// Needs stock and a running wait. Example: wait 25 and fixTimePower 10 leave 15; a wait of
		// 8 goes to -2 and finishes through OnNotification.
		if (timeItem > 0) {
			if (charaWaits[roomNum] > 0) {

				se.ItemUseSE();
				charaWaits[roomNum] -= fixTimePower;
				if (charaWaits[roomNum] <= 0) {
					OnNotification(roomNum);
				}
				OnTapParticle();
				if (!nonConsumeItem[(int)NonConsumeItem.InfinityTimeItem]) {
					addTimeItem(-1);
					// The first use at full stock starts a refill with a whole slice.
					if (!tItemCountFlag) {
						tItemCountFlag = true;
						timeItemCount = fixTime;
						RestartTimeCount();
					}
				}

				PlayerPrefs.SetInt("PlayerPrefsTimeItemUse", timeItemUse += 1);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 1以上は獲得のSEが鳴る
	/// </summary>
	/// <param name="add"></param>
	public void addTimeItem(int add) {
		if (add > 0) {
			se.ItemGetSE();
		}
		addTimeItemNoSE(add);
	}
	public void addTimeItemNoSE(int add) {
		if (!nonConsumeItem[(int)NonConsumeItem.InfinityTimeItem]) {
			// Capped at timeItemMax; does nothing once the hourglass is infinite.
			timeItem = Mathf.Min(timeItem + add, timeItemMax);
			timeItemLB.text = timeItem.ToString();
			ItemCountColor();
			PlayerPrefs.SetInt("PlayerPrefsTimeItem", timeItem);
			addFinishTimeItem(timeItem.ToString());
		}
	}

	public void ItemCountColor() {
		// Low means more than 10 below the max: with a max of 30, a stock of 19 or less turns the
		// label timeColor and shows the video button if one is ready, and 20 or more turns it
		// white.
		if (timeItem < timeItemMax - 10) {
			if (notWhiteFlag) {
				return;
			}
			notWhiteFlag = true;
			timeItemLB.color = timeColor;
			timeItemLine.color = timeColor;
			if (IsPreparedMovie()) {
				movieBtn.SetActive(true);
				movieBtnMessage.SetActive(true);
			}
		} else {
			if (!notWhiteFlag) {
				return;
			}
			notWhiteFlag = false;
			timeItemLB.color = Color.white;
			timeItemLine.color = Color.white;
			movieBtn.SetActive(false);
			movieBtnMessage.SetActive(false);
		}
	}

	/// <summary>
	/// timeItemCureを直接購入
	/// </summary>
	/// <param name="value"></param>
	/// <param name="count"></param>
	public void buyTimeItemCure(int value, int count) {
		//ポイント足りている
		if (ConfirmPoint(value)) {
			//ポイント消化
			UsePoint(value);
			addTimeItemCure(count);
		}
		//ダイアログを閉じる
		dialog.HideDialog();
	}

	/// <summary>
	/// 使えれば全回復する。
	/// </summary>
	public void useTimeItemCure() {
		// Needs a cure item and a running refill; fills the stock to the max and ends the refill.
		if (timeItemCure > 0 && tItemCountFlag) {

			se.ItemUseSE();
			addTimeItemCure(-1);

			addTimeItem(timeItemMax - timeItem);
			tItemCountFlag = false;
			timeItemCount = 0;
			timeItemWaitLB.text = "距离回复0";

		}
		return;
	}

	/// <summary>
	/// 回復一時変えるSEする
	/// </summary>
	/// <param name="add"></param>
	public void addTimeItemCure(int add) {
		if (add > 0) {
			se.ItemGetSE();
		}
		timeItemCure += add;
		PlayerPrefs.SetInt("PlayerPrefsTimeItemCure", timeItemCure);
		addFinishTimeItemCure(timeItemCure.ToString());
	}
	/// <summary>
	/// timemItemMaxを直接購入
	/// </summary>
	/// <param name="value"></param>
	/// <param name="count"></param>
	public void buyTimeItemMax(int value, int count) {
		//ポイント足りている
		if (ConfirmPoint(value)) {
			// Each count lowers the purchase limit by 1 and raises the max by 10; e.g. count 2
			// gives +20 and takes a limit of 5 down to 3.
			timeItemLimit -= count;
			//ポイント消化
			UsePoint(value);
			addTimeItemMax(10 * count);
			//MAXで１上がる毎に制限を1減らす
			PlayerPrefs.SetInt("PlayerPrefsTimeItemLimit", timeItemLimit);
		}
		//ダイアログを閉じる
		dialog.HideDialog();
	}

	/// <summary>
	/// 1以上は獲得のSEが鳴る
	/// </summary>
	/// <param name="add"></param>
	public void addTimeItemMax(int add) {
		if (add > 0) {
			se.ItemGetSE();
		}

		if (!nonConsumeItem[(int)NonConsumeItem.InfinityTimeItem]) {
			timeItemMax += add;
			timeItemMaxLB.text = timeItemMax.ToString();
			PlayerPrefs.SetInt("PlayerPrefsTimeItemMax", timeItemMax);
			// A raised max leaves the stock below it, so the refill starts with timeItemCount 0,
			// which grants an item on the next tick.
			if (!tItemCountFlag) {
				//max値と現在値が等しくない時sliceを回復しなければならないので
				tItemCountFlag = true;
				timeItemCount = 0;
				RestartTimeCount();
			}
			if (addFinishTimeItemMax != null) {
				addFinishTimeItemMax(timeItemMax, timeItemLimit);
			}
		}
	}
	/// <summary>
	/// hintを直接購入
	/// </summary>
	/// <param name="value"></param>
	/// <param name="count"></param>
	public void buyHintItem(int value, int count) {
		//ポイント足りている
		if (ConfirmPoint(value)) {
			//ポイント消化
			UsePoint(value);
			addHintItem(count);
		}
		//ダイアログを閉じる
		dialog.HideDialog();
	}

	/// <summary>
	/// HintItemを使う
	/// </summary>
	/// <returns></returns>
	public bool useHintItem() {
		// With infinite hints the count stays at 999 and only the usage is counted.
		if (hintItem > 0) {
			if (!nonConsumeItem[(int)NonConsumeItem.InfinityHintItem]) {
				addHintItem(-1);
			}
			se.ItemUseSE();
			PlayerPrefs.SetInt("PlayerPrefsHintItemUse", hintItemUse += 1);
			return true;
		} else {
			return false;
		}
	}

	public void addHintItem(int add) {
		if (add > 0) {
			se.ItemGetSE();
		}
		// Once hints are infinite the count stays at 999.
		if (!nonConsumeItem[(int)NonConsumeItem.InfinityHintItem]) {
			hintItem += add;
			PlayerPrefs.SetInt("PlayerPrefsHintItem", hintItem);
			addFinishHintItem(hintItem,false);
		}
	}

	/// <summary>
	/// 非消耗アクティブか確認
	/// </summary>
	/// <param name="num"></param>
	public void ConfirmNonConsumeItem(int num) {
		// The package turns on all three and then reports 3; each part returns early if it is
		// already owned.
		switch (num) {
			case (int)NonConsumeItem.InfinityTimeItem:
				//無限沙漏
				Debug.Log("无限沙漏 ");
				NonConsume00();
				break;
			case (int)NonConsumeItem.InfinityHintItem:
				//無限ヒント
				Debug.Log("无限神谕键   ");
				NonConsume01();
				break;
			case (int)NonConsumeItem.RemoveAD:
				//AD余計なの消す
				Debug.Log("删除广告");
				DeleteAd();
				break;
			case (int)NonConsumeItem.Package:
				//全部
				Debug.Log("救济套装 ");
				NonConsume00();
				NonConsume01();
				DeleteAd();
				soldOutItem(3);
				break;
		}
	}


	/// <summary>
	/// 神数の石投入
	/// </summary>
	public void NonConsume00() {
		// Sets 999 for the UI, stops the refill, and cancels the shared invoke when no reply is
		// waiting.
		if (nonConsumeItem[(int)NonConsumeItem.InfinityTimeItem]) {
			return;
		}
		nonConsumeItem[(int)NonConsumeItem.InfinityTimeItem] = true;
		tItemCountFlag = false;
		timeItem = 999; /*このグローバル変数はUIで使用している*/
		timeItemMax = 999; /*このグローバル変数はUIで使用している*/
		timeItemLimit = 0; /*watchは購入用、つまりなくてよい*/

		timeItemLB.text = "∞";

		timeItemMaxLB.text = "∞";

		timerFrame.SetActive(false);
		timerFrameInfinity.SetActive(true);
		timerFrameChat.SetActive(false);
		// With stock and max both 999, the count is not low, so a low-stock look is cleared.
		ItemCountColor();
		soldOutItem(0);
		addFinishTimeItem("∞");
		if (waitCount <= 0) {
			CancelInvoke("OnWaitTimeCount");
		}
	}
	/// <summary>
	///  神託集整
	/// </summary>
	public void NonConsume01() {
		if (nonConsumeItem[(int)NonConsumeItem.InfinityHintItem]) {
			return;
		}
		nonConsumeItem[(int)NonConsumeItem.InfinityHintItem] = true;
		hintItem = 999;/*このグローバル変数はUIで使用している*/
		soldOutItem(1);
		addFinishHintItem(hintItem, true);
	}
	public void DeleteAd() {
		// Runs once: hides the banner and both PR spots and stops rectangle-ad polling.
		if (!adFlag) {
			return;
		}
		AdfurikunUtility.instance.hideBannerAd(0);
		soldOutItem(2);
		adFlag = false;
		messanger.room.HidePR();
		messanger.friend.HidePR();
		CancelInvoke("ShowRectAd");
	}

	/// <summary>
	/// チャットメッセージ設定
	/// </summary>
	private void InitLoadChatTexts() {
		// Loads chat only for unlocked characters, which have a sort number above 0.
		for (int i = 0; i < 5; i++) {
			if (charaSortNum[i] > 0) {
				LoadChatText(i);
			}
		}
	}

	public void LoadChatText(int roomNum) {
		//メッセージ読み込み
		var file = Instantiate(Resources.Load("Message/data" + roomNum)) as TextAsset;
		var text = file.text;

		//エンディングメッセージ読み込み
		file = Instantiate(Resources.Load("Ending/data" + roomNum)) as TextAsset;
		var endingText = file.text;

		//チャットメッセージ取得
		messanger.LoadSetChatMessages(roomNum,
									  getBadgeCount(roomNum),
									  getMessageCount(roomNum),
									  getChoicesCount(roomNum),
									  JsonUtility.FromJson<MessageDatas>(text),
									  JsonUtility.FromJson<MessageDatas>(endingText));
	}

	/// <summary>
	/// 名前変更確認
	/// </summary>
	public bool NameChangeConfirm() {
		// Returns true and starts the reload only when a setting changed since the last check.
		if (changeSettingFlag) {
			changeSettingFlag = false;
			StartCoroutine("ReLoadChatText");
			return true;
		} else {
			return false;
		}
	}

	IEnumerator ReLoadChatText() {

		bool countFlag = false;
		// Stops the shared invoke so waits do not run during the reload, and restarts it
		// afterwards only if it was running.
		if (IsInvoking("OnWaitTimeCount")) {
			countFlag = true;
			CancelInvoke("OnWaitTimeCount");
		}

		dialog.ShowLoading();
		messanger.room.ClearBadge();
		// Waits one frame so the loading dialog is on screen before the reload.
		yield return new WaitForEndOfFrame();

		for (int i = 0; i < 5; i++) {
			if (charaSortNum[i] > 0) {
				messanger.ReLoadChatMessage(i,
											getBadgeCount(i),
											getMessageCount(i),
											getChoicesCount(i));
			}
		}
		// The loading dialog stays for a fixed 2 seconds.
		yield return new WaitForSeconds(2f);

		dialog.HideLoading();
		if (countFlag) {
			InvokeRepeating("OnWaitTimeCount", 0f, 1f);
		}
		messanger.HideNameChange();
	}

	#region チャットデータ

	//゛今読んでいる゛メッセージの番号。
	public int getBadgeCount(int roomNum) {
		return badges[roomNum];
	}
	public void updateBadge(int roomNum, int count) {
		badges[roomNum] = count;
		PlayerPrefsX.SetIntArray("PlayerPrefsBadge", badges);
		PlayerPrefs.Save();
	}

	//読んだ-読んだチャットのIDをいれたリスト
	public int getMessageID(int roomNum, int messageNum) {
		return messageIDList[roomNum][messageNum];
	}

	public void addChatMessageID(int roomNum, int messageID) {
		messageIDList[roomNum].Add(messageID);
		PlayerPrefsX.SetIntArray("PlayerPrefsMessageID" + roomNum, messageIDList[roomNum].ToArray());
		PlayerPrefs.Save();
	}
	public int getMessageCount(int roomNum) {
		return messageIDList[roomNum].Count;
	}
	//回答番号 表示の際にセットで必要
	public void addChatChoicesNum(int roomNum, int choicesNum) {
		choicesNumList[roomNum].Add(choicesNum);
		PlayerPrefsX.SetIntArray("PlayerPrefsChoicesNums" + roomNum, choicesNumList[roomNum].ToArray());
		PlayerPrefs.Save();
	}
	public int getChatChoicesNum(int roomNum, int num) {
		return choicesNumList[roomNum][num];
	}
	public int getChoicesCount(int roomNum) {
		return choicesNumList[roomNum].Count;
	}
	//MainManager 月動画再生前にセットする
	public void setStates(int roomNum, float balance, float mental) {
		// Called before a video: stores changed stats and stops the shared invoke without
		// restarting it.
		Debug.Log("动画前存档         ");

		//変更されているかどうか確認して変更するそしてセーブ
		if (charaBalances[roomNum] != balance) {
			charaBalances[roomNum] = balance;
			PlayerPrefsX.SetFloatArray("PlayerPrefsCBalances", charaBalances);
		}

		if (charaMentals[roomNum] != mental) {
			charaMentals[roomNum] = mental;
			PlayerPrefsX.SetFloatArray("PlayerPrefsCMentals", charaMentals);
		}
		if (IsInvoking("OnWaitTimeCount")) {
			CancelInvoke("OnWaitTimeCount");
		}
	}

	//MainManager　動画再生後にセットする
	/// <summary>
	/// バランス・メンタル時間・リセット
	/// </summary>
	/// <param name="roomNum"></param>
	/// <param name="balance"></param>
	/// <param name="mental"></param>
	/// <param name="wait"></param>
	public void setStates(int roomNum, float balance, float mental, int wait) {
		Debug.Log("动画前存档         ");

		//変更されているかどうか確認して変更するそしてセーブ
		if (charaBalances[roomNum] != balance) {
			charaBalances[roomNum] = balance;
			PlayerPrefsX.SetFloatArray("PlayerPrefsCBalances", charaBalances);
		}

		if (charaMentals[roomNum] != mental) {
			charaMentals[roomNum] = mental;
			PlayerPrefsX.SetFloatArray("PlayerPrefsCMentals", charaMentals);
		}
		//wait
		charaWaitsFlag[roomNum] = true;
		charaWaits[roomNum] = wait;
		PlayerPrefsX.SetIntArray("PlayerPrefsWaits", charaWaits);
		PlayerPrefs.Save();
		waitCount++;

		//何らかの時間を加算する際は必ずキャンセルかける
		CancelInvoke("OnWaitTimeCount");
	}

	#endregion
	/// <summary>
	/// 0.035秒Scene監視
	/// </summary>
	private void ShowRectAd() {
		//動画再生中はADはFalse
		if (movieFlag) {
			return;
		}
		//四角ADが出ているなら何もしない
		if (rectAdFlag) {
			return;
		}
		//いじってると時間が30秒延長。
		if (Input.GetMouseButton(0)) {
			// A held touch keeps resetting the countdown, so an ad comes only after 30 seconds
			// without touch.
			showAdTime = 30;
		}

		//0になると出てくる
		if (showAdTime < 0) {
			//初期化
			showAdTime = 30;


			//htp～XHOP～ページでは出させない
			if(messanger.tabNum == 2) {
				// On tab 2 or the my page, the countdown restarts at 30 without showing an ad.
				return;
			}
			//XHOPのページは出させない
			if (messanger.myPageFlag) {
				return;
			}

			//四角出ているに設定
			rectAdFlag = true;
			//AD開始
			dialog.ShowRectAd();
		} else {
			// Subtracts the frame's deltaTime on each 0.035-second poll.
			showAdTime -= Time.deltaTime;
		}
	}
	/// <summary>
	/// TimeItemとWaitTimeのコールチンが止まっても再起動させる。
	/// </summary>
	public void RestartTimeCount() {
		// The IsInvoking check keeps a single once-per-second repeat, with its first tick at once.
		if (!IsInvoking("OnWaitTimeCount")) {
			InvokeRepeating("OnWaitTimeCount", 0f, 1f);
		}
	}
	private void OnWaitTimeCount() {
		// No countdown advances while a video plays.
		if (movieFlag) {
			return;
		}

		//time itemの回復判定
		if (tItemCountFlag) {
			RecoveryShortTimeItem();
		}

		//回答があるか判定
		if (waitCount <= 0) {
			//見返し以外残りの送信時間
			return;
		}

		// The five characters are written out one by one: each running wait loses a second and
		// finishes at 0 or below.
		if (charaWaitsFlag[0]) {
			charaWaits[0]--;
			if (charaWaits[0] <= 0) {
				OnNotification(0);
			}
		}
		if (charaWaitsFlag[1]) {
			charaWaits[1]--;
			if (charaWaits[1] <= 0) {
				OnNotification(1);
			}
		}
		if (charaWaitsFlag[2]) {
			charaWaits[2]--;
			if (charaWaits[2] <= 0) {
				OnNotification(2);
			}
		}
		if (charaWaitsFlag[3]) {
			charaWaits[3]--;
			if (charaWaits[3] <= 0) {
				OnNotification(3);
			}
		}
		if (charaWaitsFlag[4]) {
			charaWaits[4]--;
			if (charaWaits[4] <= 0) {
				OnNotification(4);
			}
		}
	}

	/// <summary>
	/// 30秒で 1回復
	/// </summary>
	private void RecoveryShortTimeItem() {

		// A finished slice grants one item. At the max the refill stops, and the invoke is
		// cancelled if no reply waits; otherwise a new slice begins. With fixTime 30, an item
		// arrives every 30 ticks.
		if (timeItemCount <= 0) {
			addTimeItemNoSE(1);
			timeItemLB.text = timeItem.ToString();
			if (timeItem >= timeItemMax) {
				tItemCountFlag = false;//カウントしない
				timeItemCount = 0;
				timeItemWaitLB.text = string.Format("距离回复{0}", timeItemCount);

				if (waitCount <= 0) {
					CancelInvoke("OnWaitTimeCount");
				}
				return;
			}
			timeItemCount = fixTime;

		}
		timeItemCount--;
		timeItemWaitLB.text = string.Format("距离回复{0}", timeItemCount);
	}

	/// <summary>
	/// 返回预约的时间已经消化了    
	/// </summary>
	/// <param name="roomNum"></param>
	private void OnNotification(int roomNum) {

		Debug.Log("回复了！ :     " + roomNum);
		// Clears the flag and lowers waitCount, so it must run once per finished wait; it saves,
		// and stops the invoke if nothing is left to count.
		waitCount--;
		charaWaitsFlag[roomNum] = false;

		PlayerPrefsX.SetIntArray("PlayerPrefsWaits", charaWaits);
		PlayerPrefs.Save();

		if (waitCount <= 0) {
			if (!tItemCountFlag) {
				CancelInvoke("OnWaitTimeCount");
			}
		}
		//ホーム画面の通知を判定する処理
		if (messanger.OnConfirmBannerNotify(roomNum)) {
			dialog.OnReplyBannerNotify(roomNum);
		}

	}

	private void OnTapParticle() {
		tapPartcle.Emit(1);
	}

	#region  連続ログイン
	/// <summary>
	/// ログイン判定
	/// </summary>
	public void ConfirmLogin() {
		// Compares whole dates, so any later day adds exactly one login day, however many days
		// passed.
		DateTime nDay = DateTime.Today;
		if (tempDayTime < nDay) {
			//日付が変わっていたら
			Debug.Log("日期改变了！    ");
			Debug.Log("tempDayTime : " + tempDayTime);
			Debug.Log("dayStamp    : " + dayStamp);

			//今日の登録
			dayStamp = nDay.ToString(CultureInfo.InvariantCulture);
			tempDayTime = nDay;

			addLoginDay();
		}
	}

	/// <summary>
	/// ログイン日付保存
	/// </summary>
	private void addLoginDay() {
		//SAVE
		PlayerPrefs.SetInt("PlayerPrefsLoginDay", loginDay += 1);
		// dayStamp must already hold the new date here; ConfirmLogin sets it first.
		PlayerPrefs.SetString("PlayerPrefsDayStamp", dayStamp);
		PlayerPrefs.Save();


		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("登录  ");
		//addLoginDayのすぐ後に実行しているのでloginDayを直接使っている
		Manager.Client.SetEventLabel(loginDay.ToString());
		Manager.Client.Send();
	}
	#endregion

	#region martket-review

	public void OnReview() {
		Application.OpenURL("https://goo.gl/HJMrPZ");
	}

	public void OnTelvovoApp() {
		Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID&hl=ja/sp/");
	}

	public void showPP() {
		Application.OpenURL("https://studio.example/sp/privacy/");
	}
	#endregion
	//twitter
	#region twitter-share
	public void OnShare() {
		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("分享 ");
		Manager.Client.SetEventAction("通常  ");
		Manager.Client.Send();

		// The coroutine is started by name; kind 0 shares the logo image with plain text.
		StartCoroutine("PostTwitter", 0);//０は画像なし
	}

	public void OnShareProfile() {
		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("分享 ");
		Manager.Client.SetEventAction("档案    ");
		Manager.Client.Send();
		//１は画像あり
		StartCoroutine("PostTwitter", 1);

	}

	public void OnShareNyusin(int roomNum) {
		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("分享 ");
		Manager.Client.SetEventAction("入教 : " + charaNames[roomNum]);
		Manager.Client.Send();

		tempNum = roomNum;
		//2は入信画像
		StartCoroutine("PostTwitter", 2);

	}
	public void OnShareKaisin(int roomNum) {

		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("分享 ");
		Manager.Client.SetEventAction("悔改 : " + charaNames[roomNum]);
		Manager.Client.Send();

		tempNum = roomNum;
		//3は画像あり
		StartCoroutine("PostTwitter", 3);
	}
	public void OnShareEnding() {
		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("分享 ");
		Manager.Client.SetEventAction("结局    ");
		Manager.Client.Send();
		//4は画像なし
		StartCoroutine("PostTwitter", 4);
	}

	IEnumerator PostTwitter(int num) {
		// Waits for the end of the frame before preparing the share.
		yield return new WaitForEndOfFrame();

		string filePath = "";
		string fileName = "/share_logo.jpg";//画像なし時の

		switch (num) {
			case 1:
				fileName = string.Format("/share_c{0}_profile.jpg", tempNum);
				break;
			case 2:
				fileName = string.Format("/share_c{0}_nyuusin.jpg", tempNum);
				break;
			case 3:
				fileName = string.Format("/share_c{0}_kaisin.jpg", tempNum);
				break;
			case 4:
				fileName = "/share_ending.jpg";
				break;
		}
		Debug.Log("fileName : " + fileName);

		string shareText = null;

		//画像ある場合
		if (num != 4 && num != 0) {
			string txt = null;
			switch (num) {
				case 1:
					//プロフィールの場合
					txt = share_prof[tempNum];
					break;
				case 2:
					txt = share_nyuusin[tempNum];
					break;
				case 3:
					txt = share_kaisin[tempNum];
					break;
			}
			shareText = string.Format("你相信神吗？\n{0}\n应用下载走这边↓\nhttps://goo.gl/MscyKg            ", txt);
		} else {
			//エンディングの場合
			shareText = "你相信神吗？\n应用下载走这边↓\nhttps://goo.gl/MscyKg            ";
		}

		// The image is copied once from StreamingAssets to persistentDataPath, reading it through
		// WWW, and later shares use that copy.
		filePath = Application.persistentDataPath + fileName;// と StreamingAssetsの下に用意したファイルとの名前を連結
		if (!System.IO.File.Exists(filePath)) {
			WWW www = new WWW(Application.streamingAssetsPath + fileName);
			yield return www;
			System.IO.File.WriteAllBytes(filePath, www.bytes);
		}
		//sp -- android : user service , IOS : twitter
		SocialConnector.SocialConnector.Share(shareText, string.Empty, filePath);

	}
	#endregion
	#region mail
	public void sendMail() {
		dialog.HideDialog();//送信確認ダイアログを閉じる

		string to = "support@studio.example";//あて先
		// The subject carries product name, version and device model.
		string subject = string.Format("【{0} ver{1} {2}】咨询    ", Application.productName, Application.version, SystemInfo.deviceModel);
		string body = "输入正文 ";
		// Both parts are percent-encoded as UTF-8 for the mailto URL.
		body = System.Uri.EscapeDataString(body); //UTF-8にエンコード
		subject = System.Uri.EscapeDataString(subject); //UTF-8にエンコード
		Application.OpenURL("mailto:" + to + "?subject=" + subject + "&body=" + body);
	}
	#endregion
	/// <summary>
	/// 回復ヘルプ動画再生
	/// </summary>
	public void ShowMovieAds() {
		AdfurikunMovieRewardUtility.instance.playMovieReward();
	}

	public bool IsPreparedMovie() {
		// Ready only when the video is loaded and the network is reachable.
		return AdfurikunMovieRewardUtility.instance.isPreparedMovieReward()
			&& Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// 動画広告のコールバック : 動画が用意されている
	/// </summary>
	/// <param name="vars"></param>
	private void MovieRewardCallback(System.Collections.ArrayList vars) {

		// The first entry is the status, cast from its boxed int.
		int movieStatus = (int)vars[0];

		//From MovieRewardResult Example.
		switch ((AdfurikunMovieRewardUtility.ADF_MovieStatus)movieStatus) {
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.PrepareSuccess: //動画の準備が完了した時に入ります。
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.StartPlaying: //動画再生を開始した時に入ります。
				movieFlag = true;
				break;
			// The analytics hit is created first, gets its action in the movieType case, and is
			// sent once.
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.FinishedPlaying: //動画のリワードが発生した時に入ります。

				Manager.Client.CreateHit(HitType.EVENT);
				Manager.Client.SetEventCategory("动画广告");

				movieFlag = false;

				switch (movieType) {
					case MovieType.mRedo:
						//回答の動画のリワード
						BackData(tempNum);
						dialog.ShowRedoMovieComp();
						Manager.Client.SetEventAction("重选选项  ");
						break;
					case MovieType.mCure:
						addTimeItem(timeItemMax - timeItem);
						tItemCountFlag = false;
						timeItemCount = 0;
						timeItemWaitLB.text = "距离回复0";

						dialog.ShowMovieCureComp();
						Manager.Client.SetEventAction("沙漏全回复 ");
						break;
					case MovieType.mContinue:
						MovieContinueComp();
						Manager.Client.SetEventAction("继续游戏   ");
						break;
					case MovieType.mGod:
						GetMovieItemStart();
						Manager.Client.SetEventAction("神房间 ");
						break;
				}
				Manager.Client.Send();
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.FailedPlaying: //動画の再生に失敗した時に入ります。
				movieFlag = false;
				switch (movieType) {
					case MovieType.mRedo:
						dialog.ShowRedoMovieFailed2();
						break;
					case MovieType.mCure:
						dialog.ShowMovieCureFailed();
						break;
					case MovieType.mContinue:
						dialog.ShowMovieContinueFailed();
						break;
					case MovieType.mGod:
						dialog.ShowMovieItemFailed();
						break;
				}
				break;
			case AdfurikunMovieRewardUtility.ADF_MovieStatus.AdClose: //動画が閉じられた時に入ります。
				movieFlag = false;
				break;
			// Any other status is ignored.
			default:
				return;
		}
	}

	/// <summary>
	/// アプリの詳細をブラウザーで開く。
	/// </summary>
	/// <param name="num"></param>
	public void OpenAPPURL(int num) {
		// Reads from appURL_Android only, indexed by num.
		string strURL = appURL_Android[num];
		Application.OpenURL(strURL);
		Manager.Client.CreateHit(HitType.EVENT);
		Manager.Client.SetEventCategory("SEEC应用 ");
		Manager.Client.SetEventAction(strURL);
		Manager.Client.Send();
	}
}
