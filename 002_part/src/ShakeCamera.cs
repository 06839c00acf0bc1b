/*
 * Jitters the main camera each frame around the position it had when this component started, by up
 * to 0.2 on each axis. It puts the camera back at that position on destroy.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour {
	private Vector3 prev_camera_pos = new Vector3();
	private Quaternion prev_camera_rot = new Quaternion();
	// Use this for initialization
	void Start () {
		prev_camera_pos = Camera.main.transform.position;
		prev_camera_rot = Camera.main.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 add = new Vector3();
		add.x = prev_camera_pos.x + Random.Range(-1.0f,1.0f)*0.2f;
		add.y = prev_camera_pos.y + Random.Range(-1.0f,1.0f)*0.2f;
		add.z = prev_camera_pos.z + Random.Range(-1.0f,1.0f)*0.2f;
		Camera.main.transform.position = add;
	}
	
	void OnDestroy(){
		// Camera.main is null when no main camera remains.
		if(Camera.main != null){
			Camera.main.transform.position = prev_camera_pos;
		}
	}
}
