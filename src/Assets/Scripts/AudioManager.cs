/*
 * Keeps one music player alive across scene loads and plays or stops background music by scene
 * name. The first instance to wake becomes the static instance and survives loads. Later copies
 * destroy themselves before subscribing to sceneLoaded, so only the kept instance reacts to loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;  // シングルトンの参照
    private AudioSource audioSource;  // オーディオソースの参照
    public AudioClip bgmClip;  // BGM用のオーディオクリップ

    private void Awake()
    {
        // シングルトンの実装
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject); // シーンが変わっても削除しない
        }
        else
        {
            Destroy(gameObject); // 既に存在している場合はこのオブジェクトを削除
            // Returning here skips the subscription below, so a duplicate never handles scene
            // loads.
            return;
        }

        // AudioSourceコンポーネントを取得
        audioSource = gameObject.GetComponent<AudioSource>();

        // ゲームシーンに切り替わった時にBGMを再生、
        // それ以外のシーンに切り替わった時にBGMを停止
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }


    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Names must match exactly. Each load of one of these four scenes starts bgmClip from the
        // beginning, and any other scene stops it.
        if (scene.name == "GameEasyScene" || scene.name == "GameNormalScene" || scene.name == "GameHardScene" || scene.name == "GameUltimateScene")
        {
            PlayBGM(bgmClip);
        }
        else
        {
            StopBGM();
        }
    }


    // BGMを再生
    public void PlayBGM(AudioClip bgmClip)
    {
        audioSource.clip = bgmClip; // オーディオクリップを設定
        audioSource.loop = false;  // ループ再生を無効にする
        audioSource.Play(); // BGMの再生
    }

    // BGMを停止
    public void StopBGM()
    {
        audioSource.Stop(); // BGMの停止
    }
}
