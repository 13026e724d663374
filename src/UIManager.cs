/*
 * Loads a clear scene once a timer runs out, mirrors the player's lives in an HP label, and loads
 * a game-over scene when lives reach zero. Each frame it parses the number back out of the label
 * to detect a change, so the label must keep the "HP: " prefix format that UpdateHPText writes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public Text hpText;
    public Player player;
    /// <summary>
    /// Seconds of play, counted in scaled time, before the clear scene loads.
    /// </summary>
    public float gameTime = 60f;

    private float elapsedTime = 0f;

    void Start()
    {
        player = FindObjectOfType<Player>();
        UpdateHPText();
    }

    void Update()
    {
        elapsedTime += Time.deltaTime;

        // Game cleared once gameTime has elapsed
        if (elapsedTime >= gameTime)
        {
            GameClear();
        }

        if (player != null && !string.IsNullOrEmpty(hpText.text))
        {
            // Strips the prefix to recover the shown count; e.g. "HP: 2" parses to 2.
            if (int.TryParse(hpText.text.Replace("HP: ", ""), out int currentHP))
            {
                if (player.lives != currentHP)
                {
                    UpdateHPText();
                }

                if (player.lives <= 0)
                {
                    GameOver();
                }
            }
            else
            {
                Debug.LogError("Failed to parse HP text as integer: " + hpText.text);
            }
        }

        // ESC key input
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void UpdateHPText()
    {
        hpText.text = "HP: " + player.lives;
    }

    void GameClear()
    {
        SceneManager.LoadScene("GameClearScene");
    }

    void GameOver()
    {
        SceneManager.LoadScene("GameOverScene");
    }

    public void ResetHPText()
    {
        if (player != null)
        {
            player.lives = 3;
            UpdateHPText();
        }
    }
}
