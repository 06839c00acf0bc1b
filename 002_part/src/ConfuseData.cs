/*
 * Runs a timed tornado attack spread over many useItem calls, which return false until the
 * sequence ends. Callers set damage with initDamage, register victims with AddTarget and set tpos,
 * then keep calling useItem; each call advances the inherited item_timer by Time.deltaTime. State
 * 0 spawns the tornado and hides shadows, state 1 lifts, spins and drops the cats, and state 2
 * waits before reporting completion.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfuseData : ItemData
{
	private List<RivalCat> targets = new List<RivalCat>();
	private List<Vector3> targpos = new List<Vector3>();
	private List<Quaternion> targrot = new List<Quaternion> ();
	
	/// <summary>
	/// Rotations taken when the tornado is removed, used as the starting point of each cat's fall
	/// rotation.
	/// </summary>
	private List<Quaternion> targrot2 = new List<Quaternion> ();
	
	public Vector3 tpos = Vector3.zero;

	private int min = 0;
	private int max = 0;
	
	private bool isGround = false;

	private GameObject tornadogob = null;

	public ConfuseData()
	{
	}

	public void initDamage(int _min, int _max)
	{
		min = _min;
		max = _max;
		
		item_timer = 0.0f;
		
		isGround = false;
	}
	

	public void AddTarget(RivalCat go)
	{
		targets.Add(go);
		
		targpos.Add(go.gobj.transform.position);
		targrot.Add(go.gobj.transform.rotation);
	}


	public override bool useItem ()
	{
		bool isEnd = false;
		switch(item_state)
		{
			case 0:
				// item_timer is zero only on the first call in state 0, so the tornado and its
				// sound are created once.
				if(item_timer == 0.0f)
				{
					tornadogob = GameObject.Instantiate( GamePrefabController.Load("Prefabs/special/item/tornado") ) as GameObject;
					tornadogob.transform.position = tpos;

					csound.SeReq(24);

				}
			
				item_timer += Time.deltaTime;
				if(item_timer >= 1.0f)
				{
					item_state = 1;
					item_timer = 0.0f;
				
					
					// remove shadow.
					for(int i=0; i<targets.Count; i++)
					{
						RivalCat cat = targets[i];
						if(cat == null) continue;
						for(int t=0; t<cat.gobj.transform.childCount; t++)
						{
							
							Transform trans = cat.gobj.transform.GetChild (t);
						
							// Children whose names contain "shadow", ignoring case, are hidden
							// while the cat is airborne.
							if(trans.gameObject.name.ToLower().IndexOf("shadow") >= 0)
							{
								trans.gameObject.SetActiveRecursively(false);
							}
						}
					}
					
				}
				break;


		
			case 1:

				item_timer += Time.deltaTime;
				// For five seconds each cat rises 1 to 2 units per second and spins at a rate that
				// grows with the timer: timer/3*8, so 8 at 3 s.
				if(item_timer < 5.0f)
				{									
					for(int i=0; i<targets.Count; i++)

					{
						RivalCat cat = targets[i];
						if(cat == null) continue;
						
						cat.gobj.transform.position += new Vector3(0.0f, Random.Range(Time.deltaTime*1.0f, Time.deltaTime*2.0f), 0.0f);
						cat.gobj.transform.RotateAround(Vector3.up, Time.deltaTime*(item_timer/3.0f)*8.0f);
						cat.gobj.transform.RotateAround(Vector3.right, Time.deltaTime*Random.Range(0.5f, 2.0f));
					}
				}
				else
				{
					// remove tornado
					if(tornadogob != null)
					{
						// The null check makes tornado removal and the targrot2 snapshot happen
						// only on the first call past five seconds.
						GameObject.Destroy(tornadogob);
						tornadogob = null;
						for(int i=0; i<targets.Count; i++)
						{
							RivalCat cat = targets[i];
							if(cat == null) continue;
							
							targrot2.Add (cat.gobj.transform.rotation);
							
							
						}
					}
					
					// isGround starts true on each call, and any cat still above 0.5 clears it;
					// that cat falls at 20 units per second, while lower cats snap to y 0 with
					// their starting rotation.
					isGround = true;
					for(int i=0; i<targets.Count; i++)
					{
						RivalCat cat = targets[i];
						if(cat == null) continue;
						
						float y = cat.gobj.transform.position.y;
						if(y > 0.5f)
						{
							cat.gobj.transform.position += new Vector3(0.0f, -Time.deltaTime*20.0f, 0.0f);
							// Quaternion.Lerp clamps t, and item_timer is at least 5 here, so t is
							// at least 2 and the result is targrot[i].
							cat.gobj.transform.rotation = Quaternion.Lerp(targrot2[i], targrot[i], item_timer-3.0f);
							isGround = false;
						}
						else
						{
							cat.gobj.transform.position = new Vector3(cat.gobj.transform.position.x, 0.0f, cat.gobj.transform.position.z);
							cat.gobj.transform.rotation = targrot[i];
						}
					}
				}
				
				// Runs once all targets have landed, so damage is dealt a single time before state
				// 2.
				if(isGround == true)
				{
					for(int i=0; i<targets.Count; i++)
					{
						RivalCat cat = targets[i];
						if(cat == null) continue;
						if(cat.hp > 0.0f)
						{
							
							// Float Random.Range includes both ends, so damage falls in min..max.
							float dmg = Random.Range((float)min, (float)max);
							cat.AddDamage(dmg, DAMAGE_TYPE.HIT_CAT);
	
	
							// add shadow.
							for(int t=0; t<cat.gobj.transform.childCount; t++)
							{
								
								Transform trans = cat.gobj.transform.GetChild (t);
								if(trans.gameObject.name.ToLower().IndexOf("shadow") >= 0)
								{
									
									trans.gameObject.SetActiveRecursively(true);
								}
							}
						}
					}
					
					item_state = 2;
					item_timer = 0.0f;
					
				}
				break;

			case 2:

					item_timer += Time.deltaTime;
					// After a 1.5 s pause, state and timer return to 0 for the next use.
					if(item_timer >= 1.5f)
					{
						isEnd = true;
					
						item_state = 0;
						item_timer = 0.0f;
						
					}
				break;
		}
		
		return isEnd;
	}

	public override void Clean ()
	{
		
	}
}
