/*
 * Drops a meteor bomb at bombpos and damages nearby rival cats, driven frame by frame through
 * useItem. State 0 spawns the effect and requests a sound on its first frame, then after 0.1 s
 * hits up to four close rivals in random order. State 1 shakes the camera for 0.5 s. State 2 waits
 * 1.5 s, puts the camera back and returns true once.
 */
using System;

using UnityEngine;

/// <summary>
/// メテオアイテム
/// </summary>
public class MeteorData : ItemData
{
	private int					min;
	private int					max;

	private Vector3				prev_camera_pos;			/// カメラアングル保存用
	private Quaternion			prev_camera_rot;

	/// <summary>
	/// Read on the first frame of a use, so callers set it before calling useItem.
	/// </summary>
	public Vector3				bombpos;					/// 爆発位置

	public MeteorData()
	{}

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
		item_timer = 0;
	}

	/// <summary>
	/// アイテム使用
	/// </summary>
	public override bool useItem()
	{
		bool complete = false;

		switch (item_state) {
		case 0:
			// The timer is zero only on the first call after initDamage or after a finished use,
			// so the bomb spawns once per use.
			if (item_timer == 0) {
				GameObject eff = GameObject.Instantiate(Resources.Load("Prefabs/special/item/bomb")) as GameObject;
				eff.transform.position = bombpos;

				csound.SeReq(25);
			}

			item_timer += Time.deltaTime;
			if (item_timer >= 0.1f) {
				item_state = 1;
				item_timer = 0f;

				// カメラアップにして引いた時に戻るように覚えている
				prev_camera_pos = Camera.main.transform.position;
				prev_camera_rot = Camera.main.transform.rotation;
				
				// 近い敵を順番ランダムでしか出さないという…
				RivalCat[] clist = GameCtrl.inst.rivalctl.GetCloseRivals(
										GameCtrl.inst.heroctl.heroZ(),
										GameCtrl.RIVAL_ATTACK_DIST);
				int[]	lotlist;
				lotlist = new int[clist.Length];
				for (int i=0; i < clist.Length; i++) {
					lotlist[i] = i;
				}
				// Makes clist.Length random swaps of index pairs. With three rivals that is three
				// swaps, and a pair that picks the same index twice is skipped.
				for (int c=0; c < clist.Length; c++) {
					int a = UnityEngine.Random.Range(0, clist.Length);
					int b = UnityEngine.Random.Range(0, clist.Length);
					if (a != b) {
						int tmp = lotlist[a];
						lotlist[a] = lotlist[b];
						lotlist[b] = tmp;
					}
				}
				
				// ダメージ
				for (int i=0; i < clist.Length; i++) {
					// 4匹までしか食らわない
					if (i >= 4)
						break;

					RivalCat rcat = clist[lotlist[i]];
					if (rcat != null && rcat.hp > 0) {
						// Damage here is not scaled and is drawn as a float between min and max.
						float dam = UnityEngine.Random.Range((float)min, (float)max);
						rcat.AddDamage(dam, DAMAGE_TYPE.HIT_CAT);
					}
				}
			}
			break;
		case 1:
			item_timer += Time.deltaTime;
			// カメラシェイク
			Vector3		cpos;
			cpos = new Vector3();
			// Each axis is offset by up to 0.2 from the saved position and re-rolled every frame.
			cpos.x = prev_camera_pos.x + UnityEngine.Random.Range(-1f, 1f) * 0.2f;
			cpos.y = prev_camera_pos.y + UnityEngine.Random.Range(-1f, 1f) * 0.2f;
			cpos.z = prev_camera_pos.z + UnityEngine.Random.Range(-1f, 1f) * 0.2f;
			Camera.main.transform.position = cpos;

			if (item_timer >= 0.5f) {
				item_state = 2;
				item_timer = 0;
			}
			break;
		case 2:
			// 何か待ち
			item_timer += Time.deltaTime;
			if (item_timer >= 1.5f) {
				complete = true;
				item_state = 0;
				item_timer = 0f;
				Camera.main.transform.position = prev_camera_pos;
			}
			break;
		}
		
		return complete;
	}

	public override void Clean()
	{}
}
