/*
 * Runs the my-page screen. Push and sound toggles go through GameManager, and the returned state
 * picks the button sprite. A play-log label is refilled on each enable. An app banner carousel
 * rotates every 5s while enabled, and animeFlag drops presses until the current slide completes.
 */
using UnityEngine;
using DG.Tweening;

public class MyPage : MonoBehaviour {

	[SerializeField]
	private int appNum = 0;

	[SerializeField]
	private int max;

	[SerializeField]
	private UISprite lizeSP;

	[SerializeField]
	private UISprite soundSP;

	[SerializeField]
	private UISprite appSP;

	[SerializeField]
	private UILabel logLB;


	[SerializeField]
	private bool animeFlag;

	[SerializeField]
	UISprite leftSP;

	[SerializeField]
	UISprite centerSP;

	[SerializeField]
	UISprite rightSP;


	[SerializeField]
	Transform left;

	[SerializeField]
	Transform center;

	[SerializeField]
	Transform right;

	public void OnPush(){
		ChangePushSP (GameManager.Instance.PUSH_ONOFF ());
	}

	private void ChangePushSP(bool flag){
		if(flag){
			// おん
			lizeSP.spriteName = "button_lize_on";
		}else{
			// おふ        
			lizeSP.spriteName = "button_lize_off";
		}


	}

	public void OnSound(){

		ChangeSoundSP (GameManager.Instance.OnSound ());
	}

	private void ChangeSoundSP(bool flag){
		if(flag){
			// おん
			soundSP.spriteName = "button_bgm_on";
		}else{
			// おふ        
			soundSP.spriteName = "button_bgm_off";
		}
		
		
	}

	public void SetPlayLog(){
		logLB.text = string.Format ("{0}日\n{1}次\n{2}次\n{3}/5\n{4}次\n{5}次           ", GameManager.Instance.loginDay, GameManager.Instance.timeItemUse, GameManager.Instance.hintItemUse, GameManager.Instance.friendCount, GameManager.Instance.continueCount, GameManager.Instance.retryCount);
	}

	// Use this for initialization
	void Start () {
		// Unity runs OnEnable before Start, so the first random pick uses the serialized max.
		// Later picks use 6.
		max = 6;
		ChangePushSP (GameManager.Instance.pushFlag);
		ChangeSoundSP (GameManager.Instance.soundFlag);
	}

	void OnEnable(){
		appNum = Random.Range (0, max);
		// ローテーション
		this.InvokeRepeating ("RightApp", 1f, 5f);
		this.SetPlayLog ();
	}

	void OnDisable(){
		
		CancelInvoke ("RightApp");
		
	}

	public void LeftApp(){
		if(animeFlag){
			return;
		}

		animeFlag = true;

		Sequence sequence = DOTween.Sequence ()
			.SetAutoKill (true)
			.OnStart (() => {
				// The index wraps downward. With max 6, 0 becomes -1 and then 5, which gives
				// "app05" in the right slot. That slot slides to 0 while the center slides to
				// -470. On completion the center takes its sprite and both positions reset.
				centerSP.spriteName = string.Format("app{0:d2}", appNum);
				appNum--;
				if(0 > appNum){
					appNum += max;
				}
				rightSP.spriteName = string.Format("app{0:d2}", appNum);
			})
			.Append (center.DOLocalMoveX (-470f, 0.5f))
			.Join (right.DOLocalMoveX (0f, 0.5f))
			.OnComplete (() => {
				centerSP.spriteName = rightSP.spriteName;
				center.localPositionX (0f);
				right.localPositionX (470f);
				animeFlag = false;
			})
			;


		}

	public void RightApp(){
		if(animeFlag){
			return;
		}
		
		animeFlag = true;

		Sequence sequence = DOTween.Sequence ()
			.SetAutoKill (true)
			.OnStart (() => {
				centerSP.spriteName = string.Format("app{0:d2}", appNum);
				// Wraps upward: 5 becomes 6 and then 0.
				appNum++;
				if(max <= appNum){
					appNum -= max;
				}
				leftSP.spriteName = string.Format("app{0:d2}", appNum);
			})
			.Append (center.DOLocalMoveX (470f, 0.5f))
			.Join (left.DOLocalMoveX (0f, 0.5f))
			.OnComplete (() => {
				centerSP.spriteName = leftSP.spriteName;
				center.localPositionX (0f);
				left.localPositionX (-470f);
				animeFlag = false;
			})
			;

	}


	public void OpenURL(){
		// appNum has already advanced to the banner that slid into the center.
		GameManager.Instance.OpenAPPURL (appNum);
	}
}
