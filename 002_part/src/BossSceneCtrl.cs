/*
 * On Awake, marks the boss stage; when the title is not open, it also forces Japan/Kyoto stage 9.
 */
using UnityEngine;

public class BossSceneCtrl : MonoBehaviour {
    private void Awake() {
        UserDataCtrl.isBossStage = true;
        if (!UserDataCtrl.isTitleOpen) {
            UserDataCtrl.current_area = "Japan";
            UserDataCtrl.current_subarea = "Kyoto";
            UserDataCtrl.current_stage = 9;
        }
    }
}
