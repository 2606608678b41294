/*
 * Runs the headphones power-up. It protects the monkey's head from deadly coconuts until hitLimit
 * hits, swaps sprites as it wears, and blinks on its last hit. While enabled it asks
 * GameController for headphone music and spawns note effects every 0.3 seconds. Disabling it
 * restores the music and hides it. Monkey skips its death check while this component is enabled.
 */
using UnityEngine;

public class Headphones : MonoBehaviour
{
    public SpriteRenderer headphones;
    public AudioClip hitSound;

    public Sprite[] sprites;
    public int hitLimit;
    public GameObject notePrefab;

    int hits;
    bool blinking;

    void Update()
    {
        if (blinking)
        {
            float alpha = Mathf.Abs(Mathf.Sin(Time.time * 5f));
            headphones.color = new Color(1f, 1f, 1f, alpha);
        }
    }

    void OnEnable()
    {
        GameController.Instance.OnHeadphonesActivated();

        blinking = false;
        hits = 0;
        headphones.color = Color.white;
        headphones.gameObject.SetActive(true);
        // Each hit moves one sprite along, so sprites needs at least hitLimit entries.
        headphones.sprite = sprites[0];

        InvokeRepeating("SpawnNote", 0f, 0.3f);
    }

    public void Reset()
    {
        hits = 0;
        blinking = false;
    }

    void OnDisable()
    {
        GameController.Instance.OnHeadphonesDeactivated();

        CancelInvoke("SpawnNote");

        headphones.gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first contact point is checked.
        var contact = collision.contacts[0];
        
        if (contact.collider.CompareTag("Coconut") && contact.otherCollider.CompareTag("Helmet"))
        {
            // Slow coconuts do not wear the headphones down, matching the rule Monkey uses for
            // lethal head hits.
            if (!contact.collider.GetComponent<Coconut>().IsDeadly())
            {
                return;
            }

            hits++;
            SoundManager.Instance.PlaySoundFx(hitSound);

            // With hitLimit 3: hit 1 shows sprite 1, hit 2 starts blinking and shows sprite 2, and
            // hit 3 turns the headphones off.
            if (hits >= hitLimit - 1)
            {
                blinking = true;
            }

            if (hits >= hitLimit)
            {
                enabled = false;
            }
            else
            {
               headphones.sprite = sprites[hits];
            }
        }
    }

    void SpawnNote()
    {
        Recycler.Instance.Spawn(notePrefab, headphones.transform.position + new Vector3(-0.5f, 0.5f, 0f), null);
    }
}
