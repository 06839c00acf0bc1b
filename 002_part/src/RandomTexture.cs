/*
 * On start, sets the material's main texture to a random entry of Textures.
 */
using UnityEngine;

public class RandomTexture : MonoBehaviour {
	public Texture2D[] Textures;
	
	void Start () {
		gameObject.renderer.material.mainTexture = Textures[Random.Range(0,Textures.Length)];
	}
}
