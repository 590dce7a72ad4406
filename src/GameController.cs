/*
 * Runs a five-round match: it tracks the round, labels which side the player controls and mirrors
 * ScoreController's scores into UI text. The round and scores survive scene reloads through
 * PlayerPrefs: NextRound saves them with IsPlaying set, and Start reads them back and moves one
 * round forward. GameEnd pauses on a result panel before round 5 and loads the Penalty scene from
 * round 5. A slider snapped to 0 or 1 switches between the Game and AR Scene scenes, and its value
 * is also kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Singleton reached by BallController and EnergyController; any later duplicate destroys its
    /// GameObject.
    /// </summary>
    public static GameController gameController;
    public int roundGame;
    public GameObject attackerWithBall;
    public GameObject panelMenuWin;
    public GameObject buttonNextRound;
	public GameObject buttonPlayAgain;
    [SerializeField]
    protected Slider sliderAR;
    [SerializeField]
    protected AudioSource audio;
    [SerializeField]
    protected AudioClip audioStart;
    [SerializeField]
    protected AudioClip audioEnd;
	public Text textTitleMenuWin;
	public Text textScorePlayer;
	public Text textScoreEnemy;
	public Text textRound;
	public Text textAttacker;
	public Text textDefender;
	public bool isBallChased;
    public bool isRushTime;
    private float currentARValue;

    private void Awake()
	{
        if (gameController == null)
        {
            gameController = this;
        }
        else if (gameController != this)
        {
            Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // PlayerPrefs returns 0 for a missing key, so a fresh start or a start after DeleteAll
        // opens with the slider at 0.
        sliderAR.value = PlayerPrefs.GetFloat("AR Value");
        // This holds the value the scene loaded with; ChangeToAR switches scenes only when the
        // slider moves away from it.
        currentARValue = sliderAR.value;

		if (PlayerPrefs.GetInt("IsPlaying") == 1)
		{
            roundGame = PlayerPrefs.GetInt("RoundGame");
            ScoreController.scoreController.playerScore = PlayerPrefs.GetInt("PlayerScore");
            ScoreController.scoreController.enemyScore = PlayerPrefs.GetInt("EnemyScore");
			// The saved round is the one just finished, so one is added; with no saved data, the
			// inspector value is used.
			roundGame += 1;
		}

        // Time.timeScale is global and GameEnd sets it to 0, so it is restored after every reload.
        Time.timeScale = 1f;

        // Play audio
        if (!audio.isPlaying)
        {
            audio.clip = audioStart;
            audio.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        ChangeToAR();

		// Odd rounds make the player the attacker; even rounds swap the roles.
		if (roundGame == 1 || roundGame == 3 || roundGame == 5)
		{
			textAttacker.text = "Player (Attacker)";
			textDefender.text = "Enemy - AI (Defender)";
		}
		else
		{
			textAttacker.text = "Enemy - AI (Attacker)";
			textDefender.text = "Player (Defender)";
		}

		// The last round offers Play Again instead of Next Round.
		if (roundGame == 5)
		{
            buttonNextRound.SetActive(false);
            buttonPlayAgain.SetActive(true);
        }
		else
		{
            buttonNextRound.SetActive(true);
            buttonPlayAgain.SetActive(false);
        }

        textRound.text = roundGame.ToString();
        textScorePlayer.text = ScoreController.scoreController.playerScore.ToString();
        textScoreEnemy.text = ScoreController.scoreController.enemyScore.ToString();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }
    }

    public void NextRound()
    {
		PlayerPrefs.SetInt("IsPlaying", 1);
        PlayerPrefs.SetInt("RoundGame", roundGame);
        PlayerPrefs.SetInt("PlayerScore", ScoreController.scoreController.playerScore);
        PlayerPrefs.SetInt("EnemyScore", ScoreController.scoreController.enemyScore);
        SceneManager.LoadScene("Game");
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

    private void ChangeToAR()
    {
        // The slider is snapped to 0 or 1 every frame and saved; for example, dragging it to 0.6
        // snaps it to 1, and if the scene loaded at 0 the AR Scene is then loaded.
        if (sliderAR.value <= 0.5f)
        {
            sliderAR.value = 0f;
            PlayerPrefs.SetFloat("AR Value", sliderAR.value);
        }
        else
        {
            sliderAR.value = 1f;
            PlayerPrefs.SetFloat("AR Value", sliderAR.value);
        }

        if (sliderAR.value >= 1f)
        {
            if (sliderAR.value != currentARValue)
            {
                SceneManager.LoadScene("AR Scene");
            }
        }
        else if (sliderAR.value <= 0f)
        {
            if (sliderAR.value != currentARValue)
            {
                SceneManager.LoadScene("Game");
            }
        }
    }

    public void GameEnd(string title)
    {
        // Rounds below 5 pause behind the result panel; round 5 or higher goes straight to the
        // penalty scene without pausing.
        if (roundGame < 5)
        {
            if (!audio.isPlaying)
            {
                audio.clip = audioEnd;
                audio.Play();
            }

            textTitleMenuWin.text = title;
            panelMenuWin.SetActive(true);
            Time.timeScale = 0f;
        }
        else
        {
            SceneManager.LoadScene("Penalty");
        }
    }
}
