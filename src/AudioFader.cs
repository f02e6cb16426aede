/*
 * Plays one looping clip on a source that Init adds, so Init must come before FadeIn or FadeOut. A
 * fade starts from the current volume, and Update moves it linearly to the target over mfFadeTime;
 * a finished fade-out stops the source and destroys the object.
 */
using UnityEngine;

/// <summary>
/// Plays one music clip on its own source, fading it in to the music volume, or out before
/// destroying its object.
/// </summary>
public class AudioFader : MonoBehaviour
{
	public float mfFadeTime = 1.0f;

	private AudioSource mpSource;

	private float mfStartVolume;

	private float mfTargetVolume;

	private float mfTimer;

	private bool mbFading;

	private bool mbFadingOut;

	public void Init(AudioClip clip)
	{
		mpSource = gameObject.AddComponent<AudioSource>();
		mpSource.clip = clip;
		mpSource.loop = true;
		mpSource.volume = 0.0f;
	}

	public void FadeIn()
	{
		mpSource.volume = 0.0f;
		mpSource.Play();
		StartFade(CSoundManager.MusicVolume, false);
	}

	public void FadeOut()
	{
		StartFade(0.0f, true);
	}

	private void StartFade(float target, bool fadeOut)
	{
		mfStartVolume = mpSource.volume;
		mfTargetVolume = target;
		mfTimer = 0.0f;
		mbFading = true;
		mbFadingOut = fadeOut;
	}

	public void Update()
	{
		if (!mbFading)
		{
			return;
		}

		mfTimer += Time.deltaTime;
		// For example, with mfFadeTime 1 and 0.25 s elapsed on a fade from 0 to 0.8, the volume
		// becomes 0.2.
		float fStep = mfTimer / mfFadeTime;
		if (fStep >= 1.0f)
		{
			fStep = 1.0f;
			mbFading = false;
		}
		mpSource.volume = mfStartVolume + (mfTargetVolume - mfStartVolume) * fStep;

		if (!mbFading && mbFadingOut)
		{
			mpSource.Stop();
			Destroy(gameObject);
		}
	}
}
