/*
 * Base tab that shows or hides its own GameObject, which subclasses can override.
 */
using UnityEngine;

public class Tabs : MonoBehaviour {

	public virtual void showTab(){
		this.gameObject.SetActive (true);

	}

	public virtual void hideTab(){
		this.gameObject.SetActive (false);
	}

}
