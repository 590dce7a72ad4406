/*
 * Drives the ball after a pass. While isChased is set, the ball is a kinematic trigger. With
 * isPass set, it becomes physical and travels toward nearestAttacker at speedBall units per
 * second. If there is no attacker to receive it, a point goes to the defending side and
 * GameController.GameEnd is called with "Defender Win".
 */
using UnityEngine;


public class BallController : MonoBehaviour
{
    public GameObject nearestAttacker;

    [SerializeField]
    private float speedBall;
    public bool isChased;
    public bool isPass;

	// Start is called before the first frame update
	void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isChased)
        {
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<BoxCollider>().isTrigger = true;
        }
        else if (!isChased && isPass)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<BoxCollider>().isTrigger = false;

            if (nearestAttacker != null)
            {
                // MoveTowards never overshoots the target; with speedBall 2 and a 0.016 s frame
                // the ball advances 0.032 units.
                transform.position = Vector3.MoveTowards(transform.position, nearestAttacker.transform.position, speedBall * Time.deltaTime);
                transform.LookAt(nearestAttacker.transform);
            }
            else
            {
                // Update keeps running after GameEnd pauses time, so the visible win panel is what
                // stops the score from being added again on every later frame.
                if (!GameController.gameController.panelMenuWin.activeSelf)
                {
                    // In odd rounds the player attacks (see GameController.Update), so a defender
                    // win scores for the enemy; in even rounds it scores for the player.
                    if (GameController.gameController.roundGame == 1 || GameController.gameController.roundGame == 3 || GameController.gameController.roundGame == 5)
                    {
                        ScoreController.scoreController.enemyScore += 1;
                    }
                    else
                    {
                        ScoreController.scoreController.playerScore += 1;
                    }
                }
                GameController.gameController.GameEnd("Defender Win");
            }
        }
    }
}
