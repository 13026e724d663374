using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverManager : MonoBehaviour
{
    public Text returnToTitleText;
    public Text exitText;

    private int currentMenuIndex;

    void Start()
    {
        UpdateMenuSelection();
    }

    void Update()
    {
        // Up key input
        if (Input.GetKeyDown(KeyCode.UpArrow) && currentMenuIndex > 0)
        {
            currentMenuIndex--;
            UpdateMenuSelection();
        }
        // Down key input
        else if (Input.GetKeyDown(KeyCode.DownArrow) && currentMenuIndex < 1)
        {
            currentMenuIndex++;
            UpdateMenuSelection();
        }

        // Z key input (select menu)
        if (Input.GetKeyDown(KeyCode.Z))
        {
            if (currentMenuIndex == 0)
            {
                ReturnToTitle();
            }
            else if (currentMenuIndex == 1)
            {
                ExitGame();
            }
        }
    }

    void UpdateMenuSelection()
    {
        switch (currentMenuIndex)
        {
            case 0:
                returnToTitleText.color = Color.yellow;
                exitText.color = Color.white;
                break;
            case 1:
                returnToTitleText.color = Color.white;
                exitText.color = Color.yellow;
                break;
        }
    }

    public void ReturnToTitle()
    {
        // Reset player's lives to 3
        Player player = FindObjectOfType<Player>();
        if (player != null)
        {
            player.lives = 3;
        }

        // Reset HP text to default
        UIManager uiManager = FindObjectOfType<UIManager>();
        if (uiManager != null)
        {
            uiManager.ResetHPText();
        }

        // Reset boss pattern
        BossController boss = FindObjectOfType<BossController>();
        if (boss != null)
        {
            boss.DestroyAllLaserBeams(); // Remove laser beams
            boss.ResetBossPattern(); // Reset boss pattern
        }

        // Restore time scale
        Time.timeScale = 1f;

        // Stop the current BGM
        AudioManager.instance.StopBGM();

        // Return to the title scene
        SceneManager.LoadScene("TitleScene");
    }

    public void ExitGame()
    {
        // Close the game
        Application.Quit();	
    }
}
