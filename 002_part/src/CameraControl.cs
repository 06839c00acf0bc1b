/*
 * Moves Camera.main between preset poses for puzzle, battle, boss and big-mouse views. Each moveTo
 * method stores a target pose, takes the start pose from the camera's current transform, and sets
 * LerpTimer to TimeToLerp. Proc must run once per frame: it counts the timer down and
 * interpolates, or jumps straight to the target when doNow is set. When no move is active, Proc
 * calls CalibrateToMouse, which nudges the camera height until the hero sits in a screen band. The
 * base poses are static, so SetPuzzleCam and calibration change them for every instance.
 */
using UnityEngine;

public class CameraControl
{

	/// <summary>
	/// Shared start poses; calibration rewrites the y of baseNonBattle, and SetPuzzleCam replaces
	/// it.
	/// </summary>
	public static Vector3 baseNonBattle = new Vector3 (0.2065992f, 6.5f, -21.58494f);
	public static Vector3 baseBattle = new Vector3 (0f, 18f, -18f);
	public static Vector3 baseBigMouse = new Vector3 (0.2065992f, 15f, -25f);
	public static Vector3 baseNonBattleEuler = new Vector3 (19f, 0f, 0f);
	public static Vector3 baseBattleEuler = new Vector3 (51f, 0f, 0f);
	public static Vector3 baseBigMouseEuler = new Vector3 (40f, 0f, 0f);

	/// <summary>
	/// Set nowhere in the shown code.
	/// </summary>
	private Vector3 puzzlePos = Vector3.zero;
	private Quaternion puzzleRot = Quaternion.identity;
	private Vector3 battlePos = Vector3.zero;
	private Quaternion battleRot = Quaternion.identity;
	private Vector3 toPos = Vector3.zero;
	private Quaternion toRot = Quaternion.identity;
	private Vector3 fromPos = Vector3.zero;
	private Quaternion fromRot = Quaternion.identity;

	public float TimeToLerp = 1.0f;
	/// <summary>
	/// Remaining lerp seconds. A nonzero value means a move is pending or running, and IsMoving
	/// reads exactly this.
	/// </summary>
	public float LerpTimer;
	/// <summary>
	/// When set, the next Proc snaps to the target instead of interpolating.
	/// </summary>
	public bool doNow;
	public bool isMoving;
	private bool isCalibrated = true;
	public bool calibrateDisable = false;
	bool isEnd = false;
	public void moveToPuzzle(float shiftZ){
		toPos = baseNonBattle + Vector3.forward * shiftZ;
		toRot = Quaternion.Euler(baseNonBattleEuler); 
		fromPos = Camera.main.transform.position;
		fromRot = Camera.main.transform.localRotation;
		LerpTimer = TimeToLerp;
		isMoving = true;
	}

	public void moveToBossZoom(int step, float xRot){
		toPos = baseNonBattle;
		toRot = Quaternion.Euler (new Vector3 (xRot, 0f, 0f));
		// Only step 0 adds the offset, and it follows the camera's current forward direction, so
		// the result depends on where the camera faces now.
		if (step == 0) {
			toPos += Camera.main.transform.forward * 12.0f + Vector3.up * 2;
		}
		
		fromPos = Camera.main.transform.position;
		fromRot = Camera.main.transform.localRotation;
		LerpTimer = TimeToLerp;
		isMoving = true;
	}

	public void moveToBossScene(){
		toPos = new Vector3 (12, 7, -16.91f);
		toRot = Quaternion.Euler(new Vector3(21.87056f, 332.3049f, 0));
		fromPos = Camera.main.transform.position;
		fromRot = Camera.main.transform.localRotation;
		LerpTimer = TimeToLerp;
		isMoving = true;
	}

	/// <summary>
	/// Snaps the camera and also loads a pending move to the same pose. isMoving is left untouched,
	/// but Proc sets it on the next call because LerpTimer is nonzero.
	/// </summary>
	public void setCameraBossScene(){
		Camera.main.transform.position = new Vector3 (12, 7, -16.91f);
		Camera.main.transform.localEulerAngles = new Vector3(21.87056f, 332.3049f, 0);

		toPos = new Vector3 (12, 7, -16.91f);
		toRot = Quaternion.Euler(new Vector3(21.87056f, 332.3049f, 0));
		fromPos = Camera.main.transform.position;
		fromRot = Camera.main.transform.localRotation;
		LerpTimer = TimeToLerp;
	}

