/*
 * Plays a roulette that kills one random living unit over many useItem calls, returning false
 * until done. Living heroes and rivals are counted and share one combined index: heroes first,
 * then cats. A Death marker hops through that index, slowing with each lap, and stops on the
 * chosen unit. It then rises, deals 999.9 damage and, after a short wait, reset clears the counts
 * for the next use.
 */
using UnityEngine;

public class DeathData : ItemData
{
	private int total_mouse = 0;
	private int total_cat = 0;
	private int total_unit = 0;
	
	private int current_idx = 0;
	private int target_idx = 0;
	
	private float roll_speed = 0.0f;
	
	private GameObject death_gobj = null;

	private Vector3 prev_camera_pos = new Vector3();
	private Quaternion prev_camera_rot = new Quaternion();
	

	public DeathData()
	{
	}

	private void reset()
	{
		total_mouse = 0;
		total_cat = 0;
		total_unit = 0;
		current_idx = 0;
		target_idx = 0;
		roll_speed = 0.0f;
	}


	public override bool useItem ()
	{
		bool isEnd = false;
		switch(item_state)
		{
			case 0:
			
				for(int i=0; i<HeroCtl.inst.getCount(); i++)
				{
					HeroMouse mouse = HeroCtl.inst.GetHeroByIndex(i);
					if(mouse != null && mouse.hp > 0.0f)	total_mouse++;
				}
				
				for(int i=0; i<RivalCtl.inst.getCount(); i++)
				{
					RivalCat cat = RivalCtl.inst.getCat(i);
					if(cat != null && cat.hp > 0.0f)	total_cat++;
				}
				
				total_unit = total_mouse + total_cat;
				
				// The upper bound is excluded. For example, with 3 living mice and 2 cats,
				// target_idx is 0..4, and 3 selects the first living cat.
				target_idx = Random.Range(0, total_unit);
			
				if(target_idx < total_mouse)
				{
					int check = 0;
					for(int i=0; i<HeroCtl.inst.getCount(); i++)
					{
						HeroMouse mouse = HeroCtl.inst.GetHeroByIndex(i);
						if(mouse != null && mouse.hp > 0.0f)
						{
							// check counts only living units, so this stops at the target_idx-th
							// living hero, counting from zero.
							if(check >= target_idx)
							{
								m_target = mouse;
								break;
							}
							check ++;
						}
					}
					
				}
				else
				{
					int target_idx2 = target_idx;
					target_idx2 -= total_mouse;
				
					int check = 0;
					for(int i=0; i<RivalCtl.inst.getCount(); i++)
					{
						RivalCat cat = RivalCtl.inst.getCat(i);
						if(cat != null && cat.hp > 0.0f)
						{
							if(check >= target_idx2)
							{
								c_target = cat;
								break;
							}
							
							check++;
						}
					}
				}
				
				death_gobj = GameObject.Instantiate( Resources.Load("Prefabs/power/Death") as GameObject) as GameObject;
				// roll_speed is the delay between hops; at 0 the marker moves on every call.
				roll_speed = 0.0f;
				item_state = 1;
				break;
				
			case 1:
				item_timer += Time.deltaTime;
				if(item_timer >= roll_speed)
				{
					if(current_idx < total_mouse)
					{
						int check = 0;
						for(int i=0; i<HeroCtl.inst.getCount(); i++)
						{
							HeroMouse mouse = HeroCtl.inst.GetHeroByIndex(i);
							if(mouse != null && mouse.hp > 0.0f)
							{
								if(check >= current_idx)
								{
									death_gobj.transform.position = mouse.gobj.transform.position;
									break;
								}
								check ++;
							}
						}
						
					}
					else
					{
						int current_idx2 = current_idx;
						current_idx2 -= total_mouse;
					
						int check = 0;
						for(int i=0; i<RivalCtl.inst.getCount(); i++)
						{
							RivalCat cat = RivalCtl.inst.getCat(i);
							if(cat != null && cat.hp > 0.0f)
							{
								if(check >= current_idx2)
								{
									death_gobj.transform.position = cat.gobj.transform.position;
									break;
								}
								
								check++;
							}
						}
					}
				
				
					// Stopping is allowed only once the delay exceeds 0.22. Each lap adds 0.1 (0,
					// 0.1, 0.2, 0.3), so this happens from the fourth lap on. From then on every
					// hop also lengthens the delay, up to 0.8.
					if(roll_speed > 0.22f)
					{
						roll_speed += Time.deltaTime*10.0f;
						if(roll_speed > 0.8f)
						{
							roll_speed = 0.8f;
						}
					
						// The marker has just moved onto the unit at current_idx, so it stops on
						// the chosen target.
						if(current_idx == target_idx)
						{
							item_timer = 0.0f;
							item_state = 2;
							break;
						}
					}
				
					current_idx++;
					// When the index wraps past the last living unit, the next lap starts from the
					// first hero.
					if(current_idx >= total_unit)
					{
						current_idx = 0;
						roll_speed += 0.1f;
					}
					
					
					item_timer = 0;
				}
				break;
				
			case 2:
				item_timer += Time.deltaTime;
				death_gobj.transform.Translate(0.0f, Time.deltaTime*1.25f, 0.0f);
			
				if(item_timer >= 1.0f)
				{
					// current_idx equals target_idx here, so this picks the same side that was
					// chosen in state 0.
					if(current_idx < total_mouse)
					{
						m_target.AddDamage(999.9f, DAMAGE_TYPE.HIT_CAT);
					}
					else
					{
						c_target.AddDamage(999.9f, DAMAGE_TYPE.HIT_CAT);
					}
					
					// item_timer is not reset, so it is already at least 1.0 in state 3 and the
					// 0.5 check passes on the next call.
					GameObject.Destroy(death_gobj);
					
					item_state = 3;
				}
				
				break;
				
			case 3:
				item_timer += Time.deltaTime;
				if(item_timer >= 0.5f)
				{
					isEnd = true;
					
					item_state = 0;
					item_timer = 0;
					
					reset();
				}
				break;
		}
		
		return isEnd;
	}
}
