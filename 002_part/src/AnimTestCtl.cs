/*
 * Drives one animated sprite from the arrow keys: Start sets up the SpriteAnimate and fills its
 * slot 0, and each frame an arrow key starts a 20-unit move only while the sprite is at rest; Step
 * then advances the animation and movement.
 */
using UnityEngine;

public class AnimTestCtl : MonoBehaviour {
    public SpriteAnimate cat00;

    // Use this for initialization
    void Start()
    {
        // Init must come before InitSprite, because it creates the slot array and the sheet grid
        // that InitSprite uses.
        cat00.Init();
        cat00.InitSprite(0, new Vector2(50, 500), 0, 0.2f, 70, 70);
    }
	
	// Update is called once per frame
	void Update () {
        SpriteDesciptor s = cat00.GetSprite(0);
        // Step sets speed back to 0 on arrival, so a new key is taken only after the last move
        // ends; at 50 units per second a 20-unit move takes 0.4 s.
        if (s.speed == 0)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                cat00.MoveSprite(0, s.position + Vector2.up * 20, 50);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                cat00.MoveSprite(0, s.position - Vector2.up * 20, 50);
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                cat00.MoveSprite(0, s.position - Vector2.right * 20, 50);
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                cat00.MoveSprite(0, s.position + Vector2.right * 20, 50);
            }

        }
        cat00.Step();

    }
}
