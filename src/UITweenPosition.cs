/*
 * Moves a transform's localPosition between from and to along tweenCurve. Reverse subtracts the
 * same curve from to, running back toward from. The reset methods place the transform at the
 * curve's value for time 0 or time 1, and nothing changes without a tweenTransform.
 */
using System.Collections;
using UnityEngine;

public class UITweenPosition : UITweener {
	[Header(" Position")]
	public Transform tweenTransform;
	
	public Vector3 from;
	public Vector3 to;
	
	public override void ResetToBeginning(bool isForward = true) {
		if (tweenTransform != null) {
			if(isForward) {
				tweenTransform.localPosition = from + (to - from) * tweenCurve.Evaluate(0);
			} else {
				tweenTransform.localPosition = to - (to - from) * tweenCurve.Evaluate(0);
			}
		}
	}
	
	public override void ResetToFinishing(bool isForward = true) {
		if (tweenTransform != null) {
			if(isForward) {
				tweenTransform.localPosition = from + (to - from) * tweenCurve.Evaluate(1);
			} else {
				tweenTransform.localPosition = to - (to - from) * tweenCurve.Evaluate(1);
			}
		}
	}
	
	protected override IEnumerator Tween(bool isForward = true) {
		if (tweenTransform != null) {
			// Elapsed time is taken as now minus start rather than summed, so long frames do not
			// stretch the tween. Unscaled mode updates about every 0.01 seconds of real time.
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
					tweenTransform.localPosition = from + diff * rate;
				} else {
					tweenTransform.localPosition = to - diff * rate;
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
