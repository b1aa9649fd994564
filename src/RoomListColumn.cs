/*
 * One row of the room list: enabling its button unlocks it, and setBadge shows the count sprite
 * only above zero, hiding it for zero or negative counts.
 */
using UnityEngine;

public class RoomListColumn : MonoBehaviour {
	[SerializeField]
	private UIButton roomButton = null;
	[SerializeField]
	private UISprite roomBadge = null;
	[SerializeField]
	private UILabel roomBadgeLB = null;
	[SerializeField]
	private UILabel roomTextLB = null;


	public void ShowColumn(){
		roomButton.isEnabled = true;
	}

	public void setText(string txt){
		roomTextLB.text = txt;
	}

	public void setBadge(int count){
		if (count > 0) {
			roomBadge.alpha = 1;
			roomBadgeLB.text = count.ToString ();
		} else {
			roomBadge.alpha = 0;
		}
	}
}
