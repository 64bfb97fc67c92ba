/*
 * Holds one status effect on a unit: its type, the turn it began, how many turns it lasts, and a
 * value that Use draws down from its starting maxValue.
 */
using UnityEngine;

public class Buff
{
    public UIUnit ownerUnit;
    public BuffType bType;
    public int startTurn;
    public int durationTurn;

    public int maxValue;
    public int value;

    public Buff(UIUnit owner, BuffType t, int v = 0)
    {
        ownerUnit = owner;
        bType = t;
        startTurn = UIBattle.instance.turn;
        durationTurn = 0;
        maxValue = v;
        value = v;

        switch (bType)
        {
            case BuffType.Sidestep:
                break;
            case BuffType.Shield:
                break;
            case BuffType.AttackUp:
                durationTurn = 3;
                break;
            case BuffType.CounterShield:
                break;
            case BuffType.Protective:
                durationTurn = 100;
                break;
            case BuffType.ContinuousDamage:
                durationTurn = 2;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turn the buff ends on; e.g. an AttackUp started on turn 5 lasts 3 turns, so it ends on 8.
    /// Types left at duration 0 end on their start turn.
    /// </summary>
    public int finishTurn
    {
        get
        {
            return startTurn + durationTurn;
        }
    }

    public void Use(int v)
    {
        value -= v;
    }
}
