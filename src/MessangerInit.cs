/*
 * Plays a scripted chat conversation. Three entry points (opening, item and ending, tagged by
 * endNum 0, 1 and 2) load a MessageDatas, select entry 0 and start the ReplyMessage coroutine.
 * That coroutine posts the entry's lines through ChatManager with typing delays. It then either
 * finishes the conversation or prepares the player's choices. ShowChoices and HideChoices slide
 * the keyboard, and OnChoice and OnNameChoice post the player's reply and move nowMessageData to
 * the next entry. sendFlag blocks opening the choices while a reply is playing.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MessangerInit : MonoBehaviour {

	[SerializeField]
	private bool sendFlag;

	/// <summary>
	/// Changes only when the keyboard tween completes, so a press during the slide still sees the
	/// old value.
	/// </summary>
	[SerializeField]
	private bool openFlag;

	[SerializeField]
	private bool initItemFlag;

	[SerializeField]
	private int choiceCount;

	/// <summary>
	/// Picks which messagePre line ReplyMessage shows, and is passed on to OpeningEnd.
	/// </summary>
	[SerializeField]
	private int lastSelectNum;

	[SerializeField]
	private int endNum;

	[SerializeField]
	private int nextID;

	[SerializeField]
	private ChatManager cManager;

	[SerializeField]
	private Transform keyBoard;
	[SerializeField]
	private GameObject pointFrame;

	[SerializeField]
	private GameObject choiceMode;

	[SerializeField]
	private GameObject arrow;

	[SerializeField]
	private GameObject selectBtn;

	[SerializeField]
	private UIButton openBtn;

	[SerializeField]
	private UIButton openBtn2;

	[SerializeField]
	private UISprite openMark;

	[SerializeField]
	private UISprite blackBack;


	[SerializeField]
	private MessageDatas messageDatas;

	[SerializeField]
	private MessageDatas itemMessageDatas;

	[SerializeField]
	private MessageDatas itemMessageDatas_short;

	[SerializeField]
	private MessageData nowMessageData;

	[SerializeField]
	private GameObject[] choiceBtns;

	[SerializeField]
	private UILabel[] choiceLBs;

	// Use this for initialization
	void Awake () {
		// PlayerPrefs.GetInt returns 0 for a missing key, so this is true until
		// ShowMovieItemMessages stores 1.
		initItemFlag = PlayerPrefs.GetInt("PlayerPrefsInitItemFlag") == 0;
	}
	
	private void SetChoices(){
		string[] a = nowMessageData.choices;
		// With no choices the count becomes 0 and the buttons keep their previous state.
		if(a == null){
			choiceCount = 0;
			return;
		}
		choiceCount = a.Length;

		// Buttons beyond the choice count are hidden. Choices beyond the button count are still
		// counted.
		for (int i = 0; i < choiceBtns.Length; i++) {
			if(a.Length > i){
				choiceLBs[i].text = a[i];
				choiceBtns[i].SetActive (true);
			}else{
				choiceBtns[i].SetActive (false);
			}
		}

	}

	public void ShowChoices(){

		if(sendFlag){
			return;
		}

		if (!openFlag) {
			arrow.SetActive(false);

			// With no choices, the name-change dialog opens instead of the keyboard.
			if(choiceCount == 0){
				GameManager.Instance.dialog.ShowNameChange();
				return;
			}

			// Five choices raise the keyboard to 555 and all other counts to 350. The choice panel
			// sits at -285, except for two choices at -320.
			if(choiceCount == 5){
				this.choiceMode.transform.localPositionY(-285f);
				this.keyBoard.DOLocalMoveY(555f, 0.25f)
					.OnComplete(() => {
						openFlag = true;
					});

			}else if(choiceCount == 2){
				this.choiceMode.transform.localPositionY(-320f);
				this.keyBoard.DOLocalMoveY(350f, 0.25f)
					.OnComplete(() => {
						openFlag = true;
					});

			}else{
				this.choiceMode.transform.localPositionY(-285f);
				this.keyBoard.DOLocalMoveY(350f, 0.25f)
					.OnComplete(() => {
						openFlag = true;
					});

			}

			openMark.flip = UIBasicSprite.Flip.Vertically;



			cManager.OpenKeyBoard (true);

		}else{
			this.HideChoices ();
		}


	}

	public void HideChoices(){

	
		openMark.flip = UIBasicSprite.Flip.Nothing;
		cManager.OpenKeyBoard (false);
		this.keyBoard.DOLocalMoveY (0f, 0.2f)
			.OnComplete(() => {
				openFlag = false;
			});

	}

	public void OnChoice(){
		// The choice index comes from the pressed button's GameObject name, so buttons must be
		// named "0", "1", and so on, or int.Parse throws.
		int num = int.Parse(UIButton.current.name);

		Debug.Log ("選択番号 : " + num);

		// A single nextId means every choice leads to the same entry. Otherwise the chosen index
		// picks the entry.
		if(nowMessageData.nextId.Length > 1){
			nextID = nowMessageData.nextId[num];
		}else{
			nextID = nowMessageData.nextId[0];
		}

		HideChoices ();

		blackBack.alpha = 0.05f;
		blackBack.gameObject.SetActive (true);

		sendFlag = true;

		// The reply text is read before nowMessageData is replaced below.
		string message = nowMessageData.choices[num];
		cManager.AddChoices(message);

		GameManager.Instance.se.TalkBalloonSE ();
		


		nowMessageData = messageDatas.messageDataArray[nextID];

		StartCoroutine ("ReplyMessage");

		// ラストメッセージが選択されたときラスト返信の始まり
		if (messageDatas.messageDataArray.Length == (nextID+1)) {
			Debug.Log("最后的回信");
			lastSelectNum = num;
		}


	}

	public void OnNameChoice(){
		int nextNum = nowMessageData.nextId[0];
		
		blackBack.alpha = 0.05f;
		blackBack.gameObject.SetActive (true);
		
		sendFlag = true;
		
		// Posts the stored last name followed by the first name as the player's message.
		string message = string.Format("{0}{1}  ", GameManager.Instance.lastName, GameManager.Instance.firstName);
		cManager.AddChoices(message);
		
		GameManager.Instance.se.TalkBalloonSE ();
		
		
		
		nowMessageData = messageDatas.messageDataArray[nextNum];
		
		StartCoroutine ("ReplyMessage");
	}

	public void LoadSetChatMessages(MessageDatas data){
		this.endNum = 0;
		this.gameObject.SetActive (true);
		this.messageDatas = data;
		cManager.ShowChatRoomGodSetting (0);

		this.choiceMode.SetActive(true);
		this.pointFrame.SetActive(false);
		this.keyBoard.gameObject.SetActive(true);

		// EventDelegate.Set replaces the existing click handlers. The End methods point them back
		// at GameManager's messanger.
		EventDelegate.Set(openBtn.onClick, ShowChoices);
		EventDelegate.Set(openBtn2.onClick, ShowChoices);

		nowMessageData = messageDatas.messageDataArray[0];

		StartCoroutine ("ReplyMessage");

	}

	public void ShowMovieItemMessages(){
		this.endNum = 1;
		this.gameObject.SetActive (true);
		cManager.ShowChatRoomGodSetting (0);
		
		this.choiceMode.SetActive(true);
		this.pointFrame.SetActive(false);
		this.keyBoard.gameObject.SetActive(true);
		
		EventDelegate.Set(openBtn.onClick, ShowChoices);
		EventDelegate.Set(openBtn2.onClick, ShowChoices);

		// The first item conversation uses the full script, and every later one uses the short
		// script. The stored pref keeps this choice across sessions.
		if (initItemFlag) {
			initItemFlag = false;
			messageDatas = itemMessageDatas;
			nowMessageData = itemMessageDatas.messageDataArray[0];
			PlayerPrefs.SetInt("PlayerPrefsInitItemFlag", 1);
			PlayerPrefs.Save ();
		} else {
			messageDatas = itemMessageDatas_short;
			nowMessageData = itemMessageDatas_short.messageDataArray[0];
		}
		
		StartCoroutine ("ReplyMessage");
		
	}

	public void LoadSetEndingChatMessages(MessageDatas data){
		this.endNum = 2;
		this.gameObject.SetActive (true);
		this.messageDatas = data;
		cManager.ShowChatRoomGodSetting (0);



		
		this.choiceMode.SetActive(true);
		this.pointFrame.SetActive(false);
		this.keyBoard.gameObject.SetActive(true);
		
		EventDelegate.Set(openBtn.onClick, ShowChoices);
		EventDelegate.Set(openBtn2.onClick, ShowChoices);
		
		nowMessageData = messageDatas.messageDataArray[0];
		
		StartCoroutine ("ReplyMessage");
		
	}

	public void EndItemMessanger(){
		Debug.Log ("EndMessanger");
		// Resets the choice state so the next conversation starts fresh. This matches EndMessanger
		// except that it calls OnGodItemEnd.
		nextID = 0;
		lastSelectNum = 0;
		this.pointFrame.SetActive(true);
		this.keyBoard.gameObject.SetActive(false);
		
		EventDelegate.Set(openBtn.onClick, GameManager.Instance.messanger.ShowChoices);
		EventDelegate.Set(openBtn2.onClick, GameManager.Instance.messanger.ShowChoices);
		
		GameManager.Instance.messanger.OnGodItemEnd ();
		
		cManager.ResetTable (0);
		this.choiceMode.SetActive(false);
		this.gameObject.SetActive (false);
	}

	public void EndMessanger(){
		Debug.Log ("EndMessanger");
		nextID = 0;
		lastSelectNum = 0;
		this.pointFrame.SetActive(true);
		this.keyBoard.gameObject.SetActive(false);
		
		EventDelegate.Set(openBtn.onClick, GameManager.Instance.messanger.ShowChoices);
		EventDelegate.Set(openBtn2.onClick, GameManager.Instance.messanger.ShowChoices);
		
		GameManager.Instance.messanger.OnGodEndingEnd ();
		
		cManager.ResetTable (0);
		this.choiceMode.SetActive(false);
		this.gameObject.SetActive (false);
	}


	/// <summary>
	/// Timing: 0.75s, then the read mark, then 1s. An optional pre-message waits 0.05s per
	/// character. Each line waits 1s plus 0.075s per character, so a 12-character line takes 1.9s.
	/// </summary>
	IEnumerator ReplyMessage(){
		blackBack.alpha = 0.05f;
		blackBack.gameObject.SetActive (true);

		this.selectBtn.SetActive (false);

		openMark.spriteName = "icon_clock_mini";
		openMark.MakePixelPerfect ();
		
		// The quaternion (0,0,1,0) is a 180° turn about Z. The clock icon spins once and its
		// rotation is then reset.
		openMark.transform.DOLocalRotateQuaternion (new Quaternion (0f, 0f, 1f, 0f), 1f)
			.OnComplete (() => {
				openMark.transform.setRotateZ(0f);
		});




		sendFlag = true;

		yield return new WaitForSeconds (0.75f);

		cManager.OnAlreadyRead ();

		yield return new WaitForSeconds (1f);

		string[] messages = nowMessageData.message;

		string[] messagePres = nowMessageData.messagePre;

		int i = 0;

		if (messagePres != null) {
			if(messagePres.Length > 0 ){
				// In each format string, {0} is the last name and {1} is the first name.
				string premessage = string.Format(messagePres[lastSelectNum], GameManager.Instance.lastName, GameManager.Instance.firstName);
				
				if(!string.IsNullOrEmpty(premessage)){
					cManager.AddMessage();
					GameManager.Instance.se.TalkBalloonSE ();
					
					yield return new WaitForSeconds(premessage.Length*0.05f);
					
					cManager.WroteMessage(premessage);
				}
			}
		}
		while (messages.Length > i) {
			yield return new WaitForSeconds(1f);
			
			string message = string.Format(messages [i], GameManager.Instance.lastName, GameManager.Instance.firstName);
			
			cManager.AddMessage();
			GameManager.Instance.se.TalkBalloonSE ();

			yield return new WaitForSeconds(message.Length*0.075f);


			cManager.WroteMessage(message);
			i++;
		}




		// The conversation ends when nextID is the last index. endNum 0 reports the last choice to
		// OpeningEnd, endNum 1 calls nothing, and every other value calls EndingEnd. The overlay
		// stays up and sendFlag stays true.
		if (messageDatas.messageDataArray.Length == (nextID +1)) {
			Debug.Log("{0}{1}  " + endNum);
			yield return new WaitForSeconds(2f);
			if(endNum == 0){
				GameManager.Instance.OpeningEnd(lastSelectNum);
			}else if(endNum == 1){

			}else{
				GameManager.Instance.EndingEnd();
			}

			this.selectBtn.SetActive(true);

		} else {
			
			SetChoices();
			this.selectBtn.SetActive(true);
			openMark.spriteName = "icon_reply";
			openMark.MakePixelPerfect ();
			sendFlag = false;
			
			blackBack.gameObject.SetActive (false);
			// The hint arrow appears only in the opening conversation. The item conversation opens
			// its choices automatically.
			arrow.SetActive(endNum==0);


			if(endNum == 1){
				this.ShowChoices();
			}
		}


	}

}
