/*
 * Queued event that applies one buff to one unit once its start delay has passed; Create stamps
 * the creation time and uses priority 0, so EventManager appends it behind earlier events.
 */
using UnityEngine;

public class BuffEvent : GameEvent {
	private Buff buff;
	private UIUnit targetUnit;

	public static BuffEvent Create(Buff b, UIUnit target, float delay = 0) {
		BuffEvent evt = new BuffEvent ();
		evt.buff = b;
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
		if(buff != null) {
			str += buff.bType.ToString ();
		} else {
			str += "None";
		}
		return str;
	}
	/// <summary>
	/// A false return, whether the delay is still running or there is no target, makes EventManager
	/// put the event back in the queue instead of dropping it.
	/// </summary>
	public override bool Play() {
		if (eventDelay > 0) {
			if(createTime + eventDelay > Time.time) { return false; }
		}
		if (targetUnit != null) {
			targetUnit.AddBuff (buff);
			return true;
		}
		return false;
	}
}
