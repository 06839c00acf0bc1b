/*
 * Runs the intro handoff. Start zeroes the main camera's rotation. The first Update moves the
 * camera to the fixed LastCamPos and LastCamRot, starts GameCtrl's AnimToStartGame coroutine, and
 * sets isDestroy. Every later Update returns immediately, so the camera is placed only once and
 * the coroutine is free to move it.
 */
using UnityEngine;

public class IntroCTRL : MonoBehaviour {

	const float LeftX=-4.234422f;
	const float StartZ=-10f;
	const float FrontZ=-0.1f;
	const float laneWidth=1.8f;
	
	Vector3[] startPos=new Vector3[6];
	Vector3[] endPos=new Vector3[6];
	string[] hero_test_def=new string[] {"mick","elf","gray","honey","knight","elf"};
	
	GameObject cat; 
	GameObject[] mice=new GameObject[6];
	GameObject[] cats;
	private GameObject scene;
	private float Timer;
	
	public float walkTime;
	public float pause1;
	public float pause2;
	public float LastPanTime;
	public float cWalkTime;
	
	Vector3 catEnd;
	Vector3 catStart;
	
	Vector3 LastCamPos=new Vector3(0.2065992f,6.5f,-21.58494f);
	Quaternion LastCamRot=Quaternion.Euler(new Vector3(19f,0f,0f));
	
	public Vector3 camP1;
	public Vector3 camP2;
	public Vector3 camP3;

	private Vector3 FCamPos;
	private Vector3 FCamPos1;
	private Vector3 FCamLA1;
	private Quaternion FCamRot;
	
	private float endTime=3f;
	private bool gameStarted;
	private bool isDestroy;
	// Use this for initialization
	void Start () {

		gameStarted=false;
		
		float toa=(float) Screen.width/Screen.height;
		float scW=5.5f;

        Camera.main.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

		float tearDown=-3.934422f;
        float tFrontZ = FrontZ;
		
		float tW_S=(float)Screen.width * 0.8333333f;
		float gap=(tW_S-120)/(400f/Screen.width);
		
		float fov=Camera.main.fov;
		float NearZ=	Camera.main.nearClipPlane;
		Vector3 camFront=Camera.main.transform.forward;
		Vector3 point=new Vector3(Camera.main.transform.position.x,0f,tFrontZ);
		Vector3 camToPoint=point-Camera.main.transform.position;
		
		float h=Mathf.Tan(fov/2)*NearZ;
		
		float ratio=gap/Screen.height;
		
		gap=h*ratio;
		
		float theta=Vector3.Angle(camFront,camToPoint);
		
		float angle=57.29578f*Mathf.Atan((h/2-gap)/NearZ);
		
		float heightAdd=( (float)Screen.height/ (float)Screen.width);
    }
	
	// Update is called once per frame
	void Update () {
		if(isDestroy)
		{
			return;
		}
		
		Camera.main.transform.position=LastCamPos;
		Camera.main.transform.rotation=LastCamRot;
		if(!gameStarted)
		{
			gameStarted=true;
			// GameCtrl.inst must exist by the first frame. gameStarted ensures the coroutine is
			// started only once.
			StartCoroutine(GameCtrl.inst.AnimToStartGame());
		}
		// Set in the same frame as the camera placement, so the fixed position is applied on
		// exactly one frame.
		isDestroy=true;
	}
}
