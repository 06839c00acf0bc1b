/*
 * Builds the party of HeroMouse units for a battle, places them in a row and passes game events on
 * to them. Each public call either applies to every suitable member, finds one by index, lane or
 * element, or picks one by health, agility, position or chance. While isBigMouse is set and
 * bigMouse exists, many methods act only on that one merged unit. InstantiateBigMouse hides the
 * members and creates the merged unit on lane 5. EndBigMouse later moves the members to its
 * position, shows them and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;




public class HeroCtl {
	public const float LeftX = -3.934422f;
	public const float FrontZ = -0.1f;
	/// <summary>
	/// Distance along X between neighbours; Initialize centres the row using this spacing.
	/// </summary>
	public const float laneWidth = 2.1f;
	
	private bool hasHero = true;
	private string[] hero_test_def ={"mick","elf","gray","honey","knight" };
	private int[] hero_zok_test={0,
		1,
		2,
		3,
		4};
	
	public List<HeroMouse> heros;
	public List<HeroMouse> hero_trash;
	public HeroMouse bigMouse;
	public GameObject bigMouseEmblem;
	string stage = "00";
	public float battleLineZ;	//position Z where battles occur.
	int heroIndex = -1;
	/// <summary>
	/// GetLeader passes this to GetHeroByIndex, so it is matched against member index, not list
	/// position.
	/// </summary>
	public int leader;	//index of hero hat
	public bool isBigMouse;

	public static HeroCtl inst;
	
	public void Initialize( string _stage){
		stage = _stage;
		heros = new List<HeroMouse>();
		hero_trash = new List<HeroMouse>();
		
		int i;
		// Outside the title flow, the first getSelectCount inventory slots are selected before the
		// party is built.
		if(!UserDataCtrl.isTitleOpen){
			int nm = Random.Range(0,4)+1;	//nm = 1-4
			nm = MouseInventory.inst.getSelectCount();	//temp
			
			for(i=0;i<nm;i++){
				MouseInventory.inst.selectMouse(i);
			}
			
		}
		
		// Areas with a hero use the player's choice: one member per slot whose selected mouse
		// index is non-negative, and the selected hero is added last with the slot count as its
		// index. Other areas get five default members.
		hasHero = UserDataCtrl.AreaHasHero();
			
		if(hasHero){
			for(i=0; i<MouseInventory.inst.getSelectCount(); i++){
				if ( MouseInventory.inst.getSelectedMouseIndex( i )>= 0 ) {
					HeroMouse hm = new HeroMouse();
					hm.Initialize(i, 0,0);
					heros.Add(hm);
				}
			}
			if ( HeroInventory.inst.getSelectedHeroIndex()>=0 ) {
				HeroMouse hmh = new HeroMouse();
				hmh.Initialize(i, 1,0);
				heroIndex = i;
				heros.Add(hmh);
			}
		}else{
			for(i=0;i<5;i++){
				HeroMouse hm = new HeroMouse();
				hm.Initialize(i, 0,0);
				heros.Add(hm);
			}
		}
		
		// The row is centred near x 0.266: with 5 members the first sits at 0.2656 - 4*2.1/2 =
		// -3.9344, equal to LeftX, and each next one 2.1 further right.
		float plx = 0.2655778f - ((heros.Count-1)*laneWidth)*0.5f;
		
		for(i=0; i<heros.Count; i++)
		{
			// Boss stages place the row at Z -10 instead of FrontZ.
			heros[i].setPos( new Vector3( plx+i*laneWidth,0, 
				UserDataCtrl.isBossStage ? -10.0f : FrontZ));
			
			// Gauges are keyed by list position and coloured by each member's element.
			GameCtrl.inst.beffect.AddMouseGauge(i,heros[i].getElement(),heros[i].gobj.transform.position);
		}
		// inst is set only after the party exists and is placed.
		inst = this;
	}
	
	public Vector3 GetHeroPos(int n){
		if(isBigMouse && bigMouse != null){
			return bigMouse.gobj.transform.position;
		}
		if(n < 0 || n >= heros.Count) return new Vector3(0,0,0);
		return heros[n].gobj.transform.position;
	}
	
	
	/// <summary>
	/// Returns the merged unit's Z if there is one. On boss stages it returns the smallest member
	/// Z. Otherwise it returns the largest Z, counting up from 0, so a row placed below 0 yields 0.
	/// </summary>
	public float heroZ(){
		if(isBigMouse && bigMouse != null){
			return bigMouse.gobj.transform.position.z;
		}
		
		if(UserDataCtrl.isBossStage){
			float z = float.MaxValue;
			for(int i=0; i<heros.Count; i++){
				if(heros[i].gobj.transform.position.z < z) {
					z = heros[i].gobj.transform.position.z;
				}
			}
			return z;
		}
		
		float zm = 0;
		for(int i=0; i<heros.Count; i++){
			if(heros[i].gobj.transform.position.z >zm)	zm = heros[i].gobj.transform.position.z;
		}
		return zm;
	}
	
	public void JewelCharge(int ix){
		if(isBigMouse && bigMouse != null){
			bigMouse.JewelCharge();
			return;
		}
		// List positions out of range are ignored.
		if(ix < 0 || ix >= heros.Count)	return;
		heros[ix].JewelCharge();
	}
	
	public void DoAttackIx(int ix)
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.Attack();
			return;
		}
		if(ix < 0 || ix >= heros.Count)	return;
		heros[ix].Attack();
	}
	
	public void DoAttack(int ln)
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.Attack();
			return;
		}
		for(int i=0; i<heros.Count; ++i){
			// ln is compared with each member's index, not its lane; only the first match attacks.
			if(heros[i] != null &&(heros[i].index == ln)){
				heros[i].Attack();
				break;
			}
		}
	}
	
	public int GetNumAttackers()
	{
		if(isBigMouse && bigMouse != null){
			// The merged unit counts as one or zero; members count only with a positive multiplier
			// and when not dead.
			return (bigMouse.attackMult > 0) ? 1 : 0;
		}
		
		int ct = 0;
		
		for(int i=0;i<heros.Count;++i){
			if(heros[i] != null && heros[i].attackMult > 0 && heros[i].cond != MOUSE_COND.DEAD){
				++ct;
			}
		}
		return ct;
	}
	
	public void DoAttacks()
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.Attack();
			return;
		}
		for(int i=0; i<heros.Count; ++i){
			if(heros[i] != null){
				heros[i].Attack();
			}
		}
	}
	
	public void StartAttack()
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.StartAttack();
			return;
		}
		for(int i=0; i<heros.Count; ++i){
			if(heros[i] != null && heros[i].cond != MOUSE_COND.DEAD){
				heros[i].StartAttack();
			}
		}
	}
	
	public void AddAttack(int n, float damage, bool fullRow)
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.AddAttack(damage, fullRow);
			return;
		}
		for(int i=0; i<heros.Count; i++){
			// n is an element: every living member of that element gets the damage.
			if( heros[i] != null && heros[i].getElement( ) == n && heros[i].cond != MOUSE_COND.DEAD){
				heros[i].AddAttack(damage, fullRow);
			}
		}
	}
	
	public void AdvanceAll()
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.Advance();
			return;
		}
		for(int i=0; i<heros.Count; i++){
			if( heros[i] != null && heros[i].cond != MOUSE_COND.DEAD){
				heros[i].Advance();
			}
		}
	}
	
	public void DoSpecialAttack(int i)	//special action
	{
		if(isBigMouse && bigMouse != null){
			// Only the merged unit acts while it exists.
			bigMouse.DoSpecialAttack();
			return;
		}
		// i is a list position and must be in range; only a member in WAIT can use its special.
		if( heros[i] != null && heros[i].state == MOUSE_STATE.WAIT ){
			heros[i].DoSpecialAttack();
		}
	}
	
	public void OnPuzzleTurn()
	{
		// While the merged unit exists and is not under status 3, no countdown advances. Otherwise
		// each WAIT member not under status 3 lowers spturn, and going from 1 to 0 enables its
		// special that turn.
		if(isBigMouse && bigMouse != null && bigMouse.badstatus != 3){
			return;
		}
		for (int i=0; i<heros.Count; i++){
			if( heros[i] != null && heros[i].state == MOUSE_STATE.WAIT && heros[i].badstatus != 3){
				if(heros[i].spturn > 0){
					heros[i].spturn--;
					if(heros[i].spturn == 0) heros[i].SpecialAttackEnable();
				}
			}
		}
	}
	
	public int getTurnCount(){ // helper
		if(isBigMouse && bigMouse != null){
			return bigMouse.getTurnCount() + GameCtrl.inst.config.puzzleturns;
		}
		// Sums the turn counts of members in WAIT, then adds the configured puzzle turns.
		int ct = 0;
		
		for (int i=0; i<heros.Count; i++){
			if( heros[i] != null && heros[i].state == MOUSE_STATE.WAIT ){
				ct += heros[i].getTurnCount();
			}
		}
		return ( ct + GameCtrl.inst.config.puzzleturns );
	}
	
	public void ChargeAttack(int n) //help
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.ChargeAttack();
			return;
		}
		for(int i=0; i<heros.Count; i++){
			if(heros[i] != null && heros[i].getElement() == n && heros[i].cond != MOUSE_COND.DEAD)
				heros[i].ChargeAttack();
		}
	}
	
	public HeroMouse GetMouseByHealth(int skip) {
		if(isBigMouse && bigMouse != null){
			if(skip == 0) return bigMouse;
			return null;
		}
		// Living members are sorted by hp/maxHP ascending, so skip 0 is the most hurt. Ratios 0.3,
		// 0.8 and 0.5 sort to 0.3, 0.5, 0.8, and skip 1 returns the 0.5 member. Returns null when
		// skip passes the end.
		List<HeroMouse> hs = new List<HeroMouse>();
		for(int i=0; i<heros.Count; i++){
			if(heros[i] != null && heros[i].hp > 0 && heros[i].cond != MOUSE_COND.DEAD)	hs.Add(heros[i]);
		}
		if(hs.Count > 0) {
			hs.Sort((m1,m2)=>{
				float ih1 = m1.hp/m1.getMaxHP();
				float ih2 = m2.hp/m2.getMaxHP();
				if(ih1 == ih2) return 0;
				return (ih1 < ih2) ? -1: 1;	});
			if(skip<hs.Count) return hs[skip];
		}
		return null;
	}
	
	public HeroMouse GetMouseByAgility(int skip) {
		if(isBigMouse && bigMouse != null){
			if(skip == 0) return bigMouse;
			return null;
		}
		// Unlike the health search, every member is included whatever its condition, sorted by
		// agility descending so skip 0 is the fastest.
		List<HeroMouse> hs = new List<HeroMouse>();
		for(int i=0; i<heros.Count; i++){
			hs.Add(heros[i]);
		}
		hs.Sort((m1,m2)=>{
			if(m1.getAgility() == m2.getAgility()) return 0;
			return (m1.getAgility() > m2.getAgility()) ? -1: 1;	});
		if(skip<hs.Count) return hs[skip];
		return null;
	}
	
	public HeroMouse[] GetAllTargets(){
		List<HeroMouse> ls = new List<HeroMouse>();
		
		if(isBigMouse && bigMouse != null){
			ls.Add(bigMouse);
		}else{
			for(int i=0; i<heros.Count; i++){
				if(heros[i] != null && heros[i].IsReady()) ls.Add(heros[i]);
			}
		}
		return ls.ToArray();
	}
	
	public HeroMouse GetRandomTarget() {
		if(isBigMouse && bigMouse != null) return bigMouse;
		// Ready, living, waiting members fill the array from the front, and one of the first n is
		// picked evenly; null when none qualify.
		HeroMouse[] hs = new HeroMouse[heros.Count];
		int n = 0;
		for(int i=0; i<heros.Count; i++){
			if(heros[i] != null && heros[i].IsReady() && heros[i].cond != MOUSE_COND.DEAD && heros[i].state == MOUSE_STATE.WAIT)
				hs[n++] = heros[i];
		}
		
		if(n > 0) return hs[Random.Range(0,n)];
		return null;
	}
	
	public void OnAttackTurn()	//after monster's attack turn
	{
		// The merged unit takes its turn, and the hidden members not dead still take theirs.
		if(isBigMouse && bigMouse != null) bigMouse.OnTurn();
		
		for(int i=0; i<heros.Count;i++){
			if(heros[i] != null && heros[i].cond != MOUSE_COND.DEAD){
				heros[i].OnTurn();
			}
		}
	}
	
	public HeroMouse getMouseByName(string name)
	{
		if(isBigMouse && bigMouse != null) return bigMouse;
		HeroMouse hm = null;
		for(int i=0; i<heros.Count;i++){
			if(heros[i].gobj.name == name)
			{
				hm = heros[i];
				break;
			}
		}
		return hm;
	}
	
	public void AddDamage(int n,float damage)
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.AddDamage(damage, DAMAGE_TYPE.HIT_CAT);
			return;
		}
		
		// n is a lane; a dead or absent member takes no damage.
		HeroMouse hero = GetHeroByLane(n);
		if(hero != null){
			if(hero.cond != MOUSE_COND.DEAD)	hero.AddDamage(damage, DAMAGE_TYPE.HIT_CAT);
		}
	}
	
	public bool IsReady()
	{
		if(isBigMouse && bigMouse != null)
			return (bigMouse.IsReady());
		
		for(int i=0; i < heros.Count; ++i){
			if(heros[i] != null){
				if(!heros[i].IsReady())return false;
			}
		}
		return true;
	}
	
	public MOUSE_COND GetMouseCond(int n)
	{
		if(isBigMouse && bigMouse != null) return bigMouse.cond;
		for(int i=0; i<heros.Count; ++i){
			if(heros[i] != null && heros[i].index == n){
				return heros[i].cond;
			}			
		}
		// An index with no member reports OK.
		return MOUSE_COND.OK;
	}
	
	public HeroMouse GetHeroByLowZ()
	{
		if(isBigMouse && bigMouse != null) {
			return bigMouse;
		}
		// Picks the living member with the lowest Z. n starts at 0, so entry 0 is returned when no
		// member is alive.
		float fz = float.MaxValue;
		int n = 0;
		for(int i=0; i < heros.Count; ++i){
			if(heros[i] != null && heros[i].cond != MOUSE_COND.DEAD){
				if(heros[i].gobj.transform.position.z < fz){
					fz = heros[i].gobj.transform.position.z;
					n = i;
				}
			}
		}
		return heros[n];
	}
	
	public HeroMouse GetHeroByIndex(int ix)
	{
		if(isBigMouse && bigMouse != null){
			return bigMouse;
		}
		for(int i=0; i < heros.Count; ++i){
			if(heros[i] != null && heros[i].index == ix){
				return heros[i];
			}
		}
		return null;
	}
	
	public void ResetPower() {
		if(isBigMouse && bigMouse != null){
			bigMouse.attackMult = 0;
			bigMouse.SetPowerDisp(true);
			bigMouse.InfluenceClear();
			return;
		}
		for(int i=0; i < heros.Count; ++i){
			if(heros[i] != null){
				heros[i].attackMult = 0;
				heros[i].SetPowerDisp(true);
				heros[i].InfluenceClear();
			}
		}
	}
	
	//Helper
	public HeroMouse GetHeroByLane(int l)
	{
		if(isBigMouse && bigMouse != null){
			return  bigMouse;
		}
		for(int i=0;i<heros.Count;i++)
		{
			if(heros[i] != null && heros[i].lane == l)
			{
				return heros[i];
			}
		}
		return null;
	}
	
	public void Proc(){
		if(isBigMouse && bigMouse != null){
			bigMouse.Step();
		}else{
			for(int i=0; i < heros.Count; ++i){
				if(heros[i] != null){
					heros[i].Step();
				}
			}
		}
		
		//sound - movement
		if(IsWalking()){
			// Footsteps: while any unit is in MOVE the timer counts down by frame time and sound
			// 44 plays every 0.3 s. The timer keeps its leftover value between walks.
			walk_delay -= Time.deltaTime;
			if(walk_delay <= 0){
				walk_delay = 0.3f;
				csound.SeReq(44);
			}
		}
	}
	
	private float walk_delay;
	private bool IsWalking()
	{
		if(isBigMouse && bigMouse != null){
			return (bigMouse.state == MOUSE_STATE.MOVE);
		}else{
			for(int i=0; i < heros.Count; ++i){
				if(heros[i] != null){
					if(heros[i].state == MOUSE_STATE.MOVE) return true;
				}
			}
		}
		
		return false;
	}
	
	public int getHeroIndex(int lane){
		int ix=-1;
		for(int i=0; i<heros.Count;i++){
			if(heros[i].lane == lane) {
				ix = i;
				break;
			}
		}
		return ix;
	}
	
	public int getHeroIndexByIndex(int idx){
		return heros[idx].index;
	}
	
	public void updateHP()
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.updateHp();
			return;
		}
		for(int i=0; i < heros.Count; ++i){
			if(heros[i] != null)
				heros[i].updateHp();
		}
	}
	
	public void updateJewelPower()
	{
		if(isBigMouse && bigMouse != null){
			// The merged unit's power is shown scaled by 10/250, so attackMult 500 shows 20.
			// Members instead redraw their UI by list position.
			EffectControl.inst.JewelPowerDisplay(bigMouse.lane, GameCtrl.inst.board.board_t_ht, bigMouse.attackMult  * 10 /250 );
			return;
		}
		for(int i=0; i < heros.Count; ++i){
			if(heros[i] != null){
				GameCtrl.inst.statusUI.DrawMouseUI(i);
			}
		}
	}
	
	public void resetAttackMulti()
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.attackMult = 0;
			return;
		}
		for(int i=0; i < heros.Count; ++i){
			if(heros[i] != null)
				heros[i].attackMult = 0;
		}
	}
	
	public int getUnitIndex(int i){
		return heros[i].unit_index;
	}
	
	public bool isHero(int i){
		return heros[i].isHero;
	}
	
	public int getTotalCount(){
		return (heros.Count + 1);
	}
	
	public int getCount(){
		// While merged the party counts as one unit.
		return (isBigMouse) ? 1 : heros.Count;
	}
	
	public bool isEmpty()	//returns TRUE when all are dead.
	{
		int nmAlive=0;
		for(int i=0; i < heros.Count; ++i){
			if(heros[i].cond != MOUSE_COND.DEAD) nmAlive++;
		}
		return (nmAlive == 0);
	}
	
	public void removeHero(int _lane)
	{
		// Only the first member on the lane is handled. A death prefab picked by isHero is placed
		// at its position, then its object and UI slot go and the death count rises. The entry
		// stays in heros.
		for(int i=0; i < heros.Count; ++i){
			if(heros[i].lane == _lane)
			{
				GameObject go;
				
				if(heros[i].isHero)
					go=GameObject.Instantiate(GamePrefabController.Load("Prefabs/diehero"))as GameObject;
				else
					go=GameObject.Instantiate(GamePrefabController.Load("Prefabs/diemouse"))as GameObject;
				
				go.transform.position = heros[i].gobj.transform.position;
				heros[i].destroy();
				EffectControl.inst.removeMouseUI(i);
				
				GameCtrl.inst.config.deaths ++;


				break;
			}
		}
	}
	
	public void KillAll()
	{
		for(int i=0; i < heros.Count; ++i){
			HeroMouse hm = heros[i];
			// A fixed 999999 hit goes through each member's normal damage path.
			hm.AddDamage(999999.0f, DAMAGE_TYPE.HIT_CAT);
		}
	}
	
	public HeroMouse GetRandomDeadMember()
	{
		List<HeroMouse> lst = new List<HeroMouse>();
		for(int i=0; i < heros.Count; ++i){
			HeroMouse hm = heros[i];
			if(hm.cond == MOUSE_COND.DEAD){
				lst.Add(hm);
			}
		}
		
		if(lst.Count > 0){
			return lst[Random.Range(0, lst.Count)];
		}
		
		return null;
	}
	
	public void Revive(int lane)
	{
		for(int i=0; i < heros.Count; ++i){
			HeroMouse hm = heros[i];
			if(hm.lane == lane){
				if(hm.cond == MOUSE_COND.DEAD)hm.Revive();
				break;
			}
		}
	}
	
	public void SetVictory()
	{
		for(int i=0; i < heros.Count; ++i){
			HeroMouse hm = heros[i];
			hm.Victory();
		}	
	}
	
	public void DestroyTrash()
	{
	}
	
	public void DestroyBehind(Vector3 eyepos,Vector3 eyedir)
	{
	}
	
	public void resetIndex()
	{
		for(int i=0; i < heros.Count; ++i){
			heros[i].index = i;
		}	
	}
	
	public HeroMouse GetLeader()
	{
		return GetHeroByIndex( leader );
	}
	
	public bool CanDoBigMouse()
	{
		// Living members' elements are kept in a bit mask. Elements 0 to 4 give mask 31 and count
		// 5, while a repeated element counts once. Merging needs five distinct elements.
		int fnum=0;
		int flg=0;
		for(int i=0; i < heros.Count; ++i){
			if(heros[i].cond != MOUSE_COND.DEAD){
				int ne = heros[i].getElement();
				if(((1<<ne) & flg) != 0)continue;	//already has th element
				flg |= (1<<ne);
				++fnum;
			}
		}
		return ( fnum == 5 );
	}
	
	public void StartBigMouse()
	{
		// Members join only when a leader is found by index.
		HeroMouse leader = GetLeader();
		if(leader != null){
			for(int i=0; i < heros.Count; ++i){
				heros[i].JoinBigMouse();
			}
		}
	}
	
	public void StartEndBigMouse()
	{
		if(isBigMouse && bigMouse != null){
			bigMouse.UnSetBigMouse();
		}
	}
	
	public void EndBigMouse()
	{
		// bigMouse must still exist here, because its position, lane and object are read after the
		// flag is cleared.
		isBigMouse = false;
		HeroMouse leader = GetLeader();
		if(leader != null){
			for(int i=0; i < heros.Count; ++i){
				heros[i].UnJoinBigMouse();
				heros[i].gobj.transform.position = bigMouse.gobj.transform.position;
			}
		}
		GameCtrl.inst.beffect.HideMouseUI(bigMouse.lane);
		UnityEngine.Object.Destroy(bigMouse.gobj);
		bigMouse=null;
		// With bigMouse nulled, heroZ reads the members again, and the camera moves there at once.
		GameCtrl.inst.camctrl.moveToPuzzle(heroZ());
		GameCtrl.inst.camctrl.doNow = true;
		GameCtrl.inst.bigMouseTurns = 0;
	}
	
	public void InstantiateBigMouse(int bmix, Transform tf,float attck, int level)
	{
		// Members are hidden, not removed, so EndBigMouse can restore them. The merged unit takes
		// lane, index and gauge slot 5.
		for(int i=0; i<heros.Count; ++i){
			heros[i].RenderOff();
		}
		isBigMouse = true;
		bigMouse = new HeroMouse();
		bigMouse.Initialize(bmix, 2, level);
		bigMouse.gobj.transform.position = new Vector3(tf.position.x, 0, tf.position.z);
		bigMouse.gobj.transform.rotation = tf.rotation;
		
		bigMouse.InitBigMouse( attck );
		bigMouse.lane = 5;
		bigMouse.index = 5;
		
		GameCtrl.inst.beffect.AddMouseGauge(5,bigMouse.getElement(),tf.position);
	}
}
