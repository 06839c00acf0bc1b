/*
 * Bad-status codes, compared against a character's integer badstatus, numbered from 1.
 */
using UnityEngine;
enum BAD_STATUS
{
    POISON = 1,
    CHARM = 2,
    BIND = 3
}
