/*
 * Spawns one instance of each prefab in effects the first time LateUpdate finds the first child
 * renderer enabled, and keeps those instances in effectgos. The effectsOn flag stops repeat
 * spawns, and doDisable destroys the instances and clears the flag.
 */
using UnityEngine;

public class TurnOnEffect : MonoBehaviour {
	
	private GameObject[] effectgos;
	public GameObject[] effects;
	private bool effectsOn = false;
	private Renderer[] renders;

	void LateUpdate(){
		if(renders!=null && renders[0].enabled && !effectsOn){
			doEnable();		
		}	
	}
	
	void Awake(){
		renders = gameObject.GetComponentsInChildren<Renderer>();
	}
	
	private void doEnable(){
		if(!effectsOn){
			Debug.Log("OnEnable");
			effectsOn = true;
			if(effectgos!=null){
				foreach (var effect in effectgos) {
					Destroy(effect);
				}
				effectgos = null;
			}	
			int i = 0;
			effectgos = new GameObject[effects.Length];
			foreach (var effect in effects) {
				effectgos[i++] = Instantiate(effect) as GameObject;
			}	
		}
	}
	
	private void doDisable(){
		if(effectsOn){
			effectsOn=false;
			if(effectgos!=null){
				foreach (var effect in effectgos) {
					Destroy(effect);
				}
			}
		}
	}
}
