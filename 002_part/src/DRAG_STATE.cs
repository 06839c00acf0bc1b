/*
 * States of a drag or scroll interaction, starting with NONE at zero.
 */
using UnityEngine;

public enum DRAG_STATE
{
    NONE = 0,
    DRAGGING,
    SCROLLING,
    STARTSNAP,
	SNAPPING,
	DROP,
}
