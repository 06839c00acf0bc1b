/*
 * Runs a healing potion as a per-frame state machine driven by useItem, which returns true only on
 * the frame the effect finishes. After a short delay it polls selectChar until a Hero collider is
 * picked. It then spawns the heal effect, swings the main camera to frame the target and heals it.
 * Finally it restores the saved camera pose and refreshes both HP displays.
 */
using UnityEngine;

public class PotionData : ItemData
{
	int increase_hp;

	public PotionData(){
	}

	public void initPotion(int _increase_hp){
		increase_hp = _increase_hp;
	}

	/// <summary>
	/// The camera pose saved in state 1 is put back in state 3.
	/// </summary>
	Vector3 prev_camera_pos = new Vector3();
	Quaternion prev_camera_rot = new Quaternion();
	public override bool useItem(){
		bool finish = false;
		// item_timer is not reset between states 2 and 3, so the times add up: the heal comes 0.4
		// s after selection and the finish at 2.0 s.
		switch(item_state){
		case 0:
			item_timer += Time.deltaTime;
			if(item_timer>=0.3f){
				item_state = 1;
				item_timer = 0;
			}
			break;
		case 1:
			if(selectChar()){
				item_state = 2;
				GameObject gobj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/power/Heal") as GameObject);
				gobj.transform.position = m_target.gobj.transform.position;

				prev_camera_pos = Camera.main.transform.position;
				prev_camera_rot = Camera.main.transform.rotation;
				Vector3 camera_pos = new Vector3();
				// The camera sits 5 to the left, 5 up and 8 along z from the target, and looks at
				// a point 2 below the target's position.
				camera_pos.x = m_target.gobj.transform.position.x-5;
				camera_pos.y = m_target.gobj.transform.position.y+5;
				camera_pos.z = m_target.gobj.transform.position.z+8;
				Camera.main.transform.position = camera_pos;
				Camera.main.transform.LookAt(m_target.gobj.transform.position - new Vector3(0,2,0));

				RivalCtl.inst.updateHp();
				HeroCtl.inst.updateHP();
			}
			break;
		case 2:
			item_timer += Time.deltaTime;
			if(item_timer>=0.4f){
				m_target.heal(increase_hp);
				item_state = 3;
			}
			break;
		case 3:
			item_timer += Time.deltaTime;
			if(item_timer>=2.0f){	
				finish = true;
				item_state = 0;
				item_timer = 0;

				Camera.main.transform.position = prev_camera_pos;
				Camera.main.transform.rotation = prev_camera_rot;

				RivalCtl.inst.updateHp();
				HeroCtl.inst.updateHP();
			}
			break;
		}
		return finish;
	}

	public bool selectChar(){
		bool isChar = false;
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
			int touch_count = Input.touchCount;
			if(touch_count>0){
				// Every touch is tested and isChar keeps only the last touch's result, though a
				// hit on an earlier touch has already set m_target.
				for(int i=0; i<touch_count; i++) {
					Touch t = Input.GetTouch(i);
					Vector2 touch = t.position;
					isChar = doTouchSelect(touch, t.phase);
				}
			}
		}
		else{
			bool touchDown = Input.GetMouseButtonDown(0);
			if(Input.GetMouseButtonUp(0)){
				Vector2 touch = Input.mousePosition;
				isChar = doTouchSelect(touch, TouchPhase.Ended);
			}
            else if(Input.GetMouseButton(0)){
				Vector2 touch = Input.mousePosition;				
				// A held button reports Began on its first frame and Moved afterwards.
				isChar = doTouchSelect(touch, (touchDown==true) ?TouchPhase.Began:TouchPhase.Moved);
			}
		}
		return isChar;
	}

	bool doTouchSelect(Vector2 touch, TouchPhase phase){
		Debug.Log("doTouchSelect");
		bool rtn = false;
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(touch);
		if(Physics.Raycast(ray, out hit, 100)){
			if(hit.collider.tag=="Hero"){
				m_target = HeroCtl.inst.getMouseByName(hit.collider.name);
				rtn = true;
			}
			Debug.Log("found = "+hit.collider.name);
		}
		return rtn;
	}
}
