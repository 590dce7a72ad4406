/*
 * Once the state has played through once and layer 0 is not mid-transition, clears the "isCaught"
 * bool.
 */
using UnityEngine;

public class CaughtState : StateMachineBehaviour
{
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime >= 1 && !animator.IsInTransition(0))
        {
            animator.SetBool("isCaught", false);
        }
    }
}
