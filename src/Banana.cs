using UnityEngine;

/// <summary>
/// Falling banana that splashes on the ground and leaves a peel where it fell.
/// </summary>
public class Banana : MonoBehaviour
{
    public Transform peelPrefab;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Ground"))
        {
            GameController.Instance.OnBananaSplash();
            Instantiate(peelPrefab, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
