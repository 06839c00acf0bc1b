/*
 * Plain data holder: a reward index, three layout rects and an integer list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusReward
{
    public int ridx;
    public Rect icon_rect;
    public Rect num_rect;
    public Rect stamp_rect;
    public List<int> day_num;

    public LoginBonusReward()
    {

    }
}
