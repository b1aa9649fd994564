using UnityEngine;
				//interval->間隔
public class LongTap : MonoBehaviour {
	
	[SerializeField] private float interval = 0.2f;
	
				// InvokeRepeating->繰り返し
    void OnPress(bool isDown)
    {
		// Fires OnAction at once and then every interval seconds while held. Release, dragging
		// out or the button being hidden (no release reaches it then) stops it.
		if (isDown) { InvokeRepeating("OnAction", 0, interval); }
		else        { CancelInvoke("OnAction"); }
    }
	
	void OnDragOver(GameObject draggedObject)
	{
		Debug.Log("DRAG OVER: " + draggedObject.name);
	}
	
	                       //ドラッグ範囲から出た時の操作
	void OnDragOut(GameObject draggedObject)
	{
		Debug.Log("DRAG OUT: " + draggedObject.name);
		CancelInvoke("OnAction");
	}
	
	void OnDisable()
	{
		CancelInvoke("OnAction");
	}
	
	void OnAction(){
        GameManager.Instance.messanger.OnShortTime();
	}
}
