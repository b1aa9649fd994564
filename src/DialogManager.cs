/*
 * Runs one scene's modal UI layer: sized pop-up dialogs, a full-screen black fade, a loading
 * overlay, a rectangle ad, how-to overlays, a reply banner and a typed ending text sequence.
 * Dialogs share one frame, one dimmed background and one close button; each Show method activates
 * its content, records it in dialogEnum and calls ShowDialog, and HideDialog uses dialogEnum to
 * deactivate that content again. While any of these layers is up, the EventSystem is disabled, and
 * the matching hide or finish path enables it again. The background's resting alpha is 0.588, and
 * each path that changes it puts that value back when done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using NendUnityPlugin.AD;
using DG.Tweening.Core;
using System;

public class DialogManager : MonoBehaviour {

	/// <summary>
	/// EventSystem that is disabled while a dialog, ad, how-to or ending is up, so input behind the
	/// overlay is ignored.
	/// </summary>
	[SerializeField] private EventSystem ev;

	/// <summary>
	/// True while the dialog frame is open; ShowDialog uses it to play the open animation and sound
	/// only once, and HideRectAd uses it to leave input blocked under an open dialog.
	/// </summary>
	[SerializeField] private bool showFlag;
	/// <summary>
	/// Which content object is in the frame now; HideDialog and HideDialogContent switch on it. It
	/// keeps its last value after hiding.
	/// </summary>
	[SerializeField] private DialgoEnum dialogEnum = DialgoEnum.none;
	/// <summary>
	/// Which how-to overlay is up, or none; HideHowto relies on this to know which objects to turn
	/// off.
	/// </summary>
	[SerializeField] private HowtoEnum howtoEnum = HowtoEnum.none;
	[SerializeField] private UISprite dialogFrame;
	/// <summary>
	/// Shared full-screen sprite used as the dialog dimmer, the loading cover, the black fade and
	/// the ending backdrop.
	/// </summary>
	[SerializeField] private UISprite background;
	[SerializeField] private Transform closeBtn;
	[SerializeField] private GameObject loading;
	[SerializeField] private UIPanel rectangleAd;
	[SerializeField] private NendAdBanner banner;
	/// <summary>
	/// Callbacks kept in fields and read when the fade tweens finish, so a later ScreenBlackFade
	/// call replaces any callback that has not fired yet.
	/// </summary>
	public FadeIn fadeIn;
	public FadeOut fadeOut;
	public delegate void FadeIn();
	public delegate void FadeOut();

	[SerializeField]
	private enum DialgoEnum {
		detail,
		profile,
		image,
		reset1,
		reset2,
		nopt,
		notclear,
		clearbonus,
		retry,
		redomovie,
		moviecure,
		pointcontinue,
		moviecontinue,
		movieitem,
		credit,
		mail,
		terms,
		deal,
		changeconfirm,
		namechange,
		getitem,
		gameclear,
		buyitem,
		ending,
		tutorialend,
		nogameclear,
		none
	}

	[SerializeField]
	private enum HowtoEnum {
		friend,
		room,
		chatclose,
		chatclosewait,
		chatopen,
		shoppaid,
		shopfree,
		mypage,
		none
	}

	/// <summary>
	/// Blocks input, shows the banner ad and fades the rectangle panel's alpha from 0 to 1 over one
	/// second.
	/// </summary>
	public void ShowRectAd(){
		ev.enabled = false;
		banner.Show();
		rectangleAd.gameObject.SetActive(true);
		DOTween.To( () =>0f, 
			value => rectangleAd.alpha = value,
			1, 1);
	}

	/// <summary>
	/// Input comes back only if no dialog is open, so an ad shown over a dialog does not unlock the
	/// dialog's background.
	/// </summary>
	public void HideRectAd(){
		GameManager.Instance.rectAdFlag = false;
		if(!showFlag){
			ev.enabled = true;
		}
		banner.Hide();
		rectangleAd.alpha = 0;
		rectangleAd.gameObject.SetActive(false);
	}

	/// <summary>
	/// With flag true the background stays active but drops to alpha 0.01, almost invisible; false
	/// puts back the usual 0.588 dim.
	/// </summary>
	public void NotTap(bool flag){
		if(flag){
			background.alpha = 0.01f;
		}else{
			background.alpha = 0.588f;
		}
	}

	public void ScreenBlackFadeIn(FadeIn fIn){
		ScreenBlackFade(fIn, null);
	}

	public void ScreenBlackFadeOut(FadeOut fOut){
		ScreenBlackFade(null, fOut);
	}

	/// <summary>
	/// Fades the background from 0 to 1 over two seconds, calls fIn while the screen is fully
	/// black, then fades back to 0 over one second; at the end it hides the background, restores
	/// the 0.588 dim and calls fOut. Each callback is cleared after it runs.
	/// </summary>
	public void ScreenBlackFade(FadeIn fIn, FadeOut fOut){
		fadeIn = fIn;
		fadeOut = fOut;
		background.alpha = 0;
		background.gameObject.SetActive(true);
		var mySequence = DOTween.Sequence();
		mySequence.Append(DOTween.To(()=>0f, 
			value => background.alpha = value,
		                    1, 2).OnComplete(()=>{
			if(fadeIn!=null){
				Debug.Log("fadeIn");
				fadeIn();
				fadeIn = null;
			}
		}))
		          .Append(DOTween.To(()=>1f, 
			value => background.alpha = value,
		                    0, 1)).OnComplete(()=>{
			// The alpha reset matters because dialogs later reactivate this same sprite and expect
			// the dim level, not 0.
			background.gameObject.SetActive(false);
			background.alpha = 0.588f;
			if(fadeOut!=null){
				Debug.Log("fadeOut");
				fadeOut();
				fadeOut = null;
			}
		});
	}

	/// <summary>
	/// Loading reuses the dialog background as its cover; HideLoading turns both off together.
	/// </summary>
	public void ShowLoading(){
		background.gameObject.SetActive(true);
		loading.SetActive(true);
	}
	public void HideLoading(){
		background.gameObject.SetActive(false);
		loading.SetActive(false);
	}

	/// <summary>
	/// Sizes the shared frame to x by y and puts the close button 40 units in from the top-right
	/// corner: for 600 by 600 it lands at (260, 260). When a dialog is already open this only
	/// resizes, which lets one dialog swap to the next without replaying the open.
	/// </summary>
	private void ShowDialog(int x, int y){
		ev.enabled = false;
		dialogFrame.SetDimensions(x, y);
		closeBtn.localPositionXY(x/2f-40f, y/2f-40f);
		if(!showFlag){
			showFlag = true;
			dialogFrame.gameObject.SetActive(true);
			// Grows the frame to scale 1 from whatever scale it has; HideDialog leaves it at 0.2,
			// so each fresh open grows from 0.2.
			dialogFrame.transform.DOScale(1f, 0.125f);
			GameManager.Instance.se.OpenWindowSE();
		}
	}

	/// <summary>
	/// Closes whatever dialog is open: turns input back on, clears showFlag, deactivates the
	/// content named by dialogEnum, plays the close sound, shrinks the frame to 0.2 for the next
	/// open and hides frame and background.
	/// </summary>
	public void HideDialog(){
		ev.enabled = true;
		showFlag = false;
		// Several Show methods hide the close button; turning it back on here before the switch
		// means the next dialog starts with it visible.
		closeBtn.gameObject.SetActive(true);
		switch(dialogEnum){
		case DialgoEnum.detail:
			detail.SetActive(false);
			break;
		case DialgoEnum.profile:
			profile.SetActive(false);
			break;
		case DialgoEnum.image:
			image.SetActive(false);
			closeBtn.gameObject.SetActive(true);
			break;
		case DialgoEnum.reset1:
			reset1.SetActive(false);
			break;
		case DialgoEnum.reset2:
			reset2.SetActive(false);
			break;
		case DialgoEnum.nopt:
			noPoint.SetActive(false);
			break;
		case DialgoEnum.notclear:
			noClear.SetActive(false);
			break;
		case DialgoEnum.clearbonus:
			clearBonus.SetActive(false);
			break;
		case DialgoEnum.retry:
			retry.SetActive(false);
			break;
		case DialgoEnum.redomovie:
			redo.SetActive(false);
			closeBtn.gameObject.SetActive(true);
			break;
		case DialgoEnum.moviecure:
			movieCure.SetActive(false);
			closeBtn.gameObject.SetActive(true);
			break;
		case DialgoEnum.pointcontinue:
			pContinue.SetActive(false);
			break;
		case DialgoEnum.moviecontinue:
			mContinue.SetActive(false);
			break;
		case DialgoEnum.movieitem:
			movieItem.SetActive(false);
			closeBtn.gameObject.SetActive(true);
			break;
		case DialgoEnum.credit:
			credit.SetActive(false);
			break;
		case DialgoEnum.mail:
			mail.SetActive(false);
			closeBtn.gameObject.SetActive(true);
			break;
		case DialgoEnum.terms:
			terms.SetActive(false);
			break;
		case DialgoEnum.deal:
			deal.SetActive(false);
			break;
		case DialgoEnum.changeconfirm:
			changeConfirm.SetActive(false);
			closeBtn.gameObject.SetActive(true);
			break;
		case DialgoEnum.namechange:
			nameChange.SetActive(false);
			closeBtn.gameObject.SetActive(true);
			break;
		case DialgoEnum.getitem:
			getItem.SetActive(false);
			break;
		case DialgoEnum.gameclear:
			gameClear.SetActive(false);
			break;
		case DialgoEnum.buyitem:
			buyItem.SetActive(false);
			break;
		case DialgoEnum.ending:
			endDialog.SetActive(false);
			break;
		case DialgoEnum.tutorialend:
			tutorialend.SetActive(false);
			break;
		case DialgoEnum.nogameclear:
			noGameClear.SetActive(false);
			break;
		}
		GameManager.Instance.se.CloseWindowSE();
		dialogFrame.transform.setScaleXY(0.2f);
		dialogFrame.gameObject.SetActive(false);
		background.gameObject.SetActive(false);
	}

	/// <summary>
	/// Deactivates only the current content and clears showFlag, leaving frame, background and
	/// input as they are, so the next ShowDialog treats the frame as newly opened and replays its
	/// sound.
	/// </summary>
	public void HideDialogContent(){
		showFlag = false;
		switch(dialogEnum){
		case DialgoEnum.detail:
			detail.SetActive(false);
			break;
		case DialgoEnum.profile:
			profile.SetActive(false);
			break;
		case DialgoEnum.image:
			image.SetActive(false);
			break;
		case DialgoEnum.reset1:
			reset1.SetActive(false);
			break;
		case DialgoEnum.reset2:
			reset2.SetActive(false);
			break;
		case DialgoEnum.nopt:
			break;
		}
	}

	/// <summary>
	/// Profile dialog parts; exactly one of the three button rows is shown, chosen by the public
	/// ShowXxxProfile method used.
	/// </summary>
	[SerializeField] private GameObject profile;
	[SerializeField] private GameObject talkBtns;
	[SerializeField] private GameObject releaseBtns;
	[SerializeField] private GameObject resetBtns;
	[SerializeField] private UISprite profSP;
	[SerializeField] private UISprite profNameSP;
	[SerializeField] private UISprite profKanaSP;
	[SerializeField] private UILabel profLB;
	[SerializeField] private UILabel valueLB;

	[SerializeField] private GameObject image;
	[SerializeField] private UISprite imageSP;

	[SerializeField] private GameObject reset1;
	[SerializeField] private GameObject reset2;
	[SerializeField] private UILabel reset1LB;
	[SerializeField] private UILabel reset2LB;

	[SerializeField] private GameObject detail;
	[SerializeField] private UISprite detailSP;
	[SerializeField] private UILabel detailNameLB;
	[SerializeField] private UILabel detailLB;

	[SerializeField] private GameObject noPoint;
	[SerializeField] private GameObject noClear;
	[SerializeField] private UILabel noClearLB;
	[SerializeField] private GameObject clearBonus;
	[SerializeField] private UISprite gaugeSP;
	[SerializeField] private UILabel pointLB;
	[SerializeField] private UILabel timerLB;
	[SerializeField] private UILabel itemLB;
	[SerializeField] private UILabel clearLB;
	[SerializeField] private Transform plusPtTrans;
	[SerializeField] private Transform plusTimerTrans;
	[SerializeField] private Transform plusItemTrans;
	/// <summary>
	/// Clear messages picked by ShowClearBonus with index clear - 2.
	/// </summary>
	[SerializeField] [Multiline(5)] private string[] cleartxt;

	[SerializeField] private GameObject retry;
	[SerializeField] private GameObject rConfirm;
	[SerializeField] private GameObject rComplete;
	[SerializeField] private GameObject rFailed;
	[SerializeField] private UILabel retryLB;

	[SerializeField] private GameObject redo;
	[SerializeField] private GameObject redoConfirm;
	[SerializeField] private GameObject redoFailed;
	[SerializeField] private GameObject redoFailed2;
	[SerializeField] private GameObject redoComp;

	[SerializeField] private GameObject pContinue;
	[SerializeField] private GameObject pContinueConfirm;
	[SerializeField] private GameObject pContinueFailed;
	[SerializeField] private GameObject pContinueComp;

	[SerializeField] private GameObject mContinue;
	[SerializeField] private GameObject mContinueConfirm;
	[SerializeField] private GameObject mContinueFailed;
	[SerializeField] private GameObject mContinueComp;

	[SerializeField] private GameObject movieCure;
	[SerializeField] private GameObject movieCureConfirm;
	[SerializeField] private GameObject movieCureFailed;
	[SerializeField] private GameObject movieCureComp;

	[SerializeField] private GameObject movieItem;
	[SerializeField] private GameObject movieItemConfirm;
	[SerializeField] private GameObject movieItemSelect;
	[SerializeField] private GameObject movieItemGet;
	[SerializeField] private GameObject movieItemFailed;
	[SerializeField] private UILabel movieItemGetLb;

	[SerializeField] private GameObject credit;

	[SerializeField] private GameObject mail;

	[SerializeField] private GameObject terms;

	[SerializeField] private GameObject deal;

	[SerializeField] private GameObject changeConfirm;

	[SerializeField] private GameObject nameChange;

	[SerializeField] private GameObject getItem;
	[SerializeField] private UILabel getItemLB;
	/// <summary>
	/// Item messages shared by ShowGetItem and ShowMovieItemGet, both indexed directly by the item
	/// number.
	/// </summary>
	[SerializeField] [Multiline(2)] private string[] getItemTxt;

	[SerializeField] private GameObject gameClear;

	[SerializeField] private GameObject buyItem;
	[SerializeField] private ItemBuy buy;

	[SerializeField] private GameObject endDialog;

	[SerializeField] private GameObject tutorialend;

	[SerializeField] private GameObject noGameClear;

	/// <summary>
	/// Profile with the unlock buttons; the point cost is formatted into the confirmation label.
	/// </summary>
	public void ShowReleaseProfile(int charaNum, int point, string data){
		talkBtns.SetActive(false);
		releaseBtns.SetActive(true);
		resetBtns.SetActive(false);
		valueLB.text = string.Format("要消费{0}pt\n开启这个角色吗？   ", point);
		ShowProfile(charaNum, data);
	}

	public void ShowResetProfile(int charaNum, string data){
		talkBtns.SetActive(false);
		releaseBtns.SetActive(false);
		resetBtns.SetActive(true);
		ShowProfile(charaNum, data);
	}

	public void ShowTalkProfile(int charaNum, string data){
		talkBtns.SetActive(true);
		releaseBtns.SetActive(false);
		resetBtns.SetActive(false);
		ShowProfile(charaNum, data);
	}

	/// <summary>
	/// Sprite names come from the character number, so 3 gives "chara3", "name3" and "name_kana_3";
	/// MakePixelPerfect then sizes each sprite to its atlas size before the 600 by 600 frame opens.
	/// </summary>
	private void ShowProfile(int charaNum, string data){
		profSP.spriteName = "chara" + charaNum;
		profNameSP.spriteName = "name" + charaNum;
		profKanaSP.spriteName = "name_kana_" + charaNum;
		profLB.text = data;
		profSP.MakePixelPerfect();
		profNameSP.MakePixelPerfect();
		profKanaSP.MakePixelPerfect();
		dialogEnum = DialgoEnum.profile;
		profile.SetActive(true);
		background.gameObject.SetActive(true);
		ShowDialog(600, 600);
	}

	/// <summary>
	/// The sprite named "end" is shown 568 high and every other image 432. ShowDialog(0, 0)
	/// collapses the frame to zero size and puts the close button at (-40, -40), and the button is
	/// then hidden.
	/// </summary>
	public void ShowImage(string sp){
		imageSP.spriteName = sp;
		if(sp.Equals("end")){
			imageSP.height = 568;
		}else{
			imageSP.height = 432;
		}
		dialogEnum = DialgoEnum.image;
		image.SetActive(true);
		ShowDialog(0, 0);
		closeBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opened from the reset profile: it hides the profile content and, because the frame is still
	/// open, ShowDialog only resizes it to 440 by 360.
	/// </summary>
	public void ShowReset(string name){
		profile.SetActive(false);
		reset1LB.text = string.Format("从头游玩{0}\n的故事。      ", name);
		dialogEnum = DialgoEnum.reset1;
		reset1.SetActive(true);
		ShowDialog(440, 360);
	}

	/// <summary>
	/// Second reset step that replaces reset1 in the same open frame, resized to 440 by 250.
	/// </summary>
	public void ShowResetComplete(string name){
		reset1.SetActive(false);
		reset2LB.text = string.Format("{0}的故事\n可以从头游玩了。\n            ", name);
		dialogEnum = DialgoEnum.reset2;
		reset2.SetActive(true);
		ShowDialog(440, 250);
	}

	public void ShowDetail(string sp, string name, string data){
		detailSP.spriteName = sp;
		detailNameLB.text = name;
		detailLB.text = data;
		detailSP.MakePixelPerfect();
		dialogEnum = DialgoEnum.detail;
		detail.SetActive(true);
		ShowDialog(480, 480);
	}

	/// <summary>
	/// Plays the error sound, removes whatever content is in the frame, then shows the no-points
	/// message in a 400 by 240 frame.
	/// </summary>
	public void ShowNoPoint(){
		GameManager.Instance.se.NgSE();
		HideDialogContent();
		dialogEnum = DialgoEnum.nopt;
		noPoint.SetActive(true);
		ShowDialog(400, 240);
		background.gameObject.SetActive(true);
	}

	public void ShowNoClear(string text){
		dialogEnum = DialgoEnum.notclear;
		noClearLB.text = text;
		noClear.SetActive(true);
		ShowDialog(450, 240);
		background.gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the clear bonus and animates it in three half-second steps: points rise by 100, timer
	/// by 2 and item count by 1, with the gauge filling from 0 to 1 during the timer step. clear
	/// must be at least 2, as clear 2 reads cleartxt[0]. Only the labels change here.
	/// </summary>
	public void ShowClearBonus(int clear, int myPt, int timer, int item){
		dialogEnum = DialgoEnum.clearbonus;
		ShowDialog(590, 590);
		clearLB.text = cleartxt[clear - 2];
		pointLB.text = string.Format("{0}pt", myPt);
		// When nonConsumeItem[0] or [1] is set, that count shows the infinity sign, and the later
		// steps leave it unchanged.
		if(GameManager.Instance.nonConsumeItem[0]){
			timerLB.text = "∞";
		}else{
			timerLB.text = timer.ToString();
		}
		if(GameManager.Instance.nonConsumeItem[1]){
			itemLB.text = "∞";
		}else{
			itemLB.text = item.ToString();
		}
		// Marker positions and gauge are reset first so the animation starts from the same place
		// each time the dialog opens.
		gaugeSP.fillAmount = 0;
		plusPtTrans.localPositionY(145);
		plusTimerTrans.localPositionY(45);
		plusItemTrans.localPositionY(0);
		clearBonus.SetActive(true);
		background.gameObject.SetActive(true);

		var mySequence = DOTween.Sequence();
		mySequence.Append(plusPtTrans.DOLocalMoveY(160f, 0.5f).SetEase(Ease.InOutSine).OnStart(()=>{
			GameManager.Instance.se.CongratSE();
		}).OnComplete(()=>{
			pointLB.text = string.Format("{0}pt", myPt + 100);
		}));
		mySequence.Append(plusTimerTrans.DOLocalMoveY(60f, 0.5f).OnComplete(()=>{
			if(!GameManager.Instance.nonConsumeItem[0]){
				// Capped at 999, so a timer of 998 shows 999, not 1000.
				timerLB.text = Mathf.Min(timer + 2, 999).ToString();
			}
		}));
		// Join runs the gauge fill at the same time as the timer marker's rise rather than after
		// it.
		mySequence.Join(DOTween.To( () =>0f, 
			value => gaugeSP.fillAmount = value,
			1f, 0.5f));
		mySequence.Append(plusItemTrans.DOLocalMoveY(15f, 0.5f).OnComplete(()=>{
			if(!GameManager.Instance.nonConsumeItem[1]){
				itemLB.text = Mathf.Min(item + 1, 999).ToString();
			}
		}));
	}

	/// <summary>
	/// Retry, redo, continue, cure and movie-item dialogs share one pattern: the Show method opens
	/// the container with only its confirm panel active, and the Failed or Comp methods swap panels
	/// inside the open frame without calling ShowDialog.
	/// </summary>
	public void ShowRetry(string name){
		rConfirm.SetActive(true);
		rComplete.SetActive(false);
		rFailed.SetActive(false);
		retryLB.text = string.Format("可以从头开始游戏\n{0}的故事。\n回收的结局记录\n不会被删除。                       ", name);
		dialogEnum = DialgoEnum.retry;
		retry.SetActive(true);
		ShowDialog(450, 345);
		background.gameObject.SetActive(true);
	}

	public void ShowRetryFailed(){
		rConfirm.SetActive(false);
		rFailed.SetActive(true);
	}

	public void ShowRetryComplete(){
		rConfirm.SetActive(false);
		rComplete.SetActive(true);
	}

	/// <summary>
	/// The close button is hidden while the confirm panel is up; the two failure methods show it
	/// again, while ShowRedoMovieComp keeps it hidden.
	/// </summary>
	public void ShowRedoMovie(){
		closeBtn.gameObject.SetActive(false);
		redoConfirm.SetActive(true);
		redoFailed.SetActive(false);
		redoFailed2.SetActive(false);
		redoComp.SetActive(false);
		dialogEnum = DialgoEnum.redomovie;
		redo.SetActive(true);
		ShowDialog(450, 345);
		background.gameObject.SetActive(true);
	}

	public void ShowRedoMovieFailed(){
		GameManager.Instance.se.NgSE();
		closeBtn.gameObject.SetActive(true);
		redoConfirm.SetActive(false);
		redoFailed.SetActive(true);
	}

	public void ShowRedoMovieFailed2(){
		GameManager.Instance.se.NgSE();
		closeBtn.gameObject.SetActive(true);
		redoConfirm.SetActive(false);
		redoFailed2.SetActive(true);
	}

	public void ShowRedoMovieComp(){
		closeBtn.gameObject.SetActive(false);
		redoComp.SetActive(true);
		redoConfirm.SetActive(false);
	}

	public void ShowPointContinue(){
		closeBtn.gameObject.SetActive(false);
		pContinueConfirm.SetActive(true);
		pContinueFailed.SetActive(false);
		pContinueComp.SetActive(false);
		dialogEnum = DialgoEnum.pointcontinue;
		pContinue.SetActive(true);
		ShowDialog(450, 345);
		background.gameObject.SetActive(true);
	}

	public void ShowPointContinueFailed(){
		GameManager.Instance.se.NgSE();
		closeBtn.gameObject.SetActive(true);
		pContinueConfirm.SetActive(false);
		pContinueFailed.SetActive(true);
	}

	public void ShowPointContinueComp(){
		closeBtn.gameObject.SetActive(true);
		pContinueConfirm.SetActive(false);
		pContinueComp.SetActive(true);
	}

	public void ShowMovieContinue(){
		closeBtn.gameObject.SetActive(false);
		mContinueConfirm.SetActive(true);
		mContinueFailed.SetActive(false);
		mContinueComp.SetActive(false);
		dialogEnum = DialgoEnum.moviecontinue;
		mContinue.SetActive(true);
		ShowDialog(450, 345);
		background.gameObject.SetActive(true);
	}

	public void ShowMovieContinueFailed(){
		GameManager.Instance.se.NgSE();
		closeBtn.gameObject.SetActive(true);
		mContinueConfirm.SetActive(false);
		mContinueFailed.SetActive(true);
	}

	public void ShowMovieContinueComp(){
		closeBtn.gameObject.SetActive(true);
		mContinueConfirm.SetActive(false);
		mContinueComp.SetActive(true);
	}

	public void ShowMovieCureConfirm(){
		closeBtn.gameObject.SetActive(false);
		movieCureConfirm.SetActive(true);
		movieCureFailed.SetActive(false);
		movieCureComp.SetActive(false);
		dialogEnum = DialgoEnum.moviecure;
		movieCure.SetActive(true);
		ShowDialog(450, 345);
		background.gameObject.SetActive(true);
	}

	public void ShowMovieCureFailed(){
		closeBtn.gameObject.SetActive(true);
		movieCureConfirm.SetActive(false);
		movieCureFailed.SetActive(true);
		movieCureComp.SetActive(false);
	}

	public void ShowMovieCureComp(){
		closeBtn.gameObject.SetActive(true);
		movieCureConfirm.SetActive(false);
		movieCureFailed.SetActive(false);
		movieCureComp.SetActive(true);
	}

	public void ShowMovieItemConfirm(){
		closeBtn.gameObject.SetActive(false);
		movieItemConfirm.SetActive(true);
		movieItemSelect.SetActive(false);
		movieItemGet.SetActive(false);
		movieItemFailed.SetActive(false);
		dialogEnum = DialgoEnum.movieitem;
		movieItem.SetActive(true);
		ShowDialog(520, 360);
		background.gameObject.SetActive(true);
	}

	public void ShowMovieItemSelect(){
		movieItemConfirm.SetActive(false);
		movieItemSelect.SetActive(true);
	}

	/// <summary>
	/// num indexes getItemTxt; the close button comes back so the player can leave after the
	/// reward.
	/// </summary>
	public void ShowMovieItemGet(int num){
		closeBtn.gameObject.SetActive(true);
		movieItemGetLb.text = getItemTxt[num];
		movieItemGet.SetActive(true);
		movieItemSelect.SetActive(false);
	}

	public void ShowMovieItemFailed(){
		closeBtn.gameObject.SetActive(true);
		movieItemConfirm.SetActive(false);
		movieItemFailed.SetActive(true);
	}

	public void ShowCredit(){
		dialogEnum = DialgoEnum.credit;
		credit.SetActive(true);
		ShowDialog(572, 680);
		background.gameObject.SetActive(true);
	}

	public void ShowMail(){
		closeBtn.gameObject.SetActive(false);
		dialogEnum = DialgoEnum.mail;
		mail.SetActive(true);
		ShowDialog(500, 550);
		background.gameObject.SetActive(true);
	}

	public void ShowTerms(){
		dialogEnum = DialgoEnum.terms;
		terms.SetActive(true);
		ShowDialog(500, 550);
		background.gameObject.SetActive(true);
	}

	public void ShowDeal(){
		dialogEnum = DialgoEnum.deal;
		deal.SetActive(true);
		ShowDialog(500, 550);
		background.gameObject.SetActive(true);
	}

	public void ShowChangeConfirm(){
		closeBtn.gameObject.SetActive(false);
		dialogEnum = DialgoEnum.changeconfirm;
		changeConfirm.SetActive(true);
		ShowDialog(450, 380);
		background.gameObject.SetActive(true);
	}

	public void ShowNameChange(){
		closeBtn.gameObject.SetActive(false);
		dialogEnum = DialgoEnum.namechange;
		nameChange.SetActive(true);
		ShowDialog(500, 500);
		background.gameObject.SetActive(true);
	}

	public void ShowGetItem(int num){
		dialogEnum = DialgoEnum.getitem;
		getItemLB.text = getItemTxt[num];
		getItem.SetActive(true);
		ShowDialog(420, 200);
		background.gameObject.SetActive(true);
	}

	public void ShowGameClear(){
		dialogEnum = DialgoEnum.gameclear;
		gameClear.SetActive(true);
		ShowDialog(602, 666);
		background.gameObject.SetActive(true);
	}

	/// <summary>
	/// The ItemBuy component fills in the purchase panel for this item type and limit before the
	/// frame opens.
	/// </summary>
	public void ShowBuyItem(int type, int max){
		dialogEnum = DialgoEnum.buyitem;
		buy.ShowItemBuy(type, max);
		buyItem.SetActive(true);
		background.gameObject.SetActive(true);
		ShowDialog(450, 345);
	}

	public void ShowEndDialog(){
		dialogEnum = DialgoEnum.ending;
		endDialog.SetActive(true);
		background.gameObject.SetActive(true);
		ShowDialog(500, 450);
	}

	public void ShowTutorialEnd(){
		dialogEnum = DialgoEnum.tutorialend;
		tutorialend.SetActive(true);
		background.gameObject.SetActive(true);
		ShowDialog(530, 370);
	}

	public void ShowNoGameClear(){
		dialogEnum = DialgoEnum.nogameclear;
		noGameClear.SetActive(true);
		background.gameObject.SetActive(true);
		ShowDialog(520, 360);
	}

	/// <summary>
	/// Ending sequence: optional picture, then pages of text typed one character at a time over a
	/// dark background, with a skip button.
	/// </summary>
	[SerializeField] private GameObject endingImage;
	[SerializeField] private UISprite endSP;
	public OnEndingFinish onEndingFinish;
	public delegate void OnEndingFinish();

	/// <summary>
	/// Blocks input, fades the ending picture in over two seconds, then starts the text by calling
	/// the overload without a sprite.
	/// </summary>
	public void SetEndingText(int num, string sp, string[] text, OnEndingFinish finish){
		ev.enabled = false;
		endSP.spriteName = sp;
		endSP.alpha = 0;
		endingImage.SetActive(true);
		DOTween.To( () => 0f,
			value => endSP.alpha = value,
			1, 2).OnComplete(()=>{
				SetEndingText(num, text, finish);
			});
	}

	/// <summary>
	/// Resets every ending field, fades the background to 0.9 over 1.5 seconds, and only then shows
	/// the skip button and starts typing. num picks the character whose names fill the text; finish
	/// runs once the ending is dismissed.
	/// </summary>
	public void SetEndingText(int num, string[] text, OnEndingFinish finish){
		ev.enabled = false;
		tempNum = num;
		endFlag = false;
		animeFlag = false;
		onEndingFinish = finish;
		background.gameObject.SetActive(true);
		background.alpha = 0;
		collectText = string.Empty;
		endTexts = text;
		endingLB.text = string.Empty;
		endingLB.gameObject.SetActive(true);
		DOTween.To( () =>0f, 
			value => background.alpha = value,
			0.9f, 1.5f).OnComplete(()=>{
				skipBtn.SetActive(true);
				StartEndingText();
			});
	}

	/// <summary>
	/// Each entry of the text array is one page; the label is cleared between pages.
	/// </summary>
	private void StartEndingText(){
		nowPage = 0;
		maxPage = endTexts.Length;
		ConfirmContinueEndingText();
	}

	private void ConfirmContinueEndingText(){
		if(nowPage < maxPage){
			// maxSection 0 marks a page that NextText has not split yet.
			nowSection = 0;
			maxSection = 0;
			NextText();
		}else{
			endFlag = true;
			endingLB.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Splits the page on '@' into sections, so "A@B" gives two sections shown one after the other
	/// on the same label. Each section goes through string.Format with {0} as the character's last
	/// name and {1} as the first name, then is typed by the coroutine. After the last section it
	/// moves to the next page.
	/// </summary>
	private void NextText(){
		if(nowSection < maxSection || maxSection == 0){
			sections = endTexts[nowPage].Split('@');
			maxSection = sections.Length;
			// The coroutine is started by name so ConfirmText can stop it with StopCoroutine by
			// the same name.
			StartCoroutine("TextFrameAnime", string.Format(sections[nowSection], GameManager.Instance.getLastName(tempNum), GameManager.Instance.getFirstName(tempNum)));
		}else{
			collectText = string.Empty;
			endingLB.text = string.Empty;
			nowPage++;
			ConfirmContinueEndingText();
		}
	}

	[SerializeField] private UILabel endingLB;

	[SerializeField] private GameObject skipBtn;

	/// <summary>
	/// Called both when typing finishes and from outside. During typing it stops the coroutine,
	/// appends the full section to the collected text so the label shows everything so far, and
	/// advances. Once all pages are done it first fades the background out; if the ending picture
	/// is showing, a further call hides it and ends.
	/// </summary>
	public void ConfirmText(){
		if(textFlag){
			textFlag = false;
			StopCoroutine("TextFrameAnime");
			collectText += string.Format(sections[nowSection], GameManager.Instance.getLastName(tempNum), GameManager.Instance.getFirstName(tempNum));
			endingLB.text = collectText;
			nowSection++;
			NextText();
		}
		else if(endFlag){
			// While the fade-out runs animeFlag blocks further calls. With no picture, EndText
			// runs right after the fade, so one call is enough.
			if(background.gameObject.activeSelf && !animeFlag){
				animeFlag = true;
				DOTween.To( () => background.alpha,
					value => background.alpha = value,
					0, 1.5f).OnComplete(()=>{
						animeFlag = false;
						background.gameObject.SetActive(false);
						if(!endingImage.activeSelf){
							EndText();
						}
					});
			}else{
				if(animeFlag){
					return;
				}
				if(endingImage.activeSelf){
					endingImage.SetActive(false);
				}
				EndText();
			}
		}
	}

	/// <summary>
	/// textFlag is true while a section is being typed, endFlag once every page is done, and
	/// animeFlag during the closing fade.
	/// </summary>
	[SerializeField] private bool textFlag;
	[SerializeField] private bool endFlag;
	[SerializeField] private bool animeFlag;

	[HideInInspector] private string[] endTexts;
	[HideInInspector] private string[] sections;
	[HideInInspector] private string collectText;

	/// <summary>
	/// tempNum is the character number passed to the name lookups; the page and section counters
	/// track the position in endTexts.
	/// </summary>
	[SerializeField] private int tempNum;
	[SerializeField] private int nowPage;
	[SerializeField] private int maxPage;
	[SerializeField] private int nowSection;
	[SerializeField] private int maxSection;

	/// <summary>
	/// Gives input back, hides the skip button, restores the 0.588 dim, switches to the common BGM
	/// and fires the finish callback once.
	/// </summary>
	private void EndText(){
		ev.enabled = true;
		skipBtn.SetActive(false);
		background.alpha = 0.588f;
		GameManager.Instance.bgm.ChangeBGM(BGMManager.PlayAudio.common);
		if(onEndingFinish != null){
			onEndingFinish();
			onEndingFinish = null;
		}
	}

	/// <summary>
	/// Adds one character every 0.2 seconds, so a ten-character section takes two seconds, then
	/// calls ConfirmText itself so the ending plays on without input.
	/// </summary>
	IEnumerator TextFrameAnime(string text){
		textFlag = true;
		int count = 0;
		while(count < text.Length){
			// The label is built from what is already there, which is the collected text of
			// earlier sections on this page.
			endingLB.text += text[count++];
			yield return new WaitForSeconds(0.2f);
		}
		ConfirmText();
	}

	[SerializeField] private GameObject howtoCloseBtn;
	[SerializeField] private GameObject friend;
	[SerializeField] private GameObject room;
	[SerializeField] private GameObject chatclose_top;
	[SerializeField] private GameObject chatclose_bottom;
	[SerializeField] private GameObject chatclose_bottom_wait;
	[SerializeField] private GameObject chatopen;
	[SerializeField] private GameObject shoppaid_top;
	[SerializeField] private GameObject shoppaid_bottom;
	[SerializeField] private GameObject shopfree;
	[SerializeField] private GameObject mypage;

	public void dFriend() {
		ShowHowto(HowtoEnum.friend);
	}

	public void dRoom() {
		ShowHowto(HowtoEnum.room);
	}

	public void dChatClose() {
		ShowHowto(HowtoEnum.chatclose);
	}

	public void dChatCloseWait() {
		ShowHowto(HowtoEnum.chatclosewait);
	}

	public void dChatOpen() {
		ShowHowto(HowtoEnum.chatopen);
	}

	public void dShopPaid() {
		ShowHowto(HowtoEnum.shoppaid);
	}

	public void dShopFree() {
		ShowHowto(HowtoEnum.shopfree);
	}

	public void dMyPage() {
		ShowHowto(HowtoEnum.mypage);
	}

	/// <summary>
	/// Blocks input and activates the overlay parts for the chosen topic; the chat-close and
	/// paid-shop topics use a top and a bottom piece, and the chat-close wait topic uses a separate
	/// bottom piece.
	/// </summary>
	private void ShowHowto(HowtoEnum d){
		ev.enabled = false;
		howtoEnum = d;
		switch(howtoEnum){
		case HowtoEnum.friend:
			friend.SetActive(true);
			break;
		case HowtoEnum.room:
			room.SetActive(true);
			break;
		case HowtoEnum.chatclose:
			chatclose_top.SetActive(true);
			chatclose_bottom.SetActive(true);
			break;
		case HowtoEnum.chatclosewait:
			chatclose_top.SetActive(true);
			chatclose_bottom_wait.SetActive(true);
			break;
		case HowtoEnum.chatopen:
			chatopen.SetActive(true);
			break;
		case HowtoEnum.shoppaid:
			shoppaid_top.SetActive(true);
			shoppaid_bottom.SetActive(true);
			break;
		case HowtoEnum.shopfree:
			shopfree.SetActive(true);
			break;
		case HowtoEnum.mypage:
			mypage.SetActive(true);
			break;
		}
		howtoCloseBtn.SetActive(true);
	}

	/// <summary>
	/// Turns off the parts for the stored topic, resets it to none and gives input back; with no
	/// topic up it returns at once, so repeated calls do nothing.
	/// </summary>
	public void HideHowto(){
		if(howtoEnum == HowtoEnum.none){
			return;
		}
		switch(howtoEnum){
		case HowtoEnum.friend:
			friend.SetActive(false);
			break;
		case HowtoEnum.room:
			room.SetActive(false);
			break;
		case HowtoEnum.chatclose:
			chatclose_top.SetActive(false);
			chatclose_bottom.SetActive(false);
			break;
		case HowtoEnum.chatclosewait:
			chatclose_top.SetActive(false);
			chatclose_bottom_wait.SetActive(false);
			break;
		case HowtoEnum.chatopen:
			chatopen.SetActive(false);
			break;
		case HowtoEnum.shoppaid:
			shoppaid_top.SetActive(false);
			shoppaid_bottom.SetActive(false);
			break;
		case HowtoEnum.shopfree:
			shopfree.SetActive(false);
			break;
		case HowtoEnum.mypage:
			mypage.SetActive(false);
			break;
		}
		howtoEnum = HowtoEnum.none;
		ev.enabled = true;
		howtoCloseBtn.SetActive(false);
	}

	[SerializeField] private UISprite replayFrame;
	[SerializeField] private UISprite replyIcon;
	[SerializeField] private UILabel replayName;

	/// <summary>
	/// True while a reply banner sequence is running.
	/// </summary>
	private bool notifyFlag = false;

	/// <summary>
	/// Slides the banner to y 0 over 0.75 seconds, waits one second, then fades it out over 0.5
	/// seconds. If one is still running, Kill with complete true jumps it to its end so its
	/// OnComplete resets the banner before the new one starts. The icon name is "chara_icon_0" plus
	/// the number, so 2 gives "chara_icon_02".
	/// </summary>
	public void OnReplyBannerNotify(int num){
		if(notifyFlag){
			DOTween.Kill("ReplayNotify", true);
		}
		notifyFlag = true;
		GameManager.Instance.se.NotificationSE();
		replayFrame.gameObject.SetActive(true);
		replayName.text = string.Format("{0}发来了\n新的信息。       ", GameManager.Instance.getCharacterName(num));
		replyIcon.spriteName = "chara_icon_0" + num;
		var mySequence = DOTween.Sequence();
		mySequence.SetId("ReplayNotify");
		mySequence.Append(replayFrame.transform.DOLocalMoveY(0, 0.75f))
			.Append(DOTween.To(() => 1f, 
			value => replayFrame.alpha = value,
			0, 0.5f).SetDelay(1)).OnComplete(()=>{
			// Moves the banner back to y 100, full alpha and hidden, ready for the next slide-in.
			replayFrame.transform.localPositionY(100);
			replayFrame.alpha = 1;
			replayFrame.gameObject.SetActive(false);
			notifyFlag = false;
		});
	}
}
