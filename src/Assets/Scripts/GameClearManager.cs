/*
 * Runs the two-item menu on the game clear screen. The arrow keys move the selection index between
 * 0 and 1, and the selected text turns yellow while the other turns white. Z then either returns
 * to the title or quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameClearManager : MonoBehaviour
{
    public Text returnToTitleText;
    public Text exitText;

    private int currentMenuIndex = 0;

    void Start()
    {
        // ゲームクリア画面のUIを初期化
        UpdateMenuSelection();
    }

    /// <summary>
    /// Up is checked first, so pressing both arrows in one frame only moves up. Z is read
    /// afterwards in the same frame and acts on the updated index.
    /// </summary>
    void Update()
    {
        // 上下キーでメニュー項目を選択
        if (Input.GetKeyDown(KeyCode.UpArrow) && currentMenuIndex > 0)
        {
            currentMenuIndex--;
            UpdateMenuSelection();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) && currentMenuIndex < 1)
        {
            currentMenuIndex++;
            UpdateMenuSelection();
        }

        // zキーでメニュー項目を選択
        if (Input.GetKeyDown(KeyCode.Z))
        {
            if (currentMenuIndex == 0)
            {
                // タイトルに戻る
                ReturnToTitle();
            }
            else if (currentMenuIndex == 1)
            {
                // ゲームを終了
                ExitGame();
            }
        }
    }

    void UpdateMenuSelection()
    {
        // 選択されているメニュー項目の色を変更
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

    /// <summary>
    /// AudioManager.instance must exist here. The music is stopped before TitleScene loads.
    /// </summary>
    public void ReturnToTitle()
    {
        // BGMを停止
        AudioManager.instance.StopBGM();
        // タイトルシーンに戻る
        SceneManager.LoadScene("TitleScene");
    }

    public void ExitGame()
    {
        // ゲームを終了する
        Application.Quit();
    }

}
