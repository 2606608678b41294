using UnityEngine;

public class BananaSpawner : MonoBehaviour
{
    public Banana bananaPrefab;

    public void SpawnBanana(float gravityScale)
    {
        // Bananas are made with Instantiate, not pooled, because Monkey destroys caught ones.
        Banana banana = Instantiate(bananaPrefab, transform.position, Quaternion.identity);
        banana.GetComponent<Rigidbody2D>().gravityScale = gravityScale;
    }
}
