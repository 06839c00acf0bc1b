/// <summary>
/// Holds gameplay counters and flags for a run. The constructor sets everything to zero, false or
/// null, except two fields: puzzleturns starts at 1 and bosstime at 10.
/// </summary>
public class GameConfig {
    public bool isAutoFire;		// オートファイアか
    public int exp;				// 取得経験値
    public int coins;			// 獲得コイン
    public int treasure;		// 獲得宝箱
    public int turns;			// 経過ターン
    public int stars;			// 獲得スターの数
    public int waves;			// クリアしたWAVE数
    public int itemused;		// 使用したアイテムの数
    public int deaths;			// 消えた星の数
    public int bosstime;		// ボス戦までの猶予時間
    public string weather;		// 出現した気象状態(クリア報告に利用)
    public int puzzleturns;		// だまし星のターン数

    // 初期化
    public GameConfig() {
        waves = 0;
        stars = 0;
        turns = 0;
        exp = 0;
        puzzleturns = 1;

        coins = 0;
        treasure = 0;
        isAutoFire = false;
        itemused = 0;
        deaths = 0;
        bosstime = 10;
        weather = null;
    }
}
