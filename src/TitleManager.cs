using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    public Text playText;
    public Text exitText;
    public Text creditText;
    public GameObject difficultyUI; // 난이도 선택을 위한 UI 오브젝트
    public Text currentDifficultyText; // 현재 난이도 텍스트
    public Text previousDifficultyText; // 이전 난이도 텍스트
    public Text nextDifficultyText; // 다음 난이도 텍스트
    public Text difficultyDescriptionText; // 난이도 설명 텍스트

    // 난이도 리스트
    public string[] difficultyNames;
    public string[] difficultyDescriptions;

    private int currentMenuIndex;
    private int selectedDifficultyIndex; // 선택된 난이도 인덱스
    private bool isDifficultySelected = false;

    void Start()
    {
        UpdateMenuSelection();
        difficultyUI.SetActive(false); // 시작 시 난이도 선택 UI는 비활성화
    }

    void Update()
    {
        if (!isDifficultySelected)
        {
            // Up key input
            if (Input.GetKeyDown(KeyCode.UpArrow) && currentMenuIndex > 0)
            {
                currentMenuIndex--;
                UpdateMenuSelection();
            }
            // Down key input
            else if (Input.GetKeyDown(KeyCode.DownArrow) && currentMenuIndex < 2)
            {
                currentMenuIndex++;
                UpdateMenuSelection();
            }
        }

        // Z key input (select menu)
        if (Input.GetKeyDown(KeyCode.Z))
        {
            if (!isDifficultySelected)
            {
                if (currentMenuIndex == 0)
                {
                    ShowDifficultySelection(); // Play text selected, show difficulty selection
                }
                else if (currentMenuIndex == 1)
                {
                    SceneManager.LoadScene("CreditScene"); // Load CreditScene
                }
                else if (currentMenuIndex == 2)
                {
                    QuitGame(); // Exit
                }
            }
            else
            {
                ConfirmDifficulty(); // Confirm difficulty and start the game
            }
        }

        // Difficulty selection menu navigation
        if (isDifficultySelected)
        {
            // Up key input for difficulty
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                SelectPreviousDifficulty();
            }
            // Down key input for difficulty
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                SelectNextDifficulty();
            }
            // X key input for returning to the previous menu
            else if (Input.GetKeyDown(KeyCode.X))
            {
                HideDifficultySelection();
            }
        }
    }

    void UpdateMenuSelection()
    {
        switch (currentMenuIndex)
        {
            case 0:
                playText.color = Color.yellow;
                creditText.color = Color.white;
                exitText.color = Color.white;
                break;
            case 1:
                playText.color = Color.white;
                creditText.color = Color.yellow;
                exitText.color = Color.white;
                break;
            case 2:
                playText.color = Color.white;
                creditText.color = Color.white;
                exitText.color = Color.yellow;
                break;
        }
    }

    public void ShowDifficultySelection()
    {
        isDifficultySelected = true; // Set difficulty selection mode
        difficultyUI.SetActive(true); // Show difficulty selection UI
        UpdateDifficultyDescription(); // Initialize difficulty description
    }

    public void HideDifficultySelection()
    {
        isDifficultySelected = false; // Return to the main menu
        difficultyUI.SetActive(false); // Hide difficulty selection UI
        currentMenuIndex = 0; // Return to "Play" menu
        UpdateMenuSelection(); // Update menu selection
    }

    public void ConfirmDifficulty()
    {
        // Start the game based on selected difficulty
        StartGame();
    }
    public void StartGame()
    {
        // Reset HP text to default when starting the game
        UIManager uiManager = FindObjectOfType<UIManager>();
        if (uiManager != null)
        {
            uiManager.ResetHPText();
        }

        // Reset boss pattern when starting the game
        BossController boss = FindObjectOfType<BossController>();
        if (boss != null)
        {
            boss.DestroyAllLaserBeams(); // Remove any existing lasers
            boss.ResetBossPattern(); // Reset boss pattern to default
        }

        // Restore time scale when starting the game
        Time.timeScale = 1f;

        // Transition to the scene corresponding to the selected difficulty
        switch (selectedDifficultyIndex)
        {
            case 0:
                SceneManager.LoadScene("GameEasyScene");
                break;
            case 1:
                SceneManager.LoadScene("GameNormalScene");
                break;
            case 2:
                SceneManager.LoadScene("GameHardScene");
                break;
            case 3:
                SceneManager.LoadScene("GameUltimateScene");
                break;
        }
    }

    public void QuitGame()
    {
        // Quit the game
        Application.Quit();
    }

    private void SelectNextDifficulty()
    {
        selectedDifficultyIndex = (selectedDifficultyIndex + 1) % difficultyDescriptions.Length;
        UpdateDifficultyDescription();
    }

    private void SelectPreviousDifficulty()
    {
        selectedDifficultyIndex = (selectedDifficultyIndex - 1 + difficultyDescriptions.Length) % difficultyDescriptions.Length;
        UpdateDifficultyDescription();
    }

    private void UpdateDifficultyDescription()
    {
        currentDifficultyText.text = difficultyNames[selectedDifficultyIndex];
        previousDifficultyText.text = difficultyNames[(selectedDifficultyIndex - 1 + difficultyNames.Length) % difficultyNames.Length];
        nextDifficultyText.text = difficultyNames[(selectedDifficultyIndex + 1) % difficultyNames.Length];
        difficultyDescriptionText.text = difficultyDescriptions[selectedDifficultyIndex];
    }
}
