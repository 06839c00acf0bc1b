/*
 * Shows every owned mouse model on a ring around the origin and orbits the main camera around it
 * in response to horizontal drags. touchBase turns raw touches into a per-frame drag delta and, on
 * release, a flick speed. processFlick is polled to rotate the camera, let the flick slow down,
 * and then snap to the nearest ring slot, which selects that unit through setUnit and the
 * overridable updateData. initBase must run before loadMouseModel, because makeMouse places models
 * using drag_tick_deg and MOUSE_RANGE, and the show/hide methods toggle the circle it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseFlickPage : BodyPage
{
	/// <summary>
	/// Lowest flick speed in degrees per frame; once the decaying speed reaches it, snapping to a
	/// slot begins.
	/// </summary>
	private const float DRAG_CORRECT_MIN = 1.5f;
	protected GameObject parent_gobj;
	protected GameObject circle;
	private float circle_size = 1f;
	protected List<MousePowerUpData> mouse_list;
	protected Shader shader;

	protected int current_unit, last_unit;
	/// <summary>
	/// drag_cur is the camera's ring angle, kept in [0, 360]; drag_tick_deg is the angle between
	/// neighbouring models.
	/// </summary>
	protected float drag_x, drag_from_x, drag_cur, drag_tick_deg = 1f;
	protected bool drag_correct;
	/// <summary>
	/// Target angle of the current snap.
	/// </summary>
	protected float drag_goto;
	protected int drag_ticks = 1;
	/// <summary>
	/// When set, the next snap goes to force_goto instead of the nearest slot, and it starts
	/// without waiting for the speed to decay.
	/// </summary>
	protected bool forceNextDrag;
	protected float force_goto;
	/// <summary>
	/// Screen-y band, measured from the bottom, inside which a drag may start.
	/// </summary>
	protected float y_drag_min = 0, y_drag_max = 0;
	private float drag_change_time, last_change;
	private float gesture_speed;
	/// <summary>
	/// gesture_time and gesture_x measure the last one-direction stretch of a drag; gesture_spd is
	/// the flick speed derived from them.
	/// </summary>
	private float gesture_time, gesture_x, gesture_spd;
	private float last_touch_x;
	public float CAMERA_HEIGHT = 4.5f;
	public float CAMERA_RANGE = 20;
	public float CAMERA_FOCUS = -4;
	public float MOUSE_RANGE = 6;
	public float FOCUS_MOUSE_SCALE = 3;
	private bool drag_started;

	protected void initBase()
	{
		// With 12 units each model is 30 degrees apart; the layout below uses at least 10 units
		// but the tick spacing uses the real count.
		drag_ticks = MouseInventory.inst.totalUnit();
		drag_tick_deg = 360f / drag_ticks;
		drag_cur = 0;
		drag_correct = false;
		y_drag_min = Screen.height * 0.55f;
		y_drag_max = Screen.height * 0.85f;


		int unit = MouseInventory.inst.totalUnit();
		if (unit < 10)
		{
			unit = 10;
		}
		// For 12 units: ring radius 7.2, camera distance 21, height 3.2, look-at y -2.6, circle
		// scale about 3.2.
		MOUSE_RANGE = unit * 0.6f;
		CAMERA_RANGE = 15f + (unit * 0.5f);
		CAMERA_HEIGHT = 0.2f + (unit * 0.25f);
		CAMERA_FOCUS = -0.2f + (unit * (-0.2f));
		circle = Instantiate(Resources.Load("Prefabs/obj/SelectMouseCircle/circle")) as GameObject;
		circle_size = 1 + (unit - 3) * 1.71f / 7f;
		circle.transform.localScale *= circle_size;
		circle.transform.position = new Vector3(0, -0.7f, 0);
	}

	protected void processFlick()
	{
		if (drag_x != 0)
		{
			// Each pixel of horizontal drag turns the camera 0.1 degree, so a 50 px move turns it
			// 5 degrees.
			float cc = drag_x * 0.1f;
			drag_cur += cc;

			while (drag_cur > 360)
			{
				drag_cur -= 360;
			}
			while (drag_cur < 0)
			{
				drag_cur += 360;
			}

			Camera.main.transform.RotateAround(Vector3.zero, Vector3.up, cc);
			Camera.main.transform.LookAt(new Vector3(0, CAMERA_FOCUS, 0));
			MouseScaleLook();

			drag_x = 0;
		}
		else
		{
			if (drag_correct)
			{
				// After release the flick speed shrinks by 8% per frame and is then clamped to
				// ±1.5, which makes the equality test below reliable.
				if (Mathf.Abs(gesture_spd) > DRAG_CORRECT_MIN)
				{
					gesture_spd *= 0.92f;
				}
				if (Mathf.Abs(gesture_spd) < DRAG_CORRECT_MIN)
				{
					gesture_spd = gesture_spd > 0 ? DRAG_CORRECT_MIN : -DRAG_CORRECT_MIN;
				}

				if (gesture_spd == DRAG_CORRECT_MIN || gesture_spd == -DRAG_CORRECT_MIN || forceNextDrag)
				{
					float mm = 0;
					// Finds the first slot angle at or above drag_cur; with a 30 degree tick and
					// drag_cur 47, mm becomes 60, d1 is 17 and d2 is 13, so the snap goes to 60.
					while (mm < drag_cur)
					{
						mm += drag_tick_deg;
					}

					float d1 = drag_cur - (mm - drag_tick_deg);
					float d2 = mm - drag_cur;

					if (forceNextDrag)
					{
						drag_goto = force_goto;
					}
					else
					{
						drag_goto = d1 < d2 ? mm - drag_tick_deg : mm;
					}

					// Flips the speed so that the camera always moves toward the target.
					if (drag_goto < drag_cur && gesture_spd > 0 ||
					    drag_goto > drag_cur && gesture_spd < 0)
					{
						gesture_spd = -gesture_spd;
					}

					float dg = Mathf.Abs(drag_goto - drag_cur);
					// When less than one step remains, the camera jumps exactly onto the target,
					// ends the snap and selects the slot; for example, 360 / 30 rounds to 12, and
					// 12 % 12 gives unit 0.
					if (dg < Mathf.Abs(gesture_spd))
					{
						Camera.main.transform.RotateAround(Vector3.zero, Vector3.up, drag_goto - drag_cur);
						drag_cur = drag_goto;
						drag_correct = false;

						while (drag_cur > 360)
						{
							drag_cur -= 360;
						}
						while (drag_cur < 0)
						{
							drag_cur += 360;
						}

						int sel = Mathf.RoundToInt(drag_cur / drag_tick_deg) % MouseInventory.inst.totalUnit();
						setUnit(sel);
						forceNextDrag = false;
					}
					else
					{
						Camera.main.transform.RotateAround(Vector3.zero, Vector3.up, gesture_spd);
						drag_cur += gesture_spd;
					}
					MouseScaleLook();
				}
				else
				{
					Camera.main.transform.RotateAround(Vector3.zero, Vector3.up, gesture_spd);
					drag_cur += gesture_spd;

					while (drag_cur > 360)
					{
						drag_cur -= 360;
					}
					while (drag_cur < 0)
					{
						drag_cur += 360;
					}
					MouseScaleLook();
				}
			}
		}
	}

	public override void draw(float alpha)
	{
	}

	/// <summary>
	/// Turns each model to face away from the origin and scales it by the square of the angle
	/// between its direction and the camera's view. The model nearest the camera is at about 180
	/// degrees, giving 32400 × 3 × 0.00001 ≈ 0.97; a model at 90 degrees gives 0.24, which is
	/// raised to the floor of 0.4.
	/// </summary>
	protected void MouseScaleLook()
	{
		foreach (MousePowerUpData mp in mouse_list)
		{
			Vector3 v = mp.gobj.transform.position - new Vector3(0, 0, 0);
			mp.gobj.transform.LookAt(mp.gobj.transform.position + v);
			float ang = Vector3.Angle(v.normalized, Camera.main.transform.forward);
			ang = Mathf.Abs(ang);
			ang *= ang;
			float s = (ang * FOCUS_MOUSE_SCALE * 0.00001f);
			if (s < 0.4f)
			{
				s = 0.4f;
			}
			mp.gobj.transform.localScale = new Vector3(s, s, s);
		}
	}

	protected void loadMouseModel()
	{
		parent_gobj = new GameObject();
		parent_gobj.name = "unit_obj";

		shader = Resources.Load("shaders/UnlitAlphaCulloffOv") as Shader;
		mouse_list = new List<MousePowerUpData>();

		for (int i = 0; i < MouseInventory.inst.totalUnit(); i++)
		{
			mouse_list.Add(makeMouse(i));
		}
		current_unit = 0;
		last_unit = mouse_list.Count - 1;

		updateData();

		// Puts the camera at (0, CAMERA_HEIGHT, -CAMERA_RANGE), on the same side as unit 0, which
		// matches the starting drag_cur of 0.
		Camera.main.transform.position = Vector3.zero - new Vector3(0, -CAMERA_HEIGHT, CAMERA_RANGE);
		Camera.main.transform.RotateAround(Vector3.zero, Vector3.up, 0);
		Camera.main.transform.LookAt(new Vector3(0, CAMERA_FOCUS, 0));

		parent_gobj.transform.position = Vector3.zero;
	}

	/// <summary>
	/// Greys the previous unit and then runs the updateData hook; enableNewUnit is not called here.
	/// </summary>
	protected void setUnit(int i)
	{
		disableOldUnit();
		current_unit = i;
		updateData();
	}

	protected void disableOldUnit()
	{
		last_unit = current_unit;
		foreach (Renderer r in mouse_list[current_unit].rdr)
		{
			r.material.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}
	}

	protected void enableNewUnit()
	{
		foreach (Renderer r in mouse_list[current_unit].rdr)
		{
			r.material.color = Color.white;
		}
	}

	protected void hideAllExceptCurrentUnit()
	{
		for (int i = 0; i < mouse_list.Count; i++)
		{
			if (i != current_unit)
			{
				mouse_list[i].gobj.SetActiveRecursively(false);
			}
		}
		circle.SetActiveRecursively(false);
	}

	protected void showAllUnit()
	{
		for (int i = 0; i < mouse_list.Count; i++)
		{
			if (i != current_unit)
			{
				mouse_list[i].gobj.SetActiveRecursively(true);
				mouse_list[i].gobj.animation.Play();
			}
		}
		circle.SetActiveRecursively(true);
	}

	protected MousePowerUpData makeMouse(int uidx)
	{
		MousePowerUpData mp = new MousePowerUpData();

		mp.mu = MouseInventory.inst.getMouseUnit(uidx);
		mp.mdata = MouseInventory.inst.getMouseData(uidx);

		mp.gobj = Instantiate(Resources.Load("mouse/" + mp.mdata.cname)) as GameObject;
		mp.gobj.name = "unit" + uidx;

		mp.gobj.transform.position = Vector3.zero - new Vector3(0, 0, MOUSE_RANGE);
		// Model i sits at radius MOUSE_RANGE, turned drag_tick_deg × i around the vertical axis,
		// so slot angle and unit index line up.
		mp.gobj.transform.RotateAround(Vector3.zero, Vector3.up, drag_tick_deg * uidx);
		mp.gobj.transform.parent = parent_gobj.transform;


		foreach (AnimationState s in mp.gobj.animation)
		{
			s.wrapMode = WrapMode.Loop;
		}
		mp.gobj.animation.Play();
		mp.rdr = mp.gobj.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in mp.rdr)
		{
			// The renderer named char_shadow01 keeps its own material; all others get the loaded
			// shader and start greyed out.
			if (r.name != "char_shadow01")
			{
				r.material.shader = shader;
				r.material.color = new Color(0.5f, 0.5f, 0.5f, 1);
			}
		}

		return mp;
	}

	public void touchBase(Vector2 touch, TouchPhase phase)
	{
		// A drag can only begin inside the vertical band; once it has begun, touches outside the
		// band are still followed until release.
		if (!drag_started)
		{
			if (touch.y < y_drag_min || touch.y > y_drag_max)
			{
				return;
			}
		}

		switch (phase)
		{
		case TouchPhase.Began:
			drag_from_x = touch.x;
			drag_change_time = Time.realtimeSinceStartup;
			gesture_time = drag_change_time;
			gesture_x = 0;
			drag_started = true;
			break;
		case TouchPhase.Moved:
			// Moves that report the same x as before are ignored.
			if (last_touch_x != touch.x)
			{
				drag_x = touch.x - drag_from_x;
				drag_from_x = touch.x;

				float d = Time.realtimeSinceStartup - drag_change_time;
				// The gesture window restarts after a pause longer than FADE_IN_TIME or when the
				// drag reverses, so the flick reflects only the last steady stroke.
				if (d > FADE_IN_TIME || (drag_x > 0 && last_change < 0) || (drag_x < 0 && last_change > 0))
				{
					gesture_time = Time.realtimeSinceStartup;
					gesture_x = 0;
				}
				gesture_x += drag_x;
				last_change = drag_x;

				drag_change_time = Time.realtimeSinceStartup;
				last_touch_x = touch.x;
			}
			break;
		case TouchPhase.Ended:
			drag_correct = true;
			drag_started = false;
			// Speed is pixels per second × 0.005; for example, 300 px in 0.2 s gives 7.5 degrees
			// per frame. Release always starts the settling phase, even without movement.
			gesture_spd = gesture_x / (Time.realtimeSinceStartup - gesture_time) * 0.005f;
			csound.SeReq(csound.SE_TAP_MICE);
			break;
		}
	}

	public virtual void updateData()
	{
	}
}
