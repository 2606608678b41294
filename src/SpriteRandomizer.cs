/*
 * Gives its SpriteRenderer a random sprite from the list once at Start, unless the list is empty.
 */
using UnityEngine;

public class SpriteRandomizer : MonoBehaviour
{
    public Sprite[] sprites;

	void Start ()
    {
        if (sprites.Length > 0)
        {
            GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
        }
	}
}
