using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound effects. Clips come from Resources/Sounds by name and play on AudioSources of
/// one object the manager creates and keeps across scenes. One music track plays at a time.
/// </summary>
public static class CSoundManager
{
	private static float mfMusicVolume = 1.0f;

	private static float mfSFXVolume = 1.0f;

	private static GameObject mpSoundObject;

	private static AudioSource mpMusic;

	private static List<AudioSource> mlSFX = new List<AudioSource>();

	/// <summary>
	/// 0 to 1. Sources already playing keep their volume until SetVolumeMusicAll.
	/// </summary>
	public static float MusicVolume
	{
		get { return mfMusicVolume; }
		set { mfMusicVolume = value; }
	}

	public static float SFXVolume
	{
		get { return mfSFXVolume; }
		set { mfSFXVolume = value; }
	}

	/// <summary>
	/// Creates the sound object on first use, and again when it has been destroyed.
	/// </summary>
	private static void CreateSoundObject()
	{
		if (!mpSoundObject)
		{
			mpSoundObject = new GameObject();
			mpSoundObject.name = "CSoundManager";
			Object.DontDestroyOnLoad(mpSoundObject);
			mpMusic = mpSoundObject.AddComponent<AudioSource>();
			mlSFX.Clear();
		}
	}

	private static AudioClip LoadClip(string name)
	{
		return Resources.Load("Sounds/" + name, typeof(AudioClip)) as AudioClip;
	}

	/// <summary>
	/// Replaces the current track. A track of the same name that is still playing goes on as it is.
	/// </summary>
	public static void PlayMusic(string name, bool loop = false)
	{
		CreateSoundObject();
		if (IsMusicPlaying(name))
		{
			return;
		}

		AudioClip pClip = LoadClip(name);
		mpMusic.Stop();
		if (pClip == null)
		{
			Debug.Log("Music not found: " + name);
			return;
		}
		mpMusic.clip = pClip;
		mpMusic.loop = loop;
		mpMusic.volume = mfMusicVolume;
		mpMusic.Play();
	}

	/// <summary>
	/// Stops the music only when the named track is the current one.
	/// </summary>
	public static void StopMusic(string name)
	{
		if (mpSoundObject && mpMusic.clip != null && mpMusic.clip.name == name)
		{
			mpMusic.Stop();
		}
	}

	public static void StopMusicAll()
	{
		if (mpSoundObject)
		{
			mpMusic.Stop();
		}
	}

	public static bool IsMusicPlaying(string name)
	{
		return mpSoundObject && mpMusic.isPlaying && mpMusic.clip != null && mpMusic.clip.name == name;
	}

	/// <summary>
	/// Plays on a free effect source, adding one when all are busy, so effects overlap.
	/// </summary>
	public static void PlaySFX(string name, bool loop = false)
	{
		CreateSoundObject();
		AudioClip pClip = LoadClip(name);
		if (pClip == null)
		{
			Debug.Log("Sound not found: " + name);
			return;
		}

		AudioSource pSource = mlSFX.Find(s => !s.isPlaying);
		if (pSource == null)
		{
			pSource = mpSoundObject.AddComponent<AudioSource>();
			mlSFX.Add(pSource);
		}
		pSource.clip = pClip;
		pSource.loop = loop;
		pSource.volume = mfSFXVolume;
		pSource.Play();
	}

	public static void StopSFXAll()
	{
		if (mpSoundObject)
		{
			foreach (AudioSource pSource in mlSFX)
			{
				pSource.Stop();
			}
		}
	}

	public static void SetVolumeMusicAll(float volume)
	{
		if (mpSoundObject)
		{
			mpMusic.volume = volume;
		}
	}

	public static void SetVolumeSFXAll(float volume)
	{
		if (mpSoundObject)
		{
			foreach (AudioSource pSource in mlSFX)
			{
				pSource.volume = volume;
			}
		}
	}

	/// <summary>
	/// Sets the volume of every button sound in the open scene; screens call it as they show.
	/// </summary>
	public static void SetButtonSFXAll(float volume)
	{
		foreach (UIButtonSound pSound in Object.FindObjectsOfType(typeof(UIButtonSound)))
		{
			pSound.volume = volume;
		}
	}
}
