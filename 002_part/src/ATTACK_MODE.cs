using UnityEngine;

/// <summary>
/// Numbered from 0 in declaration order, HERO_MENU first.
/// </summary>
public enum ATTACK_MODE {
	HERO_MENU,//待機状態
	HERO_CHARGE,//弾を打つチャージ中
	HERO_ATTACK,//弾を打った直後
	ENEMY_ATTACK,//敵の行動
	ENEMY_ITEM,//敵アイテム使用
}
