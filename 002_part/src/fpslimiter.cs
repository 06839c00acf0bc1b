/*
 * Holds the frame rate near 30 per second by sleeping the main thread in LateUpdate until about
 * 1/30 s has passed since the previous frame ended.
 */
using UnityEngine;
using System.Threading;

public class fpslimiter : MonoBehaviour {
	private const float theDeltaTime = 0.033333333f;
	private float oldTime;
	private float curTime;

	// Use this for initialization
	void Start () {
		oldTime = Time.realtimeSinceStartup;
	}
	
	void LateUpdate(){	//bug fix 必ずＵｐｄａｔｅ＋１　なるので、LateUpdateで制御する
		Thread.Sleep(1);
		curTime = Time.realtimeSinceStartup;
		if((curTime - oldTime) < theDeltaTime){
			Thread.Sleep((int)((theDeltaTime - (curTime - oldTime))*1000.0f));
		}
		oldTime = Time.realtimeSinceStartup;
	}
}
