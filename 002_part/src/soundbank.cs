/*
 * Singleton that gathers its child AudioSources, sets their volume from the saved effect level,
 * and loads numbered effect clips from Resources before handing sources and clips to csound.
 */
using UnityEngine;

public class soundbank : MonoBehaviour {
	private static int _instanceNo = 0;

	private static soundbank instance = null;
	public static soundbank SharedInstance(){
		return instance;
	}

	public  bool 		loaded = false;		// preview if the audio has been loaded
	public int			nSrc = 0;
	public AudioClip[]	aclips;
	public AudioClip[]	bgm;
	public AudioSource[]	audiosrc;
	int SECOUNT = 94;

	public int nLoopSrc = 1;

	public soundbank(){
	}

	public void Awake() {
		if (instance) {
			// シーンまたぎのシングルトン保険
			Destroy(gameObject);
		} else {
			instance = this;
		}

		AudioSource[] asrc = gameObject.GetComponentsInChildren<AudioSource>();
		audiosrc = new AudioSource[asrc.Length];
		int cnt = 0;
		// All child sources become the effect pool, and loop is cleared so each starts as
		// one-shot.
		nSrc = asrc.Length;
		foreach(AudioSource a in asrc){
			audiosrc[cnt] = a;
			audiosrc[cnt].loop = false;

			cnt ++;
		}

		#region 起動時ボリュームLV調整
		if (!PlayerPrefs.HasKey("SOUND_SE_LEVEL")) {
			PlayerPrefs.SetInt ("SOUND_SE_LEVEL", 9);
		}
		SetLevel(PlayerPrefs.GetInt ("SOUND_SE_LEVEL", 9));
		#endregion
	}

	public void _SetLevel(int lvl){
		for(int i = 0; i < audiosrc.Length; i++){
			// Level 0 to 9 maps linearly to volume: 9 gives 1.0, 3 gives about 0.33.
			audiosrc[i].volume = (lvl/9.0f);
		}
	}

	public static void SetLevel(int lvl){
		if (instance) {
			instance._SetLevel(lvl);
		}
	}

	public void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}
	
	public void LoadClips(int secount, string pref)
	{
		SECOUNT = secount;
		aclips = new AudioClip[SECOUNT];
		for(int i = 0; i < SECOUNT; i++)
		{
			// Loads SE_0 to SE_(secount-1) from the pref subfolder; a missing file leaves a null
			// entry.
			aclips[i] = Resources.Load("sound/file/" + pref + "/SE_" + i) as AudioClip;
		}
		loaded = true;
		// Runs after the clips exist so csound receives the filled array; Awake must already have
		// built audiosrc.
		csound.Init(gameObject, SECOUNT);
	}

}
