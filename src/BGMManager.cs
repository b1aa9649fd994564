/*
 * Plays background music through one AudioSource: ChangeBGM sets and remembers the track, PlayBGM
 * resumes from that memory, PlayEndingBGM picks an ending clip by number, and BgmON/BgmOFF only
 * toggle mute, so playback keeps running silently.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour {
	
	[SerializeField] private AudioSource audioBGM;
	[SerializeField] private AudioClip commonBGM;
	[SerializeField] private AudioClip endNormalBGM;
	[SerializeField] private AudioClip endNyuusinBGM;
	[SerializeField] private AudioClip endKaisinBGM;
	[SerializeField] private AudioClip endBadBGM;
	
	public enum PlayAudio {
		common,normal,nyuusin,kaisin,bad,stop
	};
	
	[SerializeField] private PlayAudio playAudio = PlayAudio.stop;
	
	
	public void BgmON(){
		audioBGM.mute = false;
	}
	
	public void BgmOFF(){
		audioBGM.mute = true;
	}
	
	public void ChangeBGM(PlayAudio audio){
		
		// Stop pauses and returns before playAudio is updated, so the earlier track stays
		// remembered for PlayBGM.
		if(audio==PlayAudio.stop){
			audioBGM.Pause();
			return;
		}
		// Only common assigns a clip; the other values replay whatever clip is already set.
		switch(audio){
			case PlayAudio.common:
				audioBGM.clip = commonBGM;
			break;
		}
		playAudio = audio;
		audioBGM.Play ();

	}
	//状態を戻すためのメソッド
	public void PlayBGM(){
		
		if(playAudio==PlayAudio.stop){
			return;
		}
		audioBGM.Play();
	}
	
	//エンディングの判定
	public void PlayEndingBGM(int num){
		switch(num){
			case 1 : audioBGM.clip = endBadBGM; break;
            case 2: audioBGM.clip = endNormalBGM; break;
			case 3 : audioBGM.clip = endNyuusinBGM; break;
            case 4: audioBGM.clip = endKaisinBGM; break;
		}
		audioBGM.Play();
	}
}
