/*
 * Runs an item that pushes one tapped rival cat along its own backward axis, as a per-frame state
 * machine. useItem waits 0.3 s, then waits in selectChar until a main-camera ray hits a collider
 * tagged Cat. On a hit it spawns an effect, zooms the camera onto the cat and moves the cat for 1
 * s. After 0.2 s more it restores the camera and the cat's rotation and returns true once.
 * Progress lives in the inherited item_state and item_timer, and the chosen cat in c_target.
 */
using UnityEngine;

/// <summary>
/// 神風アイテム
/// </summary>
public class KamikazeData : ItemData
{
	private Vector3				prev_camera_pos;			/// カメラアングル保存用
	private Quaternion			prev_camera_rot;
	/// <summary>
	/// Saved when the cat is chosen and written back in state 3; the cat's position is not
	/// restored, so the move made in state 2 stays.
	/// </summary>
	private Quaternion			prev_target_rot;

	public KamikazeData()
	{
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
			}
			break;
		case 1:
			// キャラクタータッチ待ち
			if (selectChar() == true) {
				item_state = 2;

				// エフェクト
				GameObject eff = GameObject.Instantiate(Resources.Load("Prefabs/power/Kaze") as GameObject) as GameObject;
				// The effect is shrunk to half size, placed at the cat and lowered half a unit in
				// its own local space.
				eff.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				eff.transform.position = c_target.gobj.transform.position;
				eff.transform.Translate(0, -0.5f, 0);

				// カメラアップにして引いた時に戻るように覚えている
				prev_camera_pos = Camera.main.transform.position;
				prev_camera_rot = Camera.main.transform.rotation;
				prev_target_rot = c_target.gobj.transform.rotation;

				// カメラアップ
				Vector3	camPos;
				camPos = new Vector3();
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
			// 前方移動
			item_timer += Time.deltaTime;

			// Translate works in the cat's local space by default, so at 2 units per second over
			// the 1 s window it travels about 2 units along its local minus z.
			c_target.gobj.transform.Translate(0f, 0f, -2.0f * Time.deltaTime);

			if (item_timer >= 1f) {
				item_timer = 0f;
				item_state = 3;
			}
			break;
		case 3:
			item_timer += Time.deltaTime;
			if (item_timer >= 0.2f) {
				complete = true;
				item_state = 0;
				item_timer = 0f;
				Camera.main.transform.position = prev_camera_pos;
				Camera.main.transform.rotation = prev_camera_rot;
				c_target.gobj.transform.rotation = prev_target_rot;
				RivalCtl.inst.updateHp();
				HeroCtl.inst.updateHP();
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
		// The ray reaches 100 units, and only a hit tagged Cat sets c_target.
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
