/*
 * Turns a card's action id into what a unit does in battle. Create binds the id to its card and
 * looks up a time cost. Play then sets the owner's motion and queues effect, damage, buff or heal
 * events on EventManager, with damage and most buffs delayed by fractions or multiples of
 * UIBattle.turnMotionTime. Damage amounts come from the card's value and go to the owner's current
 * targetUnit.
 */
using UnityEngine;

public class CardAction
{
    public UICard card;

    public string id;
    /// <summary>
    /// Time cost from GetActionTime: 1 for Idle and physical attacks, 0 otherwise.
    /// </summary>
    public int time;

    public static CardAction Create(UICard parent, string actionId)
    {
        CardAction action = new CardAction();
        action.card = parent;

        action.id = actionId;
        action.time = GetActionTime(actionId);

        return action;
    }

    /// <summary>
    /// Returns false and queues nothing for an id with no case, so callers can tell unknown actions
    /// apart; every known id returns true.
    /// </summary>
    public bool Play(UIUnit owner)
    {
        switch (id)
        {
            case "Idle":
                owner.SetMotion(UnitMotion.Idle);
                break;

            case "Attack":
                owner.SetMotion(UnitMotion.Attack);
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Attack, owner, 0, 0f));
                EventManager.instance.AriseEvent(DamageEvent.Create(new Damage(DamageType.Normal, owner, card.value), owner.targetUnit, UIBattle.turnMotionTime));
                break;
            case "Smash":
                owner.SetMotion(UnitMotion.Smash);
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Smash, owner, 0, 0f));
                EventManager.instance.AriseEvent(DamageEvent.Create(new Damage(DamageType.Critical, owner, card.value), owner.targetUnit, UIBattle.turnMotionTime));
                break;
            case "WeakAttack":
                owner.SetMotion(UnitMotion.Attack);
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.WeakAttack, owner, 0, 0f));
                // This Damage gets an extra argument of 2, the same number Buff sets as the
                // ContinuousDamage duration.
                EventManager.instance.AriseEvent(DamageEvent.Create(new Damage(DamageType.Continuous, owner, card.value, 2), owner.targetUnit, UIBattle.turnMotionTime));
                break;
            case "SidestepAttack":
                owner.SetMotion(UnitMotion.SideAttack);
                // The steps are staggered in time: the Sidestep buff lands at a tenth of
                // turnMotionTime and the critical hit at twice turnMotionTime, so with
                // turnMotionTime 1 that is 0.1 and then 2.
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.SideAttack, owner, 0, 1.5f));
                owner.PlayMotionSound(UnitMotion.SideStep);
                EventManager.instance.AriseEvent(BuffEvent.Create(new Buff(owner, BuffType.Sidestep), owner, UIBattle.turnMotionTime / 10f));
                EventManager.instance.AriseEvent(DamageEvent.Create(new Damage(DamageType.Critical, owner, card.value), owner.targetUnit, UIBattle.turnMotionTime * 2));
                break;

            case "Heal":
                owner.SetMotion(UnitMotion.Buff);
                // The effect shows the amount Commons.ComputeValue derives from max health and
                // card value, while SetHeal is handed the raw card.value.
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Heal, owner, Commons.ComputeValue(owner.maxHealthPoint, card.value), 0f));
                EventManager.instance.AriseEvent(GameEvent.Create(owner, owner.SetHeal, card.value, 0, UIBattle.turnMotionTime / 10f, 0f));
                break;
            case "Sidestep":
                owner.SetMotion(UnitMotion.SideStep);
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.SideStep, owner, 0, 0f));
                // Plain Sidestep applies its buff with no delay argument, unlike the other buffs
                // here.
                EventManager.instance.AriseEvent(BuffEvent.Create(new Buff(owner, BuffType.Sidestep), owner));
                break;
            case "Shield":
                owner.SetMotion(UnitMotion.Buff);
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Shield, owner, 0, 0f));
                EventManager.instance.AriseEvent(BuffEvent.Create(new Buff(owner, BuffType.Shield), owner, UIBattle.turnMotionTime / 10f));
                break;
            case "AttackUp":
                owner.SetMotion(UnitMotion.Buff);
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Buff, owner, card.value, 0f));
                EventManager.instance.AriseEvent(BuffEvent.Create(new Buff(owner, BuffType.AttackUp, card.value), owner, UIBattle.turnMotionTime / 10f));
                break;
            case "Counter":
                owner.SetMotion(UnitMotion.Buff);
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Counter, owner, 0, 0f));
                EventManager.instance.AriseEvent(BuffEvent.Create(new Buff(owner, BuffType.CounterShield), owner, UIBattle.turnMotionTime / 10f));
                break;

            case "Protective":
                owner.SetMotion(UnitMotion.Buff);
                // Computed once so the buff's starting value and the displayed effect number are
                // the same.
                int v = Commons.ComputeValue(owner.maxHealthPoint, card.value);
                EventManager.instance.AriseEvent(BuffEvent.Create(new Buff(owner, BuffType.Protective, v), owner));
                EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Protective, owner, v, 0.3f));
                break;

            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Unknown ids fall to the default and cost 0, the same as skills.
    /// </summary>
    static int GetActionTime(string actionId)
    {
        switch (actionId)
        {
            case "Idle":
                return 1;
            case "Heal":
            case "Sidestep":
            case "Shield":
            case "AttackUp":
            case "Counter":
            case "Protective":
            case "SidestepAttack":
                return 0;
            // 물리공격
            case "Attack":
            case "Smash":
            case "WeakAttack":
                return 1;
            default:
                return 0;
        }
    }
}
