/*
 * Abstract Unity component that fixes the members every rival type must implement: setup by lane
 * and id, movement, HP and damage, attacks, boss flag, animation and show/hide. Its only concrete
 * logic is the distance-based visibility test.
 */
using UnityEngine;

public abstract class RivalBase : MonoBehaviour {
  public abstract void Initialize(int _lane, int _id);
  public abstract void SetMoveTo(int units);
  public abstract void Step();
  public abstract float GetSpeed();
  public abstract RIVAL_STATE GetState();

  public abstract void SendAttack();

  public abstract void updateHp();

  public abstract void AddDamage(float d);

  public abstract void DoAttack();
  public abstract void DoStand();

  public abstract bool IsReady();
  public abstract bool IsAppear();

  public abstract int GetID();
  public abstract int GetLane();
  public abstract void initHP(float point);

  public abstract bool isBoss();
  public abstract void setBoss(bool boss);

  public abstract void animate(int idx);
  public abstract float getHP();
  public abstract float getAgility();

  public abstract void show();
  public abstract void hide();

  public bool isVisible() {
    // Checks world z against a fixed limit of 40, inclusive: z = 40 counts as visible, while z =
    // 40.5 does not.
    return transform.position.z <= 40;
  }
}
