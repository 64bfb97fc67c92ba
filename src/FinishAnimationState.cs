/*
 * On state exit, resets the named integer parameter to defaultState, but only while it still holds
 * currState.
 */
using UnityEngine;

public class FinishAnimationState : StateMachineBehaviour
{
	public int defaultState;
	public int currState;
	public string stateName = "State";

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(animator.GetInteger(stateName) == currState)
		{
			animator.SetInteger(stateName, defaultState);
		}
	}
}
