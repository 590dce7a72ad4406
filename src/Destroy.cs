/*
 * Destroys the animated GameObject when the animator leaves the state this behaviour is attached
 * to.
 */
using UnityEngine;

public class Destroy : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }
}
