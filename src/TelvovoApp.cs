/*
 * Shows one of five apps at random in an icon, name and description panel, on Start and whenever
 * RandomAPP is called.
 */
using UnityEngine;

public class TelvovoApp : MonoBehaviour {
	public int appNum = 0;
	[SerializeField]
	private UISprite appIcon = null;
	[SerializeField]
	private UILabel appNameLB = null;
	[SerializeField]
	private UILabel appDiscriptLB = null;

	[SerializeField]
	private string[] appName = null;
	[SerializeField]
	[Multiline]
	private string[] appDiscript = null;

	void Start () {
		RandomAPP ();
	}

	public void RandomAPP(){
		// The int upper bound is exclusive, so this gives 0 to 4. appName and appDiscript need
		// five entries, and the icons are named "icon00" to "icon04".
		appNum = Random.Range (0, 5);
		appIcon.spriteName = "icon0" + appNum;
		appNameLB.text = appName [appNum];
		appDiscriptLB.text = appDiscript [appNum];
	}

}
