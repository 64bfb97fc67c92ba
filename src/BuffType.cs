/*
 * Defines six named buff kinds, numbered zero to five in declaration order.
 */
using UnityEngine;

public enum BuffType { Sidestep, Shield, AttackUp, CounterShield, Protective, ContinuousDamage }
