/*
 * A player shot that damages an Enemy-tagged collider it touches and then disappears. It also
 * disappears once it leaves the main camera's view.
 */
using UnityEngine;

public class PlayerBullet : MonoBehaviour
{
    public int damage = 1;  // プレイヤーの弾のダメージ値

    void OnTriggerEnter2D(Collider2D other)
    {
        // 衝突したオブジェクトが敵であることを確認
        if (other.CompareTag("Enemy"))
        {
            // 敵のダメージ処理を呼び出し
            EnemyController enemy = other.GetComponent<EnemyController>();
            // The bullet is destroyed on any Enemy-tagged hit, even when that object has no
            // EnemyController.
            if (enemy != null)
            {
                enemy.TakeDamage(damage);
            }

            // 弾を消滅
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        // 弾が画面外に出たら消去
        Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
        // Unlike the enemy bullet's check, a position exactly on the viewport edge still counts as
        // on screen.
        if (viewPos.x < 0 || viewPos.x > 1 || viewPos.y < 0 || viewPos.y > 1)
        {
            Destroy(gameObject);
        }
    }
}
