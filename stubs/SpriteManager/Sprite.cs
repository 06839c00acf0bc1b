// Stand-in for the Sprite class of the outside SpriteManager package (not UnityEngine.Sprite):
// one quad of a SpriteManager, holding what the game sets on it. Nothing is drawn.
using UnityEngine;

public class Sprite {
	public GameObject client;
	public float width;
	public float height;
	public Vector2 lowerLeftUV;
	public Vector2 uvDimensions;
	public Color color = Color.white;
	public Vector3 offset = Vector3.zero;
	public bool hidden;

	public void SetSizeXY(float w, float h) {
		width = w;
		height = h;
	}

	public void RePositionUVs(Vector2 lowerLeft, Vector2 dimensions) {
		lowerLeftUV = lowerLeft;
		uvDimensions = dimensions;
	}

	public void SetColor(Color c) {
		color = c;
	}
}
