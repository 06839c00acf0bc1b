/*
 * Plays a tornado item as a per-frame state machine that lifts, spins, drops and then damages each
 * RivalCat registered with AddTarget. useItem is called every frame and returns true once, 1.5 s
 * after the damage lands. AddTarget records each target's starting rotation, which the landing
 * restores. tpos must be set before the first call, because the tornado is spawned there.
 */
using UnityEngine;
using System.Collections.Generic;

public class TornadoData : ItemData
{
	int min;
	int max;
	bool isGround;
    GameObject tornadogob;
    public Vector3 tpos = Vector3.zero;

	List<RivalCat> targets = new List<RivalCat>();
	List<Vector3> targpos = new List<Vector3>();
	List<Quaternion> targrot = new List<Quaternion>();
	List<Quaternion> targrot2 = new List<Quaternion>();

	public TornadoData(){
	}

	public void initDamage(int _min, int _max){
		min = _min;
		max = _max;
		item_timer = 0;
		isGround= false;
	}

	public void AddTarget(RivalCat go){
		targets.Add(go);
		targpos.Add(go.gobj.transform.position);
		targrot.Add(go.gobj.transform.rotation);
	}

	
	public override bool useItem(){
		bool finish = false;
		switch(item_state){
		case 0:

			// item_timer is 0 only on the first frame of state 0, so the prefab and the sound
			// start once.
			if(item_timer==0){
                tornadogob = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/special/item/tornado"));
				tornadogob.transform.position = tpos;

				csound.SeReq(24);
			}
			item_timer += Time.deltaTime;
			if(item_timer>=1.0f){
				item_state = 1;
				item_timer = 0;	
				for(int i=0; i<targets.Count;i++){
					RivalCat rc = targets[i];
					if(rc!=null){
						for(int j=0; j<rc.gobj.transform.childCount; j++){
							Transform t = rc.gobj.transform.GetChild(j);
							// Any child whose name contains "shadow", in any letter case, is
							// hidden during the flight and shown again on landing.
							if(t.gameObject.name.ToLower().IndexOf("shadow")>=0){
								
								t.gameObject.SetActiveRecursively(false);
							}
						}
					}
				}
			}
			break;
		case 1:
			item_timer += Time.deltaTime;
			if(item_timer<5.0f){
				for(int i=0; i<targets.Count;i++){
					RivalCat rc = targets[i];
					if(rc!=null){
						rc.gobj.transform.position += new Vector3(0,Random.Range(Time.deltaTime*1,Time.deltaTime*2),0);
						// The spin about the up axis speeds up over time: at item_timer 3 the
						// angle per frame is deltaTime*8.
						rc.gobj.transform.RotateAround(Vector3.up, Time.deltaTime*(item_timer/3)*8 );
						rc.gobj.transform.RotateAround(Vector3.right, Time.deltaTime*Random.Range(0.5f,2f) );
					}

				}
			}
			else{
				// tornadogob becomes null here, so the airborne rotations are captured only once,
				// on the first frame after 5 s.
				if(tornadogob!=null){
					GameObject.Destroy(tornadogob);
					tornadogob = null;
					for(int i=0; i<targets.Count;i++){
						RivalCat rc = targets[i];
						if(rc!=null){
							targrot2.Add(rc.gobj.transform.rotation);
						}
					}
				}
				isGround = true;
				for(int i=0; i<targets.Count;i++){
					RivalCat rc = targets[i];
					if(rc!=null){
						float ypos = rc.gobj.transform.position.y;
						if(ypos>0.5f){
							rc.gobj.transform.position += new Vector3(0,-Time.deltaTime*20,0);

							// item_timer is at least 5 here, so the blend factor is at least 2;
							// Quaternion.Lerp clamps it to 1, which gives targrot[i].
							rc.gobj.transform.rotation = Quaternion.Lerp(targrot2[i],targrot[i],item_timer-3);
							isGround = false;
						}
						else{
							rc.gobj.transform.position = new Vector3(rc.gobj.transform.position.x, 0, rc.gobj.transform.position.z);
							rc.gobj.transform.rotation = targrot[i];
						}
					}
	
				}
			}
			// isGround stays true only once every non-null target has reached y 0.5 or below and
			// been snapped to y 0.
			if(isGround){
				for(int i=0; i<targets.Count;i++){
					RivalCat rc = targets[i];
					if(rc!=null && rc.hp>0){
						// Damage is drawn from [min, max] for each target that is still alive;
						// targets already at 0 hp are skipped.
						float damage = Random.Range((float)min,(float)max);
						rc.AddDamage(damage, DAMAGE_TYPE.HIT_CAT);
						csound.SeReq(43);

						for(int j=0; j<rc.gobj.transform.childCount; j++){
							Transform t = rc.gobj.transform.GetChild(j);
							if(t.gameObject.name.ToLower().IndexOf("shadow")>=0){
								
								t.gameObject.SetActiveRecursively(true);
							}
						}
					}
				}
				item_state = 2;
				item_timer = 0;
			}
			break;
		case 2:
			item_timer += Time.deltaTime;
			if(item_timer>=1.5f){
				finish = true;
				item_state = 0;
				item_timer = 0;
			}
			break;
		}
		return finish;
	}

	public override void Clean(){
	}
}
