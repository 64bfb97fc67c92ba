/*
 * Scales a transform's localScale between from and to along tweenCurve, with reverse running from
 * to back toward from. The reset methods set the curve's value for time 0 or time 1.
 */
using System.Collections;
using UnityEngine;

public class UITweenScale : UITweener {
	[Header(" Scale")]
	public Transform tweenTransform;
	
	public Vector3 from;
	public Vector3 to;
	
	
	public override void ResetToBeginning(bool isForward = true) {
		if (tweenTransform != null) {
			if(isForward) {
				tweenTransform.localScale = from + (to - from) * tweenCurve.Evaluate(0);
			} else {
				tweenTransform.localScale = to - (to - from) * tweenCurve.Evaluate(0);
			}
		}
	}
	
	public override void ResetToFinishing(bool isForward = true) {
		if (tweenTransform != null) {
			if(isForward) {
				tweenTransform.localScale = from + (to - from) * tweenCurve.Evaluate(1);
			} else {
				// With the default linear curve, the reverse end value is from.
				tweenTransform.localScale = to - (to - from) * tweenCurve.Evaluate(1);
			}
		}
	}
	
	protected override IEnumerator Tween(bool isForward = true) {
		if (tweenTransform != null) {
			// Progress is measured against the start time, so the tween ends after duration even
			// when frames are uneven.
			Vector3 diff = to - from;
			float startTime = 0f;
			if (ignoreTimeScale) {
				startTime = Time.unscaledTime;
			} else {
				startTime = Time.time;
			}
			float dt = 0f;
			while (dt < duration) {
				float rate = tweenCurve.Evaluate(dt / duration);
				if(isForward) {
					tweenTransform.localScale = from + diff * rate;
				} else {
					tweenTransform.localScale = to - diff * rate;
				}
				if (ignoreTimeScale) {
					dt = Time.unscaledTime - startTime;
					yield return new WaitForSecondsRealtime(0.01f);
				} else {
					dt = Time.time - startTime;
					yield return null;
				}
			}
		}
	}
}
