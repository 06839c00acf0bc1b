/*
 * Moves a laser bolt toward a target point at a fixed speed while a LineRenderer draws a
 * flickering beam to that point. onFire sets the direction and the distance; Update then advances
 * the bolt each frame and, once that distance is covered, spawns the explosion and damages the
 * target. AmplifyPower scales the damage dealt on hit.
 */
using UnityEngine;

public class AlienLaserCtrl : HeroAttack 
{	
		public GameObject explode;
		private GameObject arrow;	
		private float setPower = 1;
		private float attackMaxDist = 35;
		private float startz;
		private float totdist;
		private float distTrav;
		private LineRenderer Liner;
		
		void Start()
		{
			setPower = power;
			Liner = (LineRenderer)(gameObject.GetComponent(typeof(LineRenderer)));
		}
		
		public override void AmplifyPower(float amp)
		{
				// Scales the base power, not the previous value: power 10 with amp 1.5 gives 15,
				// and a later amp of 2 gives 20, not 30.
				setPower = power * amp;	
		}
		
		public override void  onFire()
		{
			startz = transform.position.z;
			isReady = false;
			
			moveTo = tgt_v - transform.position;
			moveTo.Normalize();
			
			transform.LookAt(tgt_v);
			
			totdist = Vector3.Distance(tgt_v, transform.position);
			distTrav = 0.0f;
		}
		
		
		protected override void reset()
		{
			isReady = true;
			transform.position = new Vector3(transform.position.x, 1.755882f, 0.03f);
			transform.localEulerAngles = new Vector3(0, 0, -1);
			Liner.SetPosition(0, attacker.gobj.transform.position + new Vector3(transform.position.x, 2.755882f, 0.03f));
				
		}
		
		void  Update()
		{
		  float rand = Random.Range(0.1f, 0.3f);		 
		  Liner.SetWidth(rand * 2, rand * 2);
		  Liner.SetPosition(0, transform.position + new Vector3(0, 1.0f, 0));
		  Liner.SetPosition(1, tgt_v);		 

             if (!isReady)
             {
                // The bolt moves 20 units per second, so a target 10 units away is reached after
                // about half a second.
                float spdt = 20 * Time.deltaTime;
                distTrav += spdt;

				transform.position += moveTo * spdt;
					transform.localScale = new Vector3(5, 5, 1);                
                if (distTrav >= totdist)
                {
					    
                    Object.Instantiate(explode, transform.position + Vector3.up * exprise, Quaternion.identity);
                    target.AddDamage(setPower, DAMAGE_TYPE.HIT_CAT);
                    isReady = true;
                }

                if (transform.position.z - startz > attackMaxDist)
                {
                    reset();
                }
            }
		}	
}
