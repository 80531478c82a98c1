using UnityEngine;

/// <summary>
/// Persistent singleton: one AudioSource for effects, plus one AudioSource for each music track,
/// created per track.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager instance = null;
	AudioSource sfx;


	struct VolumeTweenData {
		public AudioSource source;
		public float totalTime;
		public float currentTime;
		public float startVolume;
		public float targetVolume;

		/// <summary>
		/// Unlike the default ToString, this one hides rather than overrides, so string
		/// concatenation still uses the default.
		/// </summary>
		public string ToString() {
			return "source = " + source + "\nCurrentTime/TotalTime = " + currentTime + "/" + totalTime + 
				"\nStartVolume/TargetVolume = " + startVolume + "/" + targetVolume;
		}
	}

	VolumeTweenData currentMusic;
	VolumeTweenData fadeMusic;

	void Awake () {

		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
			return;    
		}

		sfx = gameObject.AddComponent<AudioSource>();
		sfx.loop = false;
		sfx.playOnAwake = false;

		DontDestroyOnLoad(gameObject);
	}
	

	#region SFX Management

	// Assumes that there is only one AudioSource for all SFXs in scene
	// If it's found that sfx are overlapping, change this and create a new 
	// AudioSource for each sfx as needed
	public void SetMute(bool mute) {
		// Sets the global listener volume, so this mutes music as well as effects.
		if (mute) {
			AudioListener.volume = 0;
		} 
		else {
			AudioListener.volume = 1;
		}
	}

	public void PlaySingleSFX(AudioClip clip, float lowPitchRange = 1f, float highPitchRange = 1f) {
		// Play the clip through audio source
		sfx.pitch = Random.Range(lowPitchRange, highPitchRange);
		sfx.PlayOneShot(clip);
	}

	public void PlayRandomSFX(AudioClip[] clips, float lowPitchRange = 1f, float highPitchRange = 1f)
	{
		// Random.Range with int arguments excludes the upper bound, giving 0..Length-1; an empty
		// array throws.
		int index = Random.Range(0, clips.Length);

		sfx.pitch = Random.Range (lowPitchRange, highPitchRange);
		sfx.PlayOneShot(clips[index]);
	}

	#endregion SFX Management


	#region Music Management

	public void PlayMusic(AudioClip clip, bool forceStart, bool loop = false, float volume = 1f, float crossfadeTime = 0f) {
		
		// Same clip is playing, don't restart it
		if (currentMusic.source != null && currentMusic.source.isPlaying && currentMusic.source.clip == clip && !forceStart) {
			return;
		}

		if (currentMusic.source != null) {
			// The old track moves to fadeMusic; a track still fading there is stopped first.
			StopMusic(crossfadeTime);
		}

		currentMusic = new VolumeTweenData();
		currentMusic.source = gameObject.AddComponent<AudioSource>();
		currentMusic.source.loop = loop;
		currentMusic.source.playOnAwake = false;
		currentMusic.source.clip = clip;
		// Starts silent and fades up to the given volume over crossfadeTime in Update.
		currentMusic.source.volume = 0;
		currentMusic.currentTime = 0;
		currentMusic.totalTime = crossfadeTime;
		currentMusic.startVolume = currentMusic.source.volume;
		currentMusic.targetVolume = volume;
		currentMusic.source.Play();

	}

	public void StopMusic(float fadeTime = 0f) {
		
		if (currentMusic.source == null) {
			return;
		}

		if (fadeMusic.source != null) {
			fadeMusic.source.Stop();
			Destroy(fadeMusic.source);
		}
		fadeMusic = currentMusic;
		currentMusic = new VolumeTweenData();
		
		fadeMusic.currentTime = 0;
		fadeMusic.totalTime = fadeTime;
		fadeMusic.startVolume = fadeMusic.source.volume;
		fadeMusic.targetVolume = 0f;
	}

	void Update() {
		
		if (currentMusic.source != null) {
			// A fade of no time is at its end at once. Example: 0.5s of a 2s fade gives t=0.25.
			float t = currentMusic.totalTime > 0 ? currentMusic.currentTime / currentMusic.totalTime : 1f;
			t = Mathf.Clamp01(t);
			currentMusic.source.volume = Mathf.Lerp(currentMusic.startVolume, currentMusic.targetVolume, t);

			if (currentMusic.currentTime < currentMusic.totalTime) {
				currentMusic.currentTime += Time.deltaTime;
			}
		}

		if (fadeMusic.source != null) {
			float t = fadeMusic.currentTime / fadeMusic.totalTime;
			t = Mathf.Clamp01(t);
			fadeMusic.source.volume = Mathf.Lerp(fadeMusic.startVolume, fadeMusic.targetVolume, t);
			fadeMusic.currentTime += Time.deltaTime;

			// Stops and removes the AudioSource only after the full fade time has passed.
			if (fadeMusic.currentTime > fadeMusic.totalTime) {
				fadeMusic.source.Stop();
				Destroy(fadeMusic.source);
				fadeMusic = new VolumeTweenData();
			}
		}
	}

	#endregion Music Management
}
