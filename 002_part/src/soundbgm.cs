/*
 * Plays one background track on this object's AudioSource, kept in static fields so the static
 * SetEnabled, Pause and Resume calls reach the last initialised player.
 */
using UnityEngine;

public class soundbgm : MonoBehaviour {
		
	private static float slevel = 1f;
	private static AudioSource audiosrc;
	private static bool isPaused = false;

	public soundbgm()
	{
	}
	
	public void Init(string bgm, AudioClip ebgm = null)
	{
		audiosrc = GetComponent<AudioSource>();
		if (ebgm!=null) {
			audiosrc.clip = ebgm;
		} else {
			audiosrc.clip = Resources.Load("sound/file/bgm/" + bgm) as AudioClip;
		}
		#region 起動時ボリュームLV調整
		if (!PlayerPrefs.HasKey("SOUND_BGM_LEVEL")) {
			PlayerPrefs.SetInt ("SOUND_BGM_LEVEL", 9);
		}
		SetLevel(PlayerPrefs.GetInt ("SOUND_BGM_LEVEL", 9));

		// slevel ends up as an on/off flag from the saved preference, replacing the value SetLevel
		// just wrote.
		slevel = UserDataCtrl.bgm_on ? 1 : 0;
		if(slevel > 0f){
			audiosrc.Play();
		}

		isPaused = false;

		#endregion
	}

	public static void SetEnabled (bool en)
	{
		// Acts only on a change of state: plays when switching on from off, stops when switching
		// off from on.
		if (en && slevel == 0f && audiosrc) {
			audiosrc.Play();
		} else if (!en && slevel != 0f && audiosrc) {
			audiosrc.Stop();
		}
		slevel = (en)? 1 : 0;
	}

	public static void SetLevel(int lvl){
		slevel = (lvl/9.0f);
			
		if(audiosrc){
			// Volume does not depend on lvl; it is 0.8 while a game event is set, else 0.5.
			if (UserDataCtrl.game_event != null) {
				audiosrc.volume = 0.8f;
			} else {
				audiosrc.volume = 0.5f;
			}
		}			
	}
	
	public static void Pause(){
		isPaused = true;
		if(audiosrc){
			if(slevel > 0f){
				audiosrc.Pause();
			}else{
				audiosrc.Stop();
			}
		}
	}
	
	public static void Resume(){
		// Does nothing unless Pause ran first; a disabled track stays stopped.
		if(isPaused){
			isPaused = false;
			if(audiosrc){
				if(slevel > 0f){
					audiosrc.Play();
				}else{
					audiosrc.Stop();
				}
			}
		}
	}

	private void OnDestroy() {
		audiosrc = null;
	}
}
