/*
 * Runs the penalty scene. On start it places a ball at a random spot inside the fences. It then
 * counts a timer down, and when the timer runs out it shows the menu with "Game Over" and pauses.
 * The singleton is also used by MovementController to show "Player Win". PlayAgain and ExitGame
 * clear PlayerPrefs before reloading Game or quitting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PenaltyController : MonoBehaviour
{
    public static PenaltyController penaltyController;
    [SerializeField]
    private GameObject prefabBall;
    [SerializeField]
    private GameObject groundAttacker;
    [SerializeField]
    private GameObject groundDefender;
    [SerializeField]
    private GameObject leftFence;
    [SerializeField]
    private GameObject rightFence;
    [SerializeField]
    private GameObject topFence;
    [SerializeField]
    private GameObject bottomFence;
    public GameObject panelMenu;
    public Text textTitleMenu;
    public Text textTimer;
    [SerializeField]
    private float timer;

    private void Awake()
    {
        if (penaltyController == null)
        {
            penaltyController = this;
        }
        else if (penaltyController != this)
        {
            Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale is global and may have been left at 0 by an earlier pause.
        Time.timeScale = 1f;
        GameObject ball = Instantiate(prefabBall);
        // x and z are random between the fence positions divided by 10, for example fences at -20
        // and 20 give x in -2..2. y lifts the ball by half its scale so it rests on the attacker
        // ground.
        ball.transform.localPosition = new Vector3(Random.Range(leftFence.transform.localPosition.x, rightFence.transform.localPosition.x) / 10, groundAttacker.transform.localPosition.y + (ball.transform.localScale.y / 2), Random.Range(bottomFence.transform.localPosition.z, topFence.transform.localPosition.z) / 10);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer counts down in scaled time; once it reaches zero, the menu is shown again
        // every frame and time stays at 0.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            panelMenu.SetActive(true);
            textTitleMenu.text = "Game Over";
            Time.timeScale = 0f;
        }
        // The timer is rounded for display, so 4.6 shows 5 and a slightly negative final value
        // shows 0.
        textTimer.text = Mathf.RoundToInt(timer).ToString();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Unlike the other quit paths in this document, Escape here quits without clearing
            // PlayerPrefs.
            Application.Quit();
        }
    }

    public void PlayAgain()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Game");
    }

    public void ExitGame()
    {
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }
}
