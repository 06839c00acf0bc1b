/*
 * Phases of the fusion flow, visible only inside this assembly.
 */
using UnityEngine;

internal enum FUSION_PHASE
    {
    SELECT_BASE,
    SHOW_MIX,
    SELECT_MIX,
    MIX_ANIMATION,
    RESULT,
	INFO1,
	INFO2
    }
