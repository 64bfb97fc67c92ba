/*
 * Names five damage kinds, whose integer values follow declaration order from zero.
 */
using UnityEngine;

public enum DamageType
{
    Normal,
    Critical,
    Continuous,
    CounterAttack,
    DoT
}
