/*
 * Holds the two running scores in one scene-wide instance. Awake keeps the first instance and
 * destroys the GameObject of any later one.
 */
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    public static ScoreController scoreController;
    public int playerScore;
    public int enemyScore;

    void Awake()
    {
        if (scoreController == null)
        {
            scoreController = this;
        }
        else if (scoreController != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

}
