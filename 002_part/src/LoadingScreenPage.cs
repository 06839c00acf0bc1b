/*
 * Page whose Update passes touch or mouse input to a handler that does nothing in any phase, then
 * calls TitleSceneCtrl.inst.goBattle() every frame. draw only sets the GUI colour alpha.
 */
using UnityEngine;

public class LoadingScreenPage : BodyPage
{
    public LoadingScreenPage()
    {

    }

    void Start()
    {
        init();
    }

    void Update()
    {
        if ((Application.platform == RuntimePlatform.Android)
       || (Application.platform == RuntimePlatform.IPhonePlayer))
        {
            int nTouch = Input.touchCount;
            if (nTouch > 0)
            {
                for (int n = 0; n < nTouch; n++)
                {
                    Touch t = Input.GetTouch(n);
                    Vector2 touch = t.position;
                    doTouchSelect(touch, t.phase);
                }
            }
        }
        else
        {
            // Mouse input is turned into Began, Moved or Ended in the same way as on the item shop
            // page.
            bool down = Input.GetMouseButtonDown(0);
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 touch = Input.mousePosition;
                doTouchSelect(touch, TouchPhase.Ended);
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 touch = Input.mousePosition;
                doTouchSelect(touch, down ? TouchPhase.Began : TouchPhase.Moved);
            }
        }

        // Runs every frame regardless of input.
        TitleSceneCtrl.inst.goBattle();
    }

    void doTouchSelect(Vector2 touch, TouchPhase phase)
    {
        switch (phase)
        {
            case TouchPhase.Began:
                break;

            case TouchPhase.Moved:
                break;

            case TouchPhase.Ended:
                break;
        }
    }

    void OnDestroy()
    {

    }

    public override void draw(float alpha)
    {
        GUI.color = new Color(1f, 1f, 1f, alpha);
    }
}
