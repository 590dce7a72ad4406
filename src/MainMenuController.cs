using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Saved round, scores and AR setting are wiped on quit, so the next launch starts
            // fresh.
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }
    }
}
