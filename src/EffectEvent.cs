/*
 * Queued event that plays a unit's attack, miss or hit feedback: camera shake, sounds, device
 * vibration and a visual effect that carries an optional number. It is created at priority 0 with
 * a start delay, and Play returns false until that delay ends, so EventManager keeps re-queueing
 * it.
 */
using UnityEngine;

public class EffectEvent : GameEvent {
	private UnitMotion effectMotion;
	private UIUnit targetUnit;

	public static EffectEvent Create(UnitMotion motion, UIUnit target, int effValue = 0, float delay = 0) {
		EffectEvent evt = new EffectEvent ();
		evt.effectMotion = motion;
		evt.targetUnit = target;
		evt.value = effValue;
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
		str += effectMotion.ToString ();
		// The number is appended only when positive, so a value of 12 adds (12) and 0 adds
		// nothing.
		if (value > 0) { str += "(" + value + ")"; }
		return str;
	}
	public override bool Play() {
		if (eventDelay > 0) {
			if(createTime + eventDelay > Time.time) { return false; }
		}
		if (targetUnit != null) {
			// Attack-type, Miss and Protect motions all shake the camera, and only Miss and
			// Protect add the miss sound; BaseHit plays its sound without a shake.
			switch(effectMotion) {
			case UnitMotion.BaseHit: SoundManager.instance.Play("dune_player_crash"); break;
			case UnitMotion.Miss: case UnitMotion.Protect:
			case UnitMotion.Attack: case UnitMotion.SideAttack: case UnitMotion.Smash: case UnitMotion.WeakAttack:
				UIFocusCamera.instance.Shake(0.2f);
				if(effectMotion == UnitMotion.Miss || effectMotion == UnitMotion.Protect) {
					SoundManager.instance.Play("dune_miss");
				}
				break;
			case UnitMotion.Hit: case UnitMotion.HitSmash: 
			case UnitMotion.HitWeak: case UnitMotion.HitDoT: 
				UIFocusCamera.instance.Shake(0.2f);
				SoundManager.instance.Play("dune_player_hit");
				// Vibration fires only when the struck unit is a UIPlayer and the sound manager's
				// vibration mute is off.
				if(targetUnit != null && targetUnit is UIPlayer && !SoundManager.instance.vibrationMute) { Handheld.Vibrate(); }
				break;
			default: break;
			}
			if(targetUnit != null) { targetUnit.PlayMotionSound (effectMotion); }
			// The visual comes from the target's own mapping for this motion, and value is passed
			// through to the effect.
			EffectManager.instance.CreateUnitEffect (targetUnit.GetMotionEffect (effectMotion), targetUnit, value);
			return true;
		}
		return false;
	}
}
