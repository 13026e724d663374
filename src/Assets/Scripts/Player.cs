/*
 * Controls the player ship: keyboard movement clamped to a rectangle, paired shots while Z is
 * held, and lives lost on contact with enemy bullets or lasers. Update moves the transform
 * directly, records the resulting position for enemy lasers that aim through GetPreviousPosition,
 * then runs the invincibility blink and expiry. A hit that leaves lives above zero starts a timed
 * invincible period that ignores further hits.
 */
using UnityEngine;


public class Player : MonoBehaviour
{
    private Rigidbody2D rb;
    public GameObject playerBulletPrefab;  // プレハブの参照を追加
    public int lives = 3; // プレイヤーの残機
    public float normalMoveSpeed = 5f; // 通常時の移動速度
    public float slowMoveSpeed = 2f; // SLOW移動時の移動速度
    public float minX = -5f; // X方向の移動可能な範囲の最小値
    public float maxX = 5f; // X方向の移動可能な範囲の最大値
    public float minY = -5f; // Y方向の移動可能な範囲の最小値
    public float maxY = 5f; // Y方向の移動可能な範囲の最大値
    public float bulletSpeed = 10f; // 弾の速度を追加
    public float bulletOffset = 0.5f; // 弾の位置調整用のオフセットを追加
    public float shootInterval = 0.1f; // 弾の発射間隔を追加
    private float lastShootTime;
    private bool isInvincible = false; // 無敵状態かどうかのフラグ
    public float invincibilityDuration = 2f; // 無敵状態の持続時間
    private float invincibilityEndTime; // 無敵状態の終了時間
    public GameObject playerVisual;
    public float blinkInterval = 0.5f; // 点滅する間隔

    private Vector3 previousPosition;

    void Start()
    {
        Debug.Log(lives);
        rb = GetComponent<Rigidbody2D>(); // Rigidbody2D の参照を取得
    }

    void Update()
    {
        // Shift キーが押されている場合はSLOW移動を有効化
        float moveSpeed = (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) ? slowMoveSpeed : normalMoveSpeed;

        // Right wins over left and up over down when both are held. The axes are added separately,
        // so diagonal moves are about 1.41 times faster: 5 units/s becomes about 7.07.
        Vector3 newPosKey = transform.position;
        // キー入力に応じて移動
        if (Input.GetKey(KeyCode.RightArrow))
        {
            newPosKey += Vector3.right * moveSpeed * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            newPosKey += Vector3.left * moveSpeed * Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            newPosKey += Vector3.up * moveSpeed * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            newPosKey += Vector3.down * moveSpeed * Time.deltaTime;
        }

        // X・Y方向の移動範囲を制限
        newPosKey.x = Mathf.Clamp(newPosKey.x, minX, maxX);
        // Clamping after the move keeps the player within minX..maxX and minY..maxY.
        newPosKey.y = Mathf.Clamp(newPosKey.y, minY, maxY);


        // 移動先の座標を代入
        transform.position = newPosKey;


        // z キーが押された場合に弾を発射
        if (Input.GetKey(KeyCode.Z) && Time.time - lastShootTime > shootInterval)
        {
            // The gap must strictly exceed shootInterval, so holding Z fires one pair about every
            // shootInterval, rounded up to frame timing.
            ShootPlayerBullet();
            lastShootTime = Time.time;
        }
        // Recorded after this frame's movement, so it holds the position at the end of the latest
        // update.
        previousPosition = transform.position;

        // 無敵状態の処理
        if (isInvincible)
        {
            // 無敵状態中は点滅させる
            FlashPlayer();


        }
        // 無敵状態のチェック
        UpdateInvincibility();
    }

    public Vector3 GetPreviousPosition()
    {
        return previousPosition;
    }

    void ShootPlayerBullet()
    {
        // 弾のインスタンスを生成し、発射位置から弾を発射
        // プレイヤーの現在の位置と向きを取得
        Vector3 offsetLeft = transform.position + -transform.right * bulletOffset;
        // Bullets spawn bulletOffset to either side along the ship's local right axis and travel
        // along its local up axis. The prefab needs a Rigidbody2D.
        Vector3 offsetRight = transform.position + transform.right * bulletOffset;
        Quaternion rotation = transform.rotation; // プレイヤーの現在の回転値

        // 弾のインスタンスを生成
        GameObject bulletLeft = Instantiate(playerBulletPrefab, offsetLeft, rotation);
        GameObject bulletRight = Instantiate(playerBulletPrefab, offsetRight, rotation);

        // 弾の移動速度を設定
        bulletLeft.GetComponent<Rigidbody2D>().velocity = transform.up * bulletSpeed;
        bulletRight.GetComponent<Rigidbody2D>().velocity = transform.up * bulletSpeed;
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Both branches check isInvincible, so hits taken during invincibility cost no lives.
        if (collision.CompareTag("EnemyBullet") && !isInvincible)
        {
            // 敵の弾に当たったら残機を減らす
            lives--;
            Debug.Log(lives);

            // At zero lives no invincibility starts, so later hits keep lowering lives and call
            // GameOver again.
            if (lives <= 0)
            {
                GameOver();
            }
            else
            {
                // 無敵状態を開始
                StartInvincibility();
            }

        }
        if (collision.CompareTag("LaserBeam") && !isInvincible)
        {
            lives--;
            Debug.Log(lives);

            if (lives <= 0)
            {
                GameOver();
            }
            else
            {
                // 無敵状態を開始
                StartInvincibility();
            }
        }
    }

    // ゲームオーバー時の処理
    void GameOver()
    {
        Debug.Log("Game Over!");
    }

    // 無敵状態を開始
    void StartInvincibility()
    {
        isInvincible = true;
        // A hit at 10 s with a duration of 2 keeps the player invincible until just after 12 s.
        invincibilityEndTime = Time.time + invincibilityDuration;
    }

    // 無敵状態の終了をチェック
    void UpdateInvincibility()
    {
        // The sprite is switched back on here so a blink cannot leave the player hidden when
        // invincibility ends.
        if (isInvincible && Time.time > invincibilityEndTime)
        {
            isInvincible = false;
            // 無敵状態終了時の点滅終了処理
            playerVisual.GetComponent<SpriteRenderer>().enabled = true;


        }
    }


    /// <summary>
    /// Shows the sprite for the first half of each blinkInterval period, based on global time. With
    /// 0.5 s it is shown from 0 to 0.25 s and hidden from 0.25 to 0.5 s.
    /// </summary>
    void FlashPlayer()
    {
        // 無敵状態中は一定間隔で非表示/表示を切り替える
        if (Time.time % blinkInterval < blinkInterval / 2)
        {
            playerVisual.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            playerVisual.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
