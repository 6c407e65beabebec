using UnityEngine;
using System.Collections;
using GlobalEnums;

/// <summary>
/// Plays the game's sounds and musics (persistent). Inspector: sounds (one clip per enumSound, in its
/// order), musics (one per enumMusic), select_sound (the buttons wait for its length). It plays sounds
/// only while the PlaySound preference is on, and music only while PlayMusic is on.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioClip[] sounds;
	public AudioClip[] musics;
	public AudioClip select_sound;

	private AudioSource soundSource;
	public AudioSource musicSource;

	[HideInInspector]
	public enumMusic currentMusic;

	private static SoundManager _instance;
	public static SoundManager Instance {
		get {
			if(_instance == null)
				_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			return _instance;
		}
	}

	void Awake ()
	{
		if(_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		soundSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
	}

	public void playSound(enumSound sound)
	{
		if(!GlobalVariables.instance.PlaySound.val || (int)sound >= sounds.Length || sounds[(int)sound] == null)
			return;
		soundSource.clip = sounds[(int)sound];
		soundSource.Play();
	}

	/// <summary>Plays that music from its start unless it is already playing; stops the music while PlayMusic is off.</summary>
	public void playMusic(enumMusic music)
	{
		currentMusic = music;
		if(!GlobalVariables.instance.PlayMusic.val || (int)music >= musics.Length)
		{
			musicSource.Stop();
			return;
		}
		if(musicSource.isPlaying && musicSource.clip == musics[(int)music])
			return;
		musicSource.clip = musics[(int)music];
		musicSource.volume = 1f;
		musicSource.Play();
	}

	/// <summary>Fades the current music out over fadeTime seconds, then plays the new one.</summary>
	public void changeMusic(enumMusic music, float fadeTime)
	{
		if(fading != null)
			StopCoroutine(fading);
		fading = StartCoroutine(FadeTo(music, fadeTime));
	}

	private Coroutine fading;

	IEnumerator FadeTo(enumMusic music, float fadeTime)
	{
		float start = musicSource.volume;
		for(float t = 0; t < fadeTime && musicSource.isPlaying; t += Time.deltaTime)
		{
			musicSource.volume = Mathf.Lerp(start, 0, t / fadeTime);
			yield return null;
		}
		musicSource.Stop();
		fading = null;
		playMusic(music);
	}
}
