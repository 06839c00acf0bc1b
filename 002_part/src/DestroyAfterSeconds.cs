/*
 * Counts liveTime down each frame and destroys its object once it drops below zero, which is after
 * 5 seconds by default.
 */
using UnityEngine;

public class DestroyAfterSeconds : MonoBehaviour {

    public float liveTime = 5.0f;

    void Start()
    {
    }

    void Update()
    {
        liveTime -= Time.deltaTime;
        if( liveTime < 0 ){
            Destroy(gameObject);
        }
    }
}
