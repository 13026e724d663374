/*
 * Spawns enemies on a timetable set in the Inspector and defines the serializable data each spawn
 * uses. Each frame the spawner advances its own clock and spawns every EnemyVariation whose
 * spawnTiming has passed, removing it so it fires once. The new EnemyController gets the variation
 * and its move route at once, and its bullet pattern only after burstWaitTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    // 敵の変奏情報のリスト
    [SerializeField]
    public List<EnemyVariation> enemyVariations;

    /// <summary>
    /// Seconds since this spawner first updated. Each spawnTiming is compared against this value.
    /// </summary>
    private float elapsedTime = 0.0f;

    void Update()
    {
        elapsedTime += Time.deltaTime;

        // 各ステージの変奏情報を順番にチェック
        for (int i = 0; i < enemyVariations.Count; i++)
        {
            // ステージごとの変奏情報を取得
            EnemyVariation enemyVariation = enemyVariations[i];

            // 敵をスポーンさせるタイミングが来たら、敵を生成
            if (elapsedTime >= enemyVariation.spawnTiming)
            {
                SpawnEnemy(enemyVariation);
                // 敵を生成した変奏情報はリストから削除
                enemyVariations.RemoveAt(i);
                // Stepping back keeps the entry that shifts into slot i from being skipped.
                // Example: entries timed 1, 1 and 3, checked at an elapsed time of 1.2, spawn the
                // first two and keep the third.
                i--; // 削除したので、インデックスをデクリメント
            }
        }
    }



    /// <summary>
    /// The prefab must carry an EnemyController, because the result of GetComponent is used without
    /// a check.
    /// </summary>
    void SpawnEnemy(EnemyVariation enemyVariation)
    {
        // 敵をインスタンス化
        EnemyController enemyController = Instantiate(enemyVariation.enemyPrefab, enemyVariation.spawnPosition, Quaternion.identity).GetComponent<EnemyController>();

        // 敵に変動情報をセット
        enemyController.currentVariation = enemyVariation;

        // 敵の移動ルートを設定
        enemyController.SetMoveRoute(enemyVariation);


        // 敵の攻撃間隔を計算&&ボスバースト待ち時間-通常弾
        StartCoroutine(DelayedSetBulletPattern(enemyController, enemyVariation));
    }


    // ボスバースト待ち時間-通常弾
    IEnumerator DelayedSetBulletPattern(EnemyController enemyController, EnemyVariation enemyVariation)
    {
        // The enemy may be destroyed during this wait. In that case Unity's null comparison
        // reports it as null, so the pattern is set only on a living enemy.
        yield return new WaitForSeconds(enemyVariation.burstWaitTime);

        // 引数の enemyController が null でないことを確認
        if (enemyController != null)
        {
            // 敵の攻撃ルートを設定
            enemyController.SetBulletPattern(enemyVariation);
        }

    }
}



/// <summary>
/// Marked serializable so that the waypoints array inside EnemyVariation can be edited in the
/// Inspector.
/// </summary>
[System.Serializable]
public class Waypoint
{
    public Vector3 position;  // ウェイポイントの座標
    public float moveDuration;  // ウェイポイントへの移動時間
    public float stopDuration;  // ウェイポイントで一時停止する時間
}

// 敵の変奏情報を保持するクラス
[System.Serializable]
public class EnemyVariation
{
    public GameObject enemyPrefab;   // 敵のプレハブ
    public BulletPattern bulletPattern;  // 弾を撃つ方法
    public MoveRoute moveRoute;  // 移動ルート
    public float spawnTiming;  // 敵を出す時間（経過時間）
    public Vector3 spawnPosition;  // 敵を最初に出す位置
    public GameObject enemyBulletPrefab;  // 敵弾
    public float bulletSpeed;  // 追加: 敵ごとの弾の速度
    /// <summary>
    /// Delay in seconds after the spawn before SpawnEnemy's coroutine sets the bullet pattern.
    /// </summary>
    public float burstWaitTime;
    public float duration; // 追加: Burstの継続時間
    public int hp; // 追加: 敵のHPを設定するフィールド
    public float disappearTime; // 画面外へ退出してから消えるまでの時間

    // ルートごとのプロパティ
    //以下はルート0
    public Vector3 moveDestination; // 移動先の座標
    public float moveDuration; // 移動時間
    // Waypointsの配列
    public Waypoint[] waypoints;

    // Spiral弾の追加情報
    public int spiralBurstCount;
    public float spiralBurstInterval;
    public float spiralAngleStep;
    public int spiralNumDirections;

    // Normal弾の追加情報
    public int burstCount;
    public float burstInterval;
    public float burstCooldown;
    public int wayCount;
    public float waySpreadAngle;

    // レーザーの追加情報
    public GameObject laserBeamPrefab;
    public float laserBeamDuration;

    /// <summary>
    /// Starting with an empty array keeps waypoints non-null, which CopyFrom relies on when it
    /// reads other.waypoints.Length.
    /// </summary>
    public EnemyVariation()
    {
        // 配列の初期化
        waypoints = new Waypoint[0];
    }

    // CopyFromメソッドで値をコピー
    public void CopyFrom(EnemyVariation other)
    {
        // Prefabs and other references end up shared with other. Waypoints, however, are rebuilt
        // as new objects, so editing one variation's route leaves the other unchanged.
        enemyPrefab = other.enemyPrefab;
        bulletPattern = other.bulletPattern;
        moveRoute = other.moveRoute;
        spawnTiming = other.spawnTiming;
        spawnPosition = other.spawnPosition;
        enemyBulletPrefab = other.enemyBulletPrefab;
        bulletSpeed = other.bulletSpeed;
        hp = other.hp;
        burstWaitTime = other.burstWaitTime;
        disappearTime = other.disappearTime;
        moveDestination = other.moveDestination;
        moveDuration = other.moveDuration;

        // Waypoints配列の深いコピー
        waypoints = new Waypoint[other.waypoints.Length];
        for (int i = 0; i < other.waypoints.Length; i++)
        {
            waypoints[i] = new Waypoint();
            waypoints[i].position = other.waypoints[i].position;
            waypoints[i].moveDuration = other.waypoints[i].moveDuration;
            waypoints[i].stopDuration = other.waypoints[i].stopDuration;
        }

        // Burstの設定
        burstCount = other.burstCount;
        burstInterval = other.burstInterval;
        burstCooldown = other.burstCooldown;

        // 扇状ばらまき
        wayCount = other.wayCount;
        waySpreadAngle = other.waySpreadAngle;

        // スパイラル弾の値のコピー
        spiralBurstCount = other.spiralBurstCount;
        spiralBurstInterval = other.spiralBurstInterval;
        spiralAngleStep = other.spiralAngleStep;
        spiralNumDirections = other.spiralNumDirections;

        // Laserのコピー
        laserBeamPrefab = other.laserBeamPrefab;
        laserBeamDuration = other.laserBeamDuration;
        duration = other.duration;


    }
}
