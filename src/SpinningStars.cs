/*
 * Plays a dizzy sound once, then each frame moves its children round an ellipse with radii 1 and
 * 0.5, evenly spaced.
 */
using UnityEngine;

public class SpinningStars : MonoBehaviour
{
    public AudioClip dizzySound;

    private float angle; 
    private Vector2 radius;

    void Start ()
    {
        radius = new Vector2(1.0f, 0.5f);

        SoundManager.Instance.PlaySoundFx(dizzySound, 1.0f);
	}
	
	void Update ()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Children sit 2π/childCount apart: with 4 children, the offsets are 0, π/2, π and
            // 3π/2.
            float arg = angle + i * (2 * Mathf.PI / transform.childCount);
            transform.GetChild(i).localPosition = new Vector3(radius.x * Mathf.Cos(arg), radius.y * Mathf.Sin(arg));
        }
        // Advances 3 radians per second whatever the frame rate.
        angle += 3 * Time.deltaTime;
    }
}