	/// <summary>
	/// Places the camera at a fixed start pose and queues a move back to the puzzle pose for Proc
	/// to run.
	/// </summary>
	public void SetBossStart(){
		Camera.main.transform.position = new Vector3(0.2065992f, 15.808f, -19.93554f);
		Camera.main.transform.localEulerAngles = new Vector3(40.30371f, 0, 0);
		
		toPos = baseNonBattle;
		toRot = Quaternion.Euler(baseNonBattleEuler);
		fromPos = Camera.main.transform.position;
		fromRot = Camera.main.transform.localRotation;
		LerpTimer = TimeToLerp;
	}

	public void SetPuzzleCam(Vector3 pos, Vector3 rot){
		baseNonBattle = pos;
		baseNonBattleEuler = rot;
	}

	public void moveToBattle(float shiftZ){
		toPos = baseBattle + Vector3.forward * shiftZ;
		
		toRot = Quaternion.Euler(baseBattleEuler); 
		
		fromPos = Camera.main.transform.position;
		fromRot = Camera.main.transform.localRotation;
		LerpTimer = TimeToLerp;
		isMoving = true;
	}

	public void moveToBigMouse(float shiftZ){
		toPos = baseBigMouse;
		// Replaces z outright rather than adding shiftZ as the other moves do.
		toPos.z = shiftZ;
		
		toRot = Quaternion.Euler(baseBigMouseEuler); 
		
		fromPos = Camera.main.transform.position;
		fromRot = Camera.main.transform.localRotation;
		LerpTimer = TimeToLerp;
		isMoving = true;
	}

	public void ReCalibrate(){
		calibrateDisable = false;
		isCalibrated = false;
	}

	void CalibrateToMouse(){
		if (!isCalibrated) {
			// Scales screen pixels to a 400-unit width, for example 400/800 = 0.5 on an 800-pixel
			// screen.
			float resolX = 400f / (float)Screen.width;

			HeroMouse h = GameCtrl.inst.heroctl.GetHeroByLowZ ();
			if (h != null) {
				Vector3 p = Camera.main.WorldToScreenPoint (h.gobj.transform.position);
				
				float posY = p.y * resolX - GameCtrl.inst.board.board_t_ht;
				
				float normalMin = 43f;
				float normalMax = 47f;

				if (UserDataCtrl.isBossStage) {
					normalMin = 23f;
					normalMax = 27f;
				}
				
				// Each call moves the camera 0.1 units, so the band is reached over several
				// frames. Once inside, the height is kept as the new puzzle base.
				if (posY < normalMin) {
					Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y - 0.1f, Camera.main.transform.position.z);
				} else if (posY > normalMax) {
					Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y + 0.1f, Camera.main.transform.position.z);				
				} else {
					baseNonBattle = new Vector3 (baseNonBattle.x, Camera.main.transform.position.y, baseNonBattle.z);
					isCalibrated = true;
				}

				GameCtrl.inst.heroctl.updateHP();
			}
		}
	}

	public void Proc(){
		if (LerpTimer != 0) {
			// Any move resets calibration, so it runs again after the move ends.
			isCalibrated = false;
			isMoving = true;
			if(doNow){
				GameCtrl.inst.jewelctl.SetMatchballs(true);

				LerpTimer = 0;

				isEnd = true;
				doNow = false;
				Camera.main.transform.position = toPos;
				Camera.main.transform.rotation = toRot;
				GameCtrl.inst.jewelctl.SetMatchballs(false);

				
			} else{
				if(LerpTimer == TimeToLerp){
					GameCtrl.inst.jewelctl.SetMatchballs(true);

				}
				// shift is taken before the decrement. With TimeToLerp 1 and frames of 0.4 s,
				// shift runs 0, 0.4, 0.8, and then clamps to 1 on the frame where the timer goes
				// below zero.
				float shift = TimeToLerp - LerpTimer;
				LerpTimer -= Time.deltaTime;
				if (LerpTimer < 0) {
					LerpTimer = 0;
					shift = TimeToLerp;
					isEnd = true;
				}
				Camera.main.transform.position = Vector3.Lerp(fromPos, toPos, shift / TimeToLerp);
				Camera.main.transform.rotation = Quaternion.Lerp(fromRot, toRot, shift / TimeToLerp);
			}
		} else {
			if (!calibrateDisable){
				CalibrateToMouse();
			} 
		}


		// Runs once when a move finishes or snaps: it refreshes HP displays, turns matchballs off
		// and clears isMoving.
		if (isEnd) {
			GameCtrl.inst.heroctl.updateHP();
			GameCtrl.inst.rivalctl.updateHp();

			GameCtrl.inst.jewelctl.SetMatchballs(false);
			isEnd = false;
			isMoving = false;

		}


	}


	public bool IsMoving(){
		return LerpTimer != 0;
	}

}
