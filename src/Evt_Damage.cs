/*
 * Damage bundles a type, the dealing unit and a base and a secondary amount. DamageEvent queues
 * one Damage against a target and, after any start delay, hands it to the target's SetDamage.
 */
using UnityEngine;

public struct Damage {
	public UIUnit ownerUnit;
	public DamageType dmgType;
	public int value;
	public int subValue;
	
	public Damage(DamageType dType, UIUnit owner, int v, int sv = 0) {
		dmgType = dType;
		ownerUnit = owner;
		value = v;
		subValue = sv;
	}
	public int GetDamage() {
		// Needs ownerUnit set, because the owner turns the base value into a random amount.
		return ownerUnit.GetRandomDamage (value);
	}
}

public class DamageEvent : GameEvent {
	private Damage damage;
	private UIUnit targetUnit;

	public static DamageEvent Create(Damage dmg, UIUnit target, float delay = 0) {
		DamageEvent evt = new DamageEvent ();
		// Damage is a struct, so the event keeps its own copy of the values passed in.
		evt.damage = dmg;
		evt.targetUnit = target;
		evt.priority = 0;
		evt.eventDelay = delay;
		evt.finishDelay = 0;
		evt.createTime = Time.time;
		return evt;
	}
	public override string ToString() {
		string str = string.Empty;
		
		if (targetUnit != null) {
			str = targetUnit.unitName + "-";
		} else {
			str = "Non Target-";
		}
		str += damage.dmgType.ToString ();
		if(damage.value > 0) { str += "=" + damage.value; }
		return str;
	}
	public override bool Play() {
		if (eventDelay > 0) {
			if(createTime + eventDelay > Time.time) { return false; }
		}
		if (targetUnit != null) {
			targetUnit.SetDamage (damage);
			return true;
		}
		return false;
	}
}
