/*
 * When an animator state exits, this tells the object's IAnimatedWindow: Pushed after Hide, Poped
 * after any other state.
 */
using UnityEngine;

public class AnimatedWindowAnimState : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);
		if (animator.GetComponent<IAnimatedWindow>() != null)
		{
			if (stateInfo.IsName("Hide"))
			{
				animator.GetComponent<IAnimatedWindow>().Pushed();
			}
			else
			{
				animator.GetComponent<IAnimatedWindow>().Poped();
			}
		}
	}
}
