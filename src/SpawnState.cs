/*
 * Sets the animator's isSpawn back to false once this state's clip has played through and no
 * transition is running on layer 0.
 */
using UnityEngine;

public class SpawnState : StateMachineBehaviour
{
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime >= 1.00f && !animator.IsInTransition(0))
        {
            animator.SetBool("isSpawn", false);
        }
    }
}
