/*
 * Persistent singleton that keeps the sound effects, music and alternate control settings in
 * PlayerPrefs and plays audio. Start loads the three flags and mutes the attached AudioSource when
 * music is off. Each setter updates its flag and saves it at once. Effects play as one-shot clips
 * at the world origin and are skipped while effects are disabled.
 */
using UnityEngine;

/// <summary>
/// Sound manager.
/// </summary>
public class SoundManager : MonoBehaviour 
{
	#region Variables

	/// <summary>
	/// Singleton.
	/// </summary>
	public static SoundManager Instance;

	/// <summary>
	/// Music.
	/// </summary>
	private AudioSource audioSource;

	#endregion

	#region Properties

	/// <summary>
	/// Property that states enabling sound fx.
	/// </summary>
	/// <value><c>true</c> if sound fx is enabled; otherwise, <c>false</c>.</value>
	public bool SoundFx {
		get;
		private set;
	}

	/// <summary>
	/// Property that states enabling music.
	/// </summary>
	/// <value><c>true</c> if music is enabled; otherwise, <c>false</c>.</value>
	public bool Music {
		get;
		private set;
	}

	/// <summary>
	/// Gets a value indicating whether use alt control type.
	/// </summary>
	/// <value><c>true</c> if use alt control; otherwise, <c>false</c>.</value>
	public bool AltControl {
		get;
		private set;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Unity Start method.
	/// </summary>
	void Start()
	{
		if (Instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		
		Instance = this;
		
		DontDestroyOnLoad(this.gameObject);
	
		// Missing keys default to effects on, music on and alternate control off. Any stored value
		// other than 1 reads as false.
		SoundFx = PlayerPrefs.GetInt("SoundFx", 1) == 1 ? true : false;
		Music = PlayerPrefs.GetInt("Music", 1) == 1 ? true : false;
		AltControl = PlayerPrefs.GetInt("AltControl", 0) == 1 ? true : false;

		// Requires an AudioSource on the same object, which carries the background music.
		audioSource = GetComponent<AudioSource>();
		audioSource.mute = !Music;
	}

	/// <summary>
	/// Sets the sound fx availability.
	/// </summary>
	/// <param name="enabled">Enabled.</param>
	public void SetSoundFX(bool enabled)
	{
		SoundFx = enabled;

		PlayerPrefs.SetInt("SoundFx", enabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the control type alt or not.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void SetControlType(bool enabled)
	{
		AltControl = enabled;
		
		PlayerPrefs.SetInt("AltControl", enabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the music availability.
	/// </summary>
	/// <param name="enabled">Enabled.</param>
	public void SetMusic(bool enabled)
	{
		Music = enabled;
		// Muting leaves the music playing silently, so re-enabling it makes it audible again
		// without restarting the track.
		audioSource.mute = !Music;
		
		PlayerPrefs.SetInt("Music", enabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Plays the sound fx clip.
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="volume">Volume.</param>
	public void PlaySoundFx(AudioClip clip, float volume = 1f)
	{
		if (SoundFx)
		{
			// While paused at timeScale 0, the scale is set to 1 just for this call and then put
			// back to 0, so the game stays paused.
			if (Time.timeScale == 0f)
			{
				Time.timeScale = 1f;
				AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
				Time.timeScale = 0f;
			}
			else
			{
				AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
			}
		}
	}

	/// <summary>
	/// Plays the background music.
	/// </summary>
	/// <param name="clip">Clip.</param>
	public void PlayBackgroundMusic(AudioClip clip)
	{
		// Replaces any current track and starts the new one from the beginning, even while music
		// is muted.
		audioSource.clip = clip;
		audioSource.Play();
	}

	#endregion
}
