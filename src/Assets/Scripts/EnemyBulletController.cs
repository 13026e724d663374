/*
 * Moves an enemy bullet along the vector passed to SetDirection, scaled by bulletSpeed per second.
 * The bullet is destroyed as soon as the main camera stops seeing it.
 */
using UnityEngine;

public class EnemyBulletController : MonoBehaviour
{
    private Vector3 direction;
    public float bulletSpeed;

    public void SetDirection(Vector3 dir)
    {
        direction = dir;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += direction * Time.deltaTime * bulletSpeed;
        if (!IsVisible())
        {
            Destroy(gameObject);

        }
    }


    bool IsVisible()
    {
        Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
        // A position lying exactly on the viewport edge counts as not visible.
        return viewPos.x > 0 && viewPos.x < 1 && viewPos.y > 0 && viewPos.y < 1;

    }


}
