/*
 * Plays one clip chosen at random from its list through SoundManager, and can do so each time the
 * object is enabled.
 */
using UnityEngine;

public class SoundRandomizer : MonoBehaviour
{
    public AudioClip[] sounds;
    public bool playOnEnable;

    void OnEnable()
    {
        if (playOnEnable)
        {
            Play();
        }
    }

    public void Play()
    {
        Play(1.0f);
    }

    public void Play(float volume)
    {
        if (sounds.Length > 0)
        {
            // Integer Random.Range excludes the upper bound, so the index runs from 0 to Length -
            // 1.
            SoundManager.Instance.PlaySoundFx(sounds[Random.Range(0, sounds.Length)], volume);
        }
    }
}
