/*
 * Holds one compile-time game setting, isTurns, fixed to false.
 */
using UnityEngine;

public class GameDefine {
	
	public const bool isTurns = false;
	
}
