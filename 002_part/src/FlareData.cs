/*
 * Runs a ten-hit damage item against one rival cat that the player picks by tapping, as a
 * per-frame state machine. useItem is called every frame and first waits 0.3 s. It then waits in
 * selectChar and doTouchSelect until a ray from the main camera hits a collider tagged Cat, and
 * zooms the camera onto that cat. It deals ten hits 0.15 s apart, and after 1 s more restores the
 * saved camera and returns true once. The inherited item_state and item_timer carry progress
 * between calls, and the selection sets c_target.
 */
using System;

using UnityEngine;

/// <summary>
/// 照明弾アイテム
/// </summary>
public class FlareData : ItemData
{
	/// <summary>
	/// Damage bounds, set by initDamage; each hit draws between them inclusive and then scales by
	/// 0.1 in useItem.
	/// </summary>
	private int					min;
	private int					max;

	private int					hit_count;					/// 攻撃回数

	private Vector3				prev_camera_pos;			/// カメラアングル保存用
	private Quaternion			prev_camera_rot;

	public FlareData()
	{
	}

	private void reset()
	{
		hit_count = 0;
	}

	/// <summary>
	/// ダメージ設定
	/// </summary>
	/// <param name='_min'>
	/// _min.
	/// </param>
	/// <param name='_max'>
	/// _max.
	/// </param>
	public void initDamage(int _min, int _max)
	{
		min = _min;
		max = _max;
	}

	/// <summary>
	/// アイテム使用
	/// </summary>
	public override bool useItem()
	{
		bool complete = false;

		switch (item_state) {
		case 0:
			// カメラアップ待ち
			item_timer += Time.deltaTime;
			if (item_timer >= 0.3f) {
				item_state = 1;
				item_timer = 0;
				hit_count = 0;
			}
			break;
		case 1:
			// キャラクタータッチ待ち
			if (selectChar() == true) {
				item_state = 2;

				// エフェクト
				GameObject eff = GameObject.Instantiate(Resources.Load("Prefabs/power/Heal") as GameObject) as GameObject;
				eff.transform.position = c_target.gobj.transform.position;

				// カメラアップにして引いた時に戻るように覚えている
				prev_camera_pos = Camera.main.transform.position;
				prev_camera_rot = Camera.main.transform.rotation;

				// カメラアップ
				Vector3	camPos;
				camPos = new Vector3();
				// The camera sits 5 left, 5 up and 8 back from the cat and looks at a point 2
				// below it; the pose saved just above is written back in state 3.
				camPos.x = c_target.gobj.transform.position.x - 5.0f;
				camPos.y = c_target.gobj.transform.position.y + 5.0f;
				camPos.z = c_target.gobj.transform.position.z - 8f;
				Camera.main.transform.position = camPos;
				Camera.main.transform.LookAt(c_target.gobj.transform.position - new Vector3(0, 2.0f, 0));
				RivalCtl.inst.updateHp();
				HeroCtl.inst.updateHP();
			}
			break;
		case 2:
			// エフェクト
			item_timer += Time.deltaTime;
			if (item_timer >= 0.15f) {
				// The int form of Random.Range excludes its max, so this gives min..max inclusive.
				// With min 10 and max 20 each hit is 1.0 to 2.0 after scaling, and ten hits total
				// 10 to 20.
				float dam = UnityEngine.Random.Range(min-1, max) + 1;
				dam = dam*0.1f;
				c_target.AddDamage(dam, DAMAGE_TYPE.HIT_CAT);
				item_timer = 0f;
				hit_count ++;

				// The timer was zeroed above, so state 3 measures its full second from the last
				// hit.
				if (hit_count >= 10) {
					item_state = 3;
				}
			}
			break;
		case 3:
			// カメラを戻す
			item_timer += Time.deltaTime;
			if (item_timer >= 1f) {
				complete = true;
				item_state = 0;
				item_timer = 0f;
				Camera.main.transform.position = prev_camera_pos;
				Camera.main.transform.rotation = prev_camera_rot;
				RivalCtl.inst.updateHp();
				HeroCtl.inst.updateHP();

				reset();
			}
			break;
		}

		return complete;
	}

	/// <summary>
	/// キャラクタータッチ待ち
	/// </summary>
	/// <returns>
	/// The char.
	/// </returns>
	public bool selectChar()
	{
		bool complete = false;

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			int fingerCount = Input.touchCount;
			if (fingerCount > 0)
				foreach (Touch touch in Input.touches) {
					Vector2 recordPos = touch.position;
					complete = doTouchSelect(recordPos, touch.phase);
				}
		}
		else {
			bool down = Input.GetMouseButtonDown(0);
			if (Input.GetMouseButtonUp(0)) {
				Vector2 recordPos = Input.mousePosition;
				complete = doTouchSelect(recordPos, TouchPhase.Ended);
			}
			else if (Input.GetMouseButton(0)) {
				Vector2 recordPos = Input.mousePosition;
				// Press, hold and release of the mouse each try a selection, so a cat is chosen as
				// soon as the button goes down over it.
				complete = doTouchSelect(recordPos, (down == true) ? TouchPhase.Began : TouchPhase.Moved);
			}
		}

		return complete;
	}

	private bool doTouchSelect(Vector2 touch, TouchPhase phase)
	{
		Debug.Log("doTouchSelect");
		bool complete = false;

		RaycastHit hit;
		
		Ray ray = Camera.main.ScreenPointToRay(touch);
		// Only hits within 100 units count. c_target changes only for a collider tagged Cat, and
		// the cat is looked up by the collider's name.
		if(Physics.Raycast(ray, out hit, 100))
		{
			if(hit.collider.tag == "Cat") 
			{
				c_target = RivalCtl.inst.getCat(hit.collider.name);
				complete = true;
			}
			Debug.Log ("found = " + hit.collider.name);
		}

		return complete;
	}
}
