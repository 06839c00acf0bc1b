/*
 * Launches FlareCount flares from its position, one at a time at random intervals. Each flare
 * moves along a random upward direction bent by gravity, with a trail following it. After life
 * seconds the flare is replaced by one of three explosion prefabs and a sound, and the object
 * destroys itself once the last flare has burst.
 */
using UnityEngine;

public class FireWorks : MonoBehaviour {
    public int FlareCount;

    Vector3[] fireworks;
    Vector3[] dirs;
    bool[] alives;
    public float ShootSpeed;
    public float ShootIntervalMin = 0.1f;
    public float ShootIntervalMax = 0.5f;
    public double ShootInterval;
    double Timer;
    double[] Timers;

    public float life;
    public float Gravity;

	public Object trail;
	GameObject[] charge;
    GameObject[] trails;
    GameObject[] charges;
	
	public float spreading;
	
	int count;
	
	void Start(){
	    Debug.Log("Fireworks start");
		fireworks = new Vector3[FlareCount];
		dirs = new Vector3[FlareCount];
		alives = new bool[FlareCount];
		Timers = new double[FlareCount];
		trails = new GameObject[FlareCount];
		charges = new GameObject[FlareCount];
		
		for( int i = 0; i < FlareCount; i++){
			fireworks[i] = this.transform.position;
            // Builds an upward direction with random sideways spread and normalizes it. With
            // spreading 0.5, (0.5, 1, -0.5) becomes about (0.41, 0.82, -0.41).
            dirs[i] = new Vector3(Random.Range(-spreading, spreading), 1, Random.Range(-spreading, spreading));	
			dirs[i] = Vector3.Normalize(dirs[i]);
            Timers[i] = 0;
		}
		charge = new GameObject[3];
		for( int i = 1; i <= 3; i++ ){
			charge[i-1] = Resources.Load("Prefabs/special/explode/fwork" + i) as GameObject;
		}
        ShootInterval = Random.Range(ShootIntervalMin, ShootIntervalMax);
	}
    
	void Update(){
        Timer += Time.deltaTime;
        // Flares launch in index order and share one life, so the highest index bursts last.
        if( Timer > ShootInterval && count < FlareCount )
        {
            alives[count] = true;
            trails[count] = Instantiate(trail, this.transform.position, this.transform.rotation) as GameObject;
            count++;
            Timer = 0;
            ShootInterval = Random.Range(ShootIntervalMin, ShootIntervalMax);
        }
		for( int i = 0; i < FlareCount; i++){
			if( alives[i] ){
				Timers[i]+= Time.deltaTime;
				fireworks[i] += dirs[i] * ShootSpeed * Time.deltaTime;
				// Gravity lowers the direction's y, and the direction is then scaled by
				// ShootSpeed, so the downward pull also grows with ShootSpeed.
				dirs[i].y -= Gravity * Time.deltaTime;
                if (trails[i] != null)
                {
                    trails[i].transform.position = fireworks[i];
                }
				
				if( Timers[i] > life ){
					// Random.Range with ints excludes the upper bound, so this picks one of the
					// three prefabs.
					charges[i] = Instantiate(charge[Random.Range(0,charge.Length)], fireworks[i], Quaternion.identity) as GameObject;
					csound.SeReq(35);
					alives[i] = false;
				}
			}
		}
		// Waiting on the last index ends the effect only after every flare has burst.
		if (Timers[FlareCount - 1] > life)
		{
			Destroy(gameObject);
		}
	}
}
