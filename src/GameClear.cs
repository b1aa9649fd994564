/*
 * Opens the game-clear panel. It picks art variants by type and fills the two gauges and a result
 * label from the balance and mental values.
 */
using UnityEngine;

public class GameClear : MonoBehaviour {

	[SerializeField]
	private UISprite balanceSP;
	
	[SerializeField]
	private UISprite mentalSP;

	[SerializeField]
	private UISprite clearSP;

	[SerializeField]
	private UISprite clearBack;

	[SerializeField]
	private UISprite clearFont;

	[SerializeField]
	private UILabel resultLB;

	public void OnGameClear(int type, float balance, float mental, int continuecount){
		this.gameObject.SetActive (true);

		// The type is appended to each sprite name, so type 2 gives "gameclear2", "gameclearBack2"
		// and "gameclearFont2".
		clearSP.spriteName = "gameclear" + type;
		clearBack.spriteName = "gameclearBack" + type;
		clearFont.spriteName = "gameclearFont" + type;
		balanceSP.fillAmount = balance;
		mentalSP.fillAmount = mental;

		clearFont.MakePixelPerfect ();

		// balance 0.3 shows 30 and 70 (its complement), mental 0.85 shows 85, and then the
		// continue count.
		resultLB.text = string.Format("最后的收信 : {0}% {1}% {2}% {3}            ", Mathf.RoundToInt(balance*100), Mathf.RoundToInt((1-balance)*100), Mathf.RoundToInt(mental*100), continuecount);
		
	}
}
