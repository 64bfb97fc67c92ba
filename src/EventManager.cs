/*
 * A single queue plays GameEvents one at a time from a coroutine that starts on demand. Enqueueing
 * starts the coroutine if none is running. Each pass takes the front event: a successful Play
 * waits its finishDelay, and an event that is not ready goes back in through the same ordering
 * rules. Setting blockEvent pauses playback without dropping any events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoBehaviour {
	private List<GameEvent> eventQueue = new List<GameEvent>();
	public bool blockEvent = false;
	private IEnumerator eventQueueWaiter;

	public static EventManager instance {
		get { 
			// Returns null until GAMEManager exists, so early callers get null.
			if(GAMEManager.instance != null) { return GAMEManager.instance.evtMgr; }
			return null;
		}
	}

	public void AriseEvent(GameEvent evt) {
		EnqueueEvent (evt);
	}

	public void RemoveAllEvent() {
		eventQueue.Clear ();
	}

	private void EnqueueEvent(GameEvent evt) {
		if (evt.priority == 0) {
			// Priority 0 always goes to the back, behind events of every priority.
			eventQueue.Add (evt);
			if(eventQueueWaiter == null) {
				eventQueueWaiter = EventQueueWaiter();
				StartCoroutine(eventQueueWaiter);
			}
		}
		else {
			// Other priorities scan from the back for the nearest event whose priority is at least
			// as high and go right after it, or to the front when there is none. This keeps higher
			// priorities ahead.
			int index = eventQueue.Count;
			// With priorities [2,1,0,0], a new 1 passes both zeros, stops at the 1 and lands at
			// index 2, giving [2,1,1,0,0]; a negative priority stops at the last entry and goes to
			// the back.
			for (int i=index-1; i>=0; i--) {
				if (eventQueue [i].priority >= evt.priority) {
					break;
				}
				index = i;
			}
			eventQueue.Insert (index, evt);
			if(eventQueueWaiter == null) {
				eventQueueWaiter = EventQueueWaiter();
				StartCoroutine(eventQueueWaiter);
			}
		}
	}
	private GameEvent DequeueEvent() {
		if (eventQueue.Count == 0) { return null; }
		GameEvent evt = eventQueue [0];
		eventQueue.RemoveAt (0);
		return evt;
	}

	private IEnumerator EventQueueWaiter() {
		// The first event plays a frame after the coroutine starts, never inside the call that
		// enqueued it.
		yield return null;
		while (eventQueue.Count > 0) {
			if(!blockEvent) {
				GameEvent currEvt = DequeueEvent();
				if(currEvt.Play()) {
					yield return new WaitForSeconds(currEvt.finishDelay);
				} else {
					// A delayed event re-enters by priority, so a priority-0 one moves behind the
					// others, and this branch retries one event per frame.
					EnqueueEvent(currEvt);
					yield return null;
				}
			} else {
				yield return null;
			}
		}
		// Clearing the handle lets the next enqueue start a fresh coroutine.
		eventQueueWaiter = null;
	}

	public void RemoveGameEvent(Commons.SimpleDelegate func) {
		for (int i=0; i<eventQueue.Count; i++) {
			GameEvent evt = eventQueue[i];
			if(evt != null && evt.IsSame(func)) {
				eventQueue.RemoveAt(i);
				// Stepping back keeps the element that shifted into slot i from being skipped.
				i--;
			}
		}
	}
}
