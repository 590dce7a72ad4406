/*
 * Counts the round time down, ends the round as a draw at zero, turns rush time on for the last 15
 * seconds, and shows whole seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerController : MonoBehaviour
{
    [SerializeField] protected Animator anim;
    public static TimerController timerController;
    [SerializeField] private Text textTimer;
    public float timer;
    void Awake()
    {
        if (timerController == null)
        {
            timerController = this;
        }
        else if (timerController != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {

    }

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            // Both scores gain a point only while the win panel is inactive. GameEnd is still
            // called every frame the timer stays at or below zero.
            if (GameController.gameController.panelMenuWin.activeSelf == false)
            {
                ScoreController.scoreController.playerScore += 1;
                ScoreController.scoreController.enemyScore += 1;
            }
            GameController.gameController.GameEnd("Draw");

        }

        if(timer > 15)
        {
            // The animator receives the flag before it is updated, so it lags one frame. For
            // example, at 15.0 seconds left the else branch passes the old false.
            anim.SetBool("RushTime", GameController.gameController.isRushTime);
            GameController.gameController.isRushTime = false;
        }
        else
        {
            anim.SetBool("RushTime", GameController.gameController.isRushTime);
            GameController.gameController.isRushTime = true;
            
        }
        // Rounded to the nearest second, so 14.6 shows as "15s".
        textTimer.text = Mathf.RoundToInt(timer).ToString()  + "s";



    }

}
