/*
 * Loads the title scene when X is pressed on the credits screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditManager : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        // クレジット表示中に特定のキーが押されたらタイトルに戻る
        if (Input.GetKeyDown(KeyCode.X))
        {
            SceneManager.LoadScene("TitleScene");
        }
    }
}
