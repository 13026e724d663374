/*
 * Drives one enemy from its EnemyVariation: movement through waypoints and then off to a
 * destination, plus one firing pattern chosen by bulletPattern. SetMoveRoute and SetBulletPattern
 * start coroutines that run side by side on this object. A Straight shot spawns a laser after a
 * delay and keeps it in laserBeamInstance. Update counts down the laser's lifetime, and OnDestroy
 * removes it. Start takes hit points from the variation, and TakeDamage reduces them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ルートの種類
// BulletPattern enum で直進、スパイラル、ホーミングのいずれかを指定

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Start. SetBulletPattern overwrites it, and ShootHomingBullets reads
    /// it for its cooldown.
    /// </summary>
    public EnemyVariation currentVariation;
    private float angle;
    private int currentHP;
    private bool isMoving;  // 移動中かどうかのフラグ
    private Vector3 targetPosition;
    private float moveSpeed;
    private int currentWaypointIndex;
    /// <summary>
    /// Set when a laser is spawned. While it is true, Update counts laserBeamTimer down.
    /// </summary>
    private bool isShootingLaser;
    private float laserBeamTimer;
    private Player player;
    private Vector3 playerPreviousPosition;
    private GameObject laserBeamInstance;



    private void Start()
    {
        // With no variation, HP and the player reference stay unset. The unset player also stops
        // ShootLaserBeam from firing.
        if (currentVariation == null)
        {
            Debug.LogError("currentVariation is null in EnemyController!");
            return;
        }

        if (currentVariation != null)
        {
            currentHP = currentVariation.hp;
            Debug.Log("Enemy HP: " + currentHP);  // デバッグログを追加
        }
        player = FindObjectOfType<Player>();

    }

    private void Update()
    {
        // レーザービームの発射中であれば、プレイヤーに追従させる
        if (isShootingLaser)
        {
            UpdateLaserBeam();
        }

    }

    /// <summary>
    /// Starts movement and firing once, then only waits, forever. Each wait is burstInterval ×
    /// burstCount + burstCooldown, e.g. 0.1 × 5 + 1 = 1.5 s.
    /// </summary>
    IEnumerator BurstRoutine()
    {

        if (currentVariation != null)
        {
            SetMoveRoute(currentVariation);
            SetBulletPattern(currentVariation);
        }

        while (true)
        {
            if (currentVariation != null)
            {
                // 一回のバースト完了後に一定の時間待機
                yield return new WaitForSeconds(currentVariation.burstInterval * currentVariation.burstCount + currentVariation.burstCooldown);
            }
            else
            {
                yield return null;
            }
        }
    }


    // 敵の攻撃ルートを設定する
    public void SetBulletPattern(EnemyVariation variation)
    {
        if (variation == null)
        {
            Debug.LogError("Variation is null in SetBulletPattern method.");
            return;
        }

        currentVariation = variation;

        // Straight fires a delayed laser, while Spiral and Homing start repeating coroutines. Any
        // other value does nothing.
        switch (variation.bulletPattern)
        {
            case BulletPattern.Straight:
                ShootLaserBeam(currentVariation);
                break;
            case BulletPattern.Spiral:
                StartCoroutine(ShootSpiralBullets(variation));
                break;
            case BulletPattern.Homing:
                StartCoroutine(ShootHomingBullets(variation));
                break;
        }
    }




    // 敵の移動ルートを設定する
    public void SetMoveRoute(EnemyVariation variation)
    {
        // Only Waypoints starts movement; any other value leaves the enemy where it is.
        switch (variation.moveRoute)
        {
            case MoveRoute.Waypoints:
                // ウェイポイントに沿った移動
                StartCoroutine(MoveToNextWaypoint(variation));
                break;
        }
    }




    IEnumerator ShootHomingBullets(EnemyVariation variation)
    {

        float endTime = Time.time + variation.duration;
        // The end time is checked only before each cycle, so a cycle that starts in time runs to
        // completion.
        while (Time.time < endTime)
        {
            // Sampled once per cycle, so every burst in the cycle aims at the same point even if
            // the player moves.
            Vector3 playerPosition = FindObjectOfType<Player>().transform.position;

            // Each burst is followed by burstInterval, then the cycle waits burstInterval ×
            // burstCount + burstCooldown more. With interval 0.2, count 3 and cooldown 1, that is
            // 0.6 s of bursts followed by 1.6 s of waiting.
            for (int i = 0; i < variation.burstCount; i++)
            {
                if (variation.wayCount == 1)
                {
                    Vector3 dir = (playerPosition - transform.position).normalized;
                    GameObject bullet = Instantiate(variation.enemyBulletPrefab, transform.position, Quaternion.identity);
                    // 追加: 敵ごとに弾の速度をセット
                    
                    bullet.GetComponent<EnemyBulletController>().bulletSpeed = variation.bulletSpeed;
                    // Speed is set before direction on the bullet's EnemyBulletController, so the
                    // prefab must carry that component.
                    bullet.GetComponent<EnemyBulletController>().SetDirection(dir);
                    
                }
                else
                {
                    for (int j = 0; j < variation.wayCount; j++)
                    {

                        // Spreads wayCount bullets evenly across waySpreadAngle, centred on the
                        // player direction: 3 ways over 30 degrees gives offsets of -15, 0 and 15.
                        // A wayCount of 0 also takes this branch and fires nothing.
                        float angleOffset = (variation.waySpreadAngle / (variation.wayCount - 1)) * j - variation.waySpreadAngle / 2f;
                        Vector3 dir = Quaternion.Euler(0, 0, angleOffset) * (playerPosition - transform.position).normalized;
                        GameObject bullet = Instantiate(variation.enemyBulletPrefab, transform.position, Quaternion.identity);
                        bullet.GetComponent<EnemyBulletController>().bulletSpeed = variation.bulletSpeed;
                        bullet.GetComponent<EnemyBulletController>().SetDirection(dir);
                        
                    }
                }

                // 各 Burst 間の待機
                yield return new WaitForSeconds(variation.burstInterval);
            }

            // BurstInterval_2 の待機
            yield return new WaitForSeconds(currentVariation.burstInterval * currentVariation.burstCount + currentVariation.burstCooldown);
        }

    }


    IEnumerator ShootSpiralBullets(EnemyVariation variation)
    {
        // スパイラル弾 Burst の設定
        int numDirections = variation.spiralNumDirections;
        // One volley covers a full circle: 8 directions puts 45 degrees between bullets.
        float angleStep = 360f / numDirections;

        float lastAngle = 0f;

        float endTime = Time.time + variation.duration;
        while (Time.time < endTime)
        {
            // 弾を横に並べて発射
            for (int i = 0; i < numDirections; i++)
            {
                // 最後の角度に加算してスパイラルにする
                float angle = lastAngle + i * angleStep;

                // スパイラル弾を発射
                ShootSpiralBullet(angle, variation);
            }

            // スパイラル弾 Burst 間の待機
            lastAngle += variation.spiralAngleStep;
            // Keeps the rotation offset within one turn. The check is strict, so 360 itself is
            // kept; the next step of 10 gives 370, which wraps to 10.
            if (lastAngle > 360)
            {
                lastAngle -= 360;
            }

            yield return new WaitForSeconds(variation.spiralBurstInterval);
        }
    }

    void ShootSpiralBullet(float angle, EnemyVariation variation)
    {
        // Rotates the +X axis about Z, so 0 degrees fires right and 90 degrees fires up.
        Vector3 dir = Quaternion.Euler(0, 0, angle) * Vector3.right;
        GameObject bullet = Instantiate(variation.enemyBulletPrefab, transform.position, Quaternion.identity);
        // 追加: 敵ごとに弾の速度をセット
        bullet.GetComponent<EnemyBulletController>().bulletSpeed = variation.bulletSpeed;
        bullet.GetComponent<EnemyBulletController>().SetDirection(dir);
    }





    // Laserの発射
    private void ShootLaserBeam(EnemyVariation variation)
    {
        // Needs both a laser prefab and the player found in Start; otherwise nothing fires.
        if (variation.laserBeamPrefab != null && player != null)
        {
            StartCoroutine(DelayedLaserBeamShoot(variation));
        }


    }



    /// <summary>
    /// Only counts down the laser's lifetime; the beam's position and direction are not changed
    /// here.
    /// </summary>
    private void UpdateLaserBeam()
    {
        // レーザービームのタイマーを更新
        laserBeamTimer -= Time.deltaTime;

        // レーザービームのタイマーが終了したら削除
        if (laserBeamTimer <= 0)
        {
            isShootingLaser = false;
            Destroy(laserBeamInstance);
            Debug.Log("delete");
        }
    }

    IEnumerator DelayedLaserBeamShoot(EnemyVariation variation)
    {
        // The aim is read after burstWaitTime, so it uses the player's position at that moment,
        // not when the pattern began.
        yield return new WaitForSeconds(variation.burstWaitTime);

        // プレイヤーの直前の位置を取得
        playerPreviousPosition = player.GetPreviousPosition();


        // レーザービームの発射
        Vector3 directionToPlayer = (playerPreviousPosition - transform.position).normalized;
        // Only one beam is tracked. A second shot before the first expires replaces this reference
        // and resets the timer.
        laserBeamInstance = Instantiate(variation.laserBeamPrefab, transform.position, Quaternion.identity);
        // Turns the object so its local +X axis points at the aimed position.
        laserBeamInstance.transform.right = directionToPlayer;

        // レーザービームタイマーの設定
        laserBeamTimer = variation.laserBeamDuration;
        isShootingLaser = true;
    }



    /// <summary>
    /// Visits each waypoint in order, moving for moveDuration and pausing for stopDuration. It then
    /// moves to moveDestination and destroys the enemy disappearTime seconds later.
    /// </summary>
    IEnumerator MoveToNextWaypoint(EnemyVariation variation)
    {
        foreach (Waypoint waypoint in variation.waypoints)
        {
            // ウェイポイントへ移動
            yield return MoveToWaypoint(waypoint.position, waypoint.moveDuration);

            // ウェイポイントで一時停止
            yield return new WaitForSeconds(waypoint.stopDuration);
        }

        yield return MoveToWaypoint(variation.moveDestination, variation.moveDuration);

        // 画面外へ退出してから指定時間が経過したら削除
        float disappearEndTime = Time.time + variation.disappearTime;
        while (Time.time < disappearEndTime)
        {
            // 画面外へ退出した後は何もしない
            yield return null;
        }

        Destroy(gameObject);
    }


    IEnumerator MoveToWaypoint(Vector3 targetPosition, float moveTime)
    {
        isMoving = true;

        // 移動距離と移動時間から移動速度を計算
        float distanceToWaypoint = Vector3.Distance(transform.position, targetPosition);
        // moveSpeed is only stored; the movement itself is timed by moveTime through the
        // interpolation below.
        moveSpeed = distanceToWaypoint / moveTime;

        Vector3 startPosition = transform.position; // 移動前の位置
        float elapsedTime = 0f;

        // The loop ends once elapsed time reaches moveTime, and the assignment after it lands
        // exactly on the target. A moveTime of 0 skips the loop and jumps straight there.
        while (elapsedTime < moveTime)
        {
            // 経過時間により補間
            float t = elapsedTime / moveTime;
            // Interpolates by elapsed time from a fixed start point: 4 units over 2 s puts the
            // enemy 2 units along after 1 s.
            transform.position = Vector3.Lerp(startPosition, targetPosition, t);

            // 目標位置に到達したらループを抜ける
            if (t >= 1.0f)
            {
                transform.position = targetPosition;
                break;
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // 移動時間が経過したら目標位置に合わせる
        transform.position = targetPosition;

        isMoving = false;
    }



    /// <summary>
    /// HP can drop below zero; any result at or under zero destroys the enemy.
    /// </summary>
    public void TakeDamage(int damage)
    {
        currentHP -= damage;

        if (currentHP <= 0)
        {
            Destroy(gameObject);
        }
    }

    // 敵が消えたらレーザービームも消す
    private void OnDestroy()
    {
        // Removes the enemy's current laser together with the enemy.
        Destroy(laserBeamInstance);
    }

}
