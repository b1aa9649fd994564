/*
 * Plays sound effects through a single AudioSource, with every effect method going through
 * PlayOneShot, which checks seFlag. SeON and SeOFF change the flag, the source's mute and
 * NGUITools.soundVolume together, so game effects and UI sounds switch on and off as one.
 */
using UnityEngine;

public class SEManager : MonoBehaviour
{
  /// <summary>
  /// Serialized, so the value set in the inspector decides whether effects play until SeON or SeOFF
  /// is first called.
  /// </summary>
  [SerializeField] private bool seFlag;
  [SerializeField] private AudioSource audioSE;

  [SerializeField] private AudioClip gameStartSE;
  [SerializeField] private AudioClip attentionSE;
  [SerializeField] private AudioClip openWindowSE;
  [SerializeField] private AudioClip closeWindowSE;
  [SerializeField] private AudioClip talkBalloonSE;
  [SerializeField] private AudioClip badEndSE;
  [SerializeField] private AudioClip notificationSE;
  [SerializeField] private AudioClip numUPSE;
  [SerializeField] private AudioClip gaugeUPSE;
  [SerializeField] private AudioClip gaugeDownSE;
  [SerializeField] private AudioClip itemUseSE;
  [SerializeField] private AudioClip itemGetSE;
  [SerializeField] private AudioClip bonusDialogSE;
  [SerializeField] private AudioClip ngSE;
  [SerializeField] private AudioClip congratSE;

  public void SeON()
  {
    seFlag = true;
    audioSE.mute = false;
    // UI sounds are set to half volume when on and to 0 when off.
    NGUITools.soundVolume = 0.5f;
  }

  public void SeOFF()
  {
    seFlag = false;
    audioSE.mute = true;
    NGUITools.soundVolume = 0;
  }

  void PlayOneShot(AudioClip clip)
  {
    // While off, the clip is not started at all rather than played muted. A muted one-shot would
    // keep running and become audible if SeON were called mid-clip.
    if (seFlag)
    {
      audioSE.PlayOneShot(clip);
    }
  }

  public void GameStartSE()
  {
    // Each public method passes its own inspector-assigned clip, so callers never deal with
    // AudioClip references.
    PlayOneShot(gameStartSE);
  }

  public void AttentionSE()
  {
    PlayOneShot(attentionSE);
  }

  public void OpenWindowSE()
  {
    PlayOneShot(openWindowSE);
  }

  public void CloseWindowSE()
  {
    PlayOneShot(closeWindowSE);
  }

  public void TalkBalloonSE()
  {
    PlayOneShot(talkBalloonSE);
  }

  public void BadEndSE()
  {
    PlayOneShot(badEndSE);
  }

  public void NotificationSE()
  {
    PlayOneShot(notificationSE);
  }

  public void NumUPSE()
  {
    PlayOneShot(numUPSE);
  }

  public void GaugeUPSE()
  {
    PlayOneShot(gaugeUPSE);
  }

  public void GaugeDownSE()
  {
    PlayOneShot(gaugeDownSE);
  }

  public void ItemUseSE()
  {
    PlayOneShot(itemUseSE);
  }

  public void ItemGetSE()
  {
    PlayOneShot(itemGetSE);
  }

  public void BonusDialogSE()
  {
    PlayOneShot(bonusDialogSE);
  }

  public void NgSE()
  {
    PlayOneShot(ngSE);
  }

  public void CongratSE()
  {
    PlayOneShot(congratSE);
  }
}
