/*
 * Base queued event: a delegate call bound to an owner object, with a priority, a start delay and
 * a finish delay that EventManager uses for ordering and pacing. Subclasses reuse the delay fields
 * and override Play and ToString. The two Create overloads set either a parameterless callback or
 * one that receives the stored int value.
 */
using UnityEngine;

public class GameEvent {
	private int _priority = 0;
	public int priority {
		get { return _priority; }
		// The setter is protected, so only Create and subclasses set these values.
		protected set { _priority = value; }
	}
	private float _eventDelay = 0;
	public float eventDelay {
		get { return _eventDelay; }
		protected set { _eventDelay = value; }
	}
	private float _finishDelay = 0;
	public float finishDelay {
		get { return _finishDelay; }
		// Seconds EventManager waits after a successful Play before it takes the next event.
		protected set { _finishDelay = value; }
	}
	protected float createTime;
	protected int value = 0;

	private object funcObject = null;
	public Commons.SimpleDelegate func;
	public Commons.IntDelegate intFunc;

	public static GameEvent Create(object obj, Commons.SimpleDelegate evtFunc, 
		                               int prior = 0, float delay = 0, float finDelay = 0) {
		GameEvent evt = new GameEvent ();
		evt.funcObject = obj;
		evt.priority = prior;
		evt.func = evtFunc;
		evt.eventDelay = delay;
		evt.finishDelay = finDelay;
		evt.createTime = Time.time;
		return evt;
	}
	public static GameEvent Create(object obj, Commons.IntDelegate evtFunc, int value,
	                               int prior = 0, float delay = 0, float finDelay = 0) {
		GameEvent evt = new GameEvent ();
		evt.funcObject = obj;
		evt.priority = prior;
		evt.intFunc = evtFunc;
		evt.value = value;
		evt.eventDelay = delay;
		evt.finishDelay = finDelay;
		evt.createTime = Time.time;
		return evt;
	}

	public override string ToString() {
		if (funcObject == null) { return "Null Object Method Call."; }
		if (func != null) {
			return funcObject.ToString() + "-" + func.Method.Name;
		} else if (intFunc != null) {
			return funcObject.ToString() + "-" + intFunc.Method.Name;
		} else {
			return funcObject.ToString() + "-NULL";
		}
	}

	public virtual bool Play() {
		// The event is not ready until createTime plus eventDelay is reached: created at 10.0 with
		// a delay of 0.5, it returns false at 10.3 and plays from 10.5.
		if (eventDelay > 0) {
			if(createTime + eventDelay > Time.time) { return false; }
		}
		// With no owner object the event counts as done without calling anything.
		if (funcObject == null) { return true; }
		if (func != null) { func (); }
		if(intFunc != null) { intFunc(value); }
		return true;
	}

	public bool IsSame(Commons.SimpleDelegate f) {
		// Delegate equality compares target and method; an event without an owner object,
		// including any subclass event, which never sets one, never matches.
		if (funcObject == null) { return false; }
		if (func == f) { return true; }
		return false;
	}
}
