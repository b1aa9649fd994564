/*
 * Runs the opening splash. A tween sequence fades the logo in and out, swaps to the confirm screen
 * with a sound, fades that in and enables the start button. Pressing the button fades the splash
 * out and starts the game.
 */
using UnityEngine;
using DG.Tweening;

public class Splash : MonoBehaviour {

	[SerializeField] private UIWidget splash;
	[SerializeField] private UIButton startBtn;
	[SerializeField] private GameObject logo;
	[SerializeField] private GameObject confirm;
	
	
	void Start(){
        GameManager.Instance.se.GameStartSE();
		ShowSplash();
	}
	
	private void ShowSplash(){
		
		Sequence seq = DOTween.Sequence();
		
		seq.Append(DOTween.To(()=>splash.alpha, alpha=>splash.alpha = alpha,1.0f,2.0f));
		
		seq.Append(DOTween.To(()=>splash.alpha, alpha=>splash.alpha = alpha,0.0f,1.5f).OnComplete(()=>{
			logo.SetActive(false);
			confirm.SetActive(true);
            GameManager.Instance.se.AttentionSE();
		}));
		
		seq.Append(DOTween.To(()=>splash.alpha, alpha=>splash.alpha = alpha,1.0f,1.0f).OnComplete(()=>{
			startBtn.isEnabled = true;
        }));
		
	}
	
	public void OnConfirmSplash(){
		
		// Disabling the pressed button first blocks a second press from starting the game twice.
		UIButton.current.isEnabled = false;
		
		
		DOTween.To(()=>splash.alpha, alpha=>splash.alpha = alpha,0.0f,1.0f).OnComplete(()=>{
            GameManager.Instance.GameStart();
			this.gameObject.SetActive(false);
		});
		
	}
}
