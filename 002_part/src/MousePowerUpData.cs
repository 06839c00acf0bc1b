/*
 * Holds one ring model's scene object, unit, data and renderers.
 */
using UnityEngine;

public class MousePowerUpData
{
	public GameObject gobj;
	public MouseUnit mu;
	public MouseData mdata;
	public Renderer[] rdr;
}
