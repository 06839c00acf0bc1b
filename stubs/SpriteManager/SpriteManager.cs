// Stand-in for the outside SpriteManager package's SpriteManager component: keeps the sprites
// it is given (owner, size, UV rect, colour, offset, hidden) and the material; the mesh and its
// drawing, the renderer's part, are not rebuilt.
using UnityEngine;
using System.Collections.Generic;

public class SpriteManager : MonoBehaviour {
	// World units per screen pixel: sprites are sized at 32 pixels a unit.
	public float PXRATIO = 1f / 32f;
	public Material material;
	public List<Sprite> sprites = new List<Sprite>();

	// Half the screen in world units, so offsets measured from the top left centre on the owner.
	public float guiTOP { get { return Screen.height / 2f * PXRATIO; } }
	public float guiRIGHT { get { return Screen.width / 2f * PXRATIO; } }

	public void setMaterial(Material mat) {
		material = mat;
	}

	public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded) {
		Sprite s = new Sprite();
		s.client = client;
		s.SetSizeXY(width, height);
		s.RePositionUVs(PixelCoordToUVCoord(leftPixelX, bottomPixelY), PixelSpaceToUVSpace(pixelWidth, pixelHeight));
		sprites.Add(s);
		return s;
	}

	public void RemoveSprite(Sprite sprite) {
		sprites.Remove(sprite);
	}

	public void Kill() {
		sprites.Clear();
	}

	// Pixel coordinates from the texture's top left to UVs from its bottom left.
	public Vector2 PixelCoordToUVCoord(int x, int y) {
		return new Vector2((float)x / material.mainTexture.width, 1f - (float)y / material.mainTexture.height);
	}

	public Vector2 PixelSpaceToUVSpace(int w, int h) {
		return new Vector2((float)w / material.mainTexture.width, (float)h / material.mainTexture.height);
	}

	// The sprite already holds its UVs; only the mesh, which is not kept, would change.
	public void UpdateUV(Sprite sprite) {
	}

	// The offset lies in the owner's space: it moves, turns and scales with the owner.
	public Vector3 get3DPos(Sprite sprite) {
		return sprite.client.transform.TransformPoint(sprite.offset);
	}
}
