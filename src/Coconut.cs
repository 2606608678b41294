/*
 * Runs a falling coconut taken from the Recycler pool. It goes back to the pool once it drops
 * below y = -6, and it plays a random hit sound on every collision. On ground contact it may break
 * into two cracked pieces and drop a random bonus. Monkey and Headphones call IsDeadly to decide
 * whether a head hit counts.
 */
using UnityEngine;

public class Coconut : MonoBehaviour
{
    public Transform[] bonuses;

    public AudioClip[] hitSounds;
    public AudioClip splitSound;

    public Transform crackedCoconutPrefab;

    public Material defaultMaterial;

    void Update()
    {
        if (transform.position.y < -6f)
        {
            Recycler.Instance.Recycle(gameObject);
        }
    }

    void OnEnable()
    {
        // Pooled objects are re-enabled rather than created, so each reuse switches physics off
        // and restores the sorting layer and default material.
        GetComponent<Rigidbody2D>().simulated = false;
        GetComponent<SpriteRenderer>().sortingLayerName = "Items";
        ResetMaterial();
    }

    public void ResetMaterial()
    {
        GetComponent<SpriteRenderer>().material = defaultMaterial;
    }

    public bool IsDeadly()
    {
        // Compares squared speed so no square root is needed: above 5 means a speed over about
        // 2.24 units per second.
        return GetComponent<Rigidbody2D>().velocity.sqrMagnitude > 5f;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        SoundManager.Instance.PlaySoundFx(hitSounds[Random.Range(0, hitSounds.Length)]);

        if (collision.collider.tag == "Ground")
        {
            // Random.Range(0f, 100f) at or above 98 gives roughly a 2% split chance per ground
            // hit.
            bool split = (Random.Range(0f, 100f) >= 98f);
            if (split)
            {
                SoundManager.Instance.PlaySoundFx(splitSound);

                GameObject piece1 = Recycler.Instance.Spawn(crackedCoconutPrefab.gameObject, transform.position, null);
                // The two pieces get mirrored impulses, up-left and up-right, so they fly apart
                // from the same spawn point.
                piece1.GetComponent<Rigidbody2D>().AddForce(new Vector2(-5, 5), ForceMode2D.Impulse);
                
                GameObject piece2 = Recycler.Instance.Spawn(crackedCoconutPrefab.gameObject, transform.position, null);
                piece2.GetComponent<Rigidbody2D>().AddForce(new Vector2(5, 5), ForceMode2D.Impulse);

                Instantiate(bonuses[Random.Range(0, bonuses.Length)], transform.position, Quaternion.identity);

                Recycler.Instance.Recycle(gameObject);
            }
        }
    }
}
