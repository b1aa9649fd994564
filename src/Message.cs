/*
 * Fills one chat message row with text, an image sprite or an animated writing state, places it
 * under a given parent and shows it. A typing message runs in two steps: startWriting shows the
 * row with a cycling pencil, then EndWriting stops the animation, sets the final text and
 * refreshes the balloon layout. OnRead separately reveals the read marker.
 */
using UnityEngine;

using System.Collections;

public class Message : MonoBehaviour
{
  [SerializeField] private UISprite icon;
  [SerializeField] private UISprite balloon;
  [SerializeField] private UISprite sp;
  [SerializeField] private UISprite pencil;
  [SerializeField] private UILabel message;
  [SerializeField] private UILabel time;
  [SerializeField] private GameObject read;

  public void changeFriend(int id)
  {
    // The id is appended after "chara_icon_0", so id 3 gives "chara_icon_03" and id 12 gives
    // "chara_icon_012".
    icon.spriteName = "chara_icon_0" + id;
  }

  public void setContent(string m, string t, Transform parent)
  {
    message.text = m;
    time.text = t;

    this.transform.parent = parent;
    // Setting the parent keeps the world transform, so the local scale is reset after reparenting
    // rather than before.
    this.transform.setScaleXYZ(1f);
    this.gameObject.SetActive(true);
  }

  public void setImageContent(string m, string t, Transform parent)
  {
    sp.spriteName = m;
    time.text = t;

    this.transform.parent = parent;
    this.transform.setScaleXYZ(1f);
    this.gameObject.SetActive(true);
  }

  public void setImageContent(string m, int w, int h, string t, Transform parent)
  {
    sp.spriteName = m;
    sp.SetDimensions(w, h);
    time.text = t;

    this.transform.parent = parent;
    this.transform.setScaleXYZ(1f);
    this.gameObject.SetActive(true);
  }

  public void startWriting(Transform parent)
  {
    message.text = "        ";

    this.transform.parent = parent;
    this.transform.setScaleXYZ(1f);

    this.gameObject.SetActive(true);
    pencil.gameObject.SetActive(true);

    // Started by string name so that StopCoroutine("InWriting") in EndWriting can stop it; Unity
    // only stops string-started coroutines by that same name.
    StartCoroutine("InWriting");
  }

  IEnumerator InWriting()
  {
    // Loops until stopped, cycling three frames at 0.5 seconds each, a full cycle taking 1.5
    // seconds.
    while (true)
    {
      pencil.spriteName = "pencil1";
      yield return new WaitForSeconds(0.5f);
      pencil.spriteName = "pencil2";
      yield return new WaitForSeconds(0.5f);
      pencil.spriteName = "pencil3";
      yield return new WaitForSeconds(0.5f);
    }
  }

  public void EndWriting(string m)
  {
    StopCoroutine("InWriting");
    pencil.gameObject.SetActive(false);

    message.text = m;
    // Anchors are refreshed after the text changes, so the balloon follows the new label size.
    balloon.UpdateAnchors();
  }

  public void OnRead()
  {
    read.SetActive(true);
  }
}
