/*
 * Fires a timed sequence of boss lasers, each preceded by a warning marker placed at the player's
 * position. Update compares the time since level load against two absolute deadlines,
 * nextNoticeTime and nextLaserBeamTime, which come from the current bossVariations entry.
 * ShowNoticeLine stores beamPosition and ShootLaserBeam spawns the beam there, so the beam lands
 * where the player stood when the warning appeared. Each shot advances currentPatternIndex and
 * loads the next entry's deadlines.
 */
using UnityEngine;


public class BossController : MonoBehaviour
{
    [SerializeField]
    public BossVariation[] bossVariations; // ボスの行動パターン

    /// <summary>
    /// Index into bossVariations. Any value at or past the array length means the sequence has
    /// finished.
    /// </summary>
    private int currentPatternIndex; // 現在のパターンのインデックス
    private float nextLaserBeamTime = 0f; // 次のレーザービームの発射時間
    private float nextNoticeTime = 0f; // 次の予兆が出る時間
    /// <summary>
    /// Written by ShowNoticeLine and read by ShootLaserBeam. The beam therefore uses the warning's
    /// position, not where the player is when it fires.
    /// </summary>
    private Vector3 beamPosition; // ビームの発射位置
    private float gameStartTime;


    void Start()
    {
        BossVariation firstPattern = GetCurrentPattern();
        nextLaserBeamTime = firstPattern.startTime;
        nextNoticeTime = firstPattern.noticeTime;
        ResetBossPattern();
    }

    // ボスの行動パターンを更新
    void Update()
    {
        // 現在の時間を取得
        float currentTime = Time.timeSinceLevelLoad;

        // 予兆を出す処理
        if (currentTime >= nextNoticeTime)
        {
            ShowNoticeLine();
        }

        // レーザービームを発射する処理
        if (currentTime >= nextLaserBeamTime)
        {
            ShootLaserBeam();
        }
    }

    // プレイヤーの位置に予兆を表示
    void ShowNoticeLine()
    {
        // ボスの現在のパターンを取得
        BossVariation currentPattern = GetCurrentPattern();

        // 現在のパターンが null の場合は何もしない
        if (currentPattern != null && currentPattern.NoticeLinePrefab != null)
        {
            // プレイヤーの位置を取得
            Vector3 playerPosition = FindObjectOfType<Player>().transform.position;
            beamPosition = new Vector3(playerPosition.x, playerPosition.y, 0);

            // 予兆のプレハブを出す
            GameObject noticeLine = Instantiate(currentPattern.NoticeLinePrefab, beamPosition, Quaternion.identity);


            // 指定の時間が経過したら予兆を消す
            Destroy(noticeLine, nextLaserBeamTime - nextNoticeTime);

            // 次の予兆を表示しないように予兆の時間を先送りする
            nextNoticeTime = nextLaserBeamTime + 1000f;
        }
    }

    // ビームを発射する処理
    void ShootLaserBeam()
    {
        // ボスの現在のパターンを取得
        BossVariation currentPattern = GetCurrentPattern();

        // 現在のパターンが null の場合は何もしない
        if (currentPattern != null && currentPattern.laserBeamPrefab != null)
        {
            // プレイヤーの位置に攻撃のプレハブを出す
            GameObject laserBeamInstance = Instantiate(currentPattern.laserBeamPrefab, beamPosition, Quaternion.identity);

            // 指定の時間が経過したらビームを消す
            Destroy(laserBeamInstance, currentPattern.laserBeamDuration);

            // 行動パターンを進行する
            currentPatternIndex++;

            // ボスの行動パターンを変更したら、新しいパターンを取得して設定
            BossVariation newPattern = GetCurrentPattern();
            // Deadlines are absolute seconds since level load, so a next pattern whose startTime
            // has already passed fires on the following frame. When the array runs out, the
            // deadlines stay unchanged and later calls do nothing. A null laserBeamPrefab leaves
            // the index where it is.
            if (newPattern != null)
            {
                nextLaserBeamTime = newPattern.startTime;
                nextNoticeTime = newPattern.noticeTime;
            }
        }
    }

    // ボスの現在のパターンを取得
    BossVariation GetCurrentPattern()
    {
        if (currentPatternIndex < bossVariations.Length)
        {
            return bossVariations[currentPatternIndex];
        }
        else
        {
            return null;
        }
    }

    // LaserBeamPatternsのリストに新しい行動パターンを追加する
    public void AddLaserBeamPattern()
    {
        // Appends one element that stays null. GetCurrentPattern returns null for it, so reaching
        // it ends the sequence.
        System.Array.Resize(ref bossVariations, bossVariations.Length + 1);

    }
    // LaserBeamPatternsのリストから指定したインデックスの行動パターンを削除する
    public void RemoveLaserBeamPattern(int index)
    {
        // Shifts later entries down one slot, then drops the last slot: removing index 0 from [A,
        // B, C] gives [B, C, C] and then [B, C]. currentPatternIndex is not adjusted.
        for (int i = index; i < bossVariations.Length - 1; i++)
        {
            bossVariations[i] = bossVariations[i + 1];
        }
        System.Array.Resize(ref bossVariations, bossVariations.Length - 1);

    }

    // すべてのLaserBeamを消去する
    public void DestroyAllLaserBeams()
    {
        // Only active objects tagged LaserBeam are found, and Destroy takes effect at the end of
        // the frame.
        GameObject[] laserBeams = GameObject.FindGameObjectsWithTag("LaserBeam");
        foreach (GameObject laserBeam in laserBeams)
        {
            Destroy(laserBeam);
        }
    }

    /// <summary>
    /// Restarts from the first entry. If the array is empty, the previous deadlines are kept.
    /// Because deadlines are absolute, resetting late in the level makes times that have already
    /// passed fire on the next frames.
    /// </summary>
    public void ResetBossPattern()
    {
        currentPatternIndex = 0;
        gameStartTime = Time.time;
        BossVariation firstPattern = GetCurrentPattern();
        if (firstPattern != null)
        {
            nextLaserBeamTime = firstPattern.startTime;
            nextNoticeTime = firstPattern.noticeTime;
        }
    }

    /// <summary>
    /// Inspector-editable settings for one attack. startTime and noticeTime are absolute seconds
    /// since level load, not offsets from the previous attack.
    /// </summary>
    [System.Serializable]
    public class BossVariation
    {
        public GameObject laserBeamPrefab; // 敵の攻撃のプレハブ
        public GameObject NoticeLinePrefab; // 予告予のプレハブ
        public float laserBeamDuration; // 攻撃の発射時間
        public float startTime; // 攻撃時間
        public float noticeTime; // 予兆の出現時間
    }
}
