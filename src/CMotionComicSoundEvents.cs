/*
 * Plays motion-comic sound effects and music through public, parameterless methods, one per
 * inspector-assigned clip. Effect methods fire their clip as a one-shot on this object's
 * AudioSource, then set that source's volume from CSoundManager's SFX level. Music methods go
 * through FadeInClip instead: it builds a new GameObject with an AudioFader, fades it in, and
 * fades out the previous fader kept in lastFader. Start first calls CSoundManager.StopMusicAll.
 * Every effect method needs an AudioSource on the same GameObject.
 */
using UnityEngine;

public class CMotionComicSoundEvents : MonoBehaviour {

	//intro news reader
	public AudioClip		News_Reader_01;
	public AudioClip		News_Reader_02;
	public AudioClip		Comic_01_Door;
	public AudioClip		Comic_02_Sparks;
	public AudioClip		Comic_03_Door;
	public AudioClip		Comic_04_Portal;
	public AudioClip		Comic_05_Gunfire;
	public AudioClip		Comic_06_Blood;
	public AudioClip		Comic_07_Portal;
	public AudioClip		Comic_08_Clip;
	public AudioClip		Comic_09_Reload;
	public AudioClip		Comic_10_Fist;
	public AudioClip		Comic_11_Chainsaw;
	/// <summary>
	/// Declared among the effects, but audioMusicCWInGame01 plays it as music through FadeInClip,
	/// like the other CW_In_Game clips.
	/// </summary>
	public AudioClip		CW_In_Game_01;
	public AudioClip		Comic_Strong_Wind;
	public AudioClip		Comic_TV_Off;
	public AudioClip		Comic_War_Ambiant;
	public AudioClip		Comic_Missile_Fly_By;
	public AudioClip		Comic_Explode_With_Metal;
	public AudioClip		Comic_Explode_01;
	public AudioClip		Comic_Explode_02;
	public AudioClip		Comic_Medical_Beeps;
	public AudioClip		Comic_Arm_01;
	public AudioClip		Comic_Arm_02;
	public AudioClip		Comic_High_Tech_Ambiant_01;
	public AudioClip		Comic_High_Tech_Ambiant_02;
	public AudioClip		Monster;
	public AudioClip		Mutant;
	public AudioClip		Rats;
	public AudioClip		Slime;
	public AudioClip		Ghost;
	public AudioClip		Comic_Target_01;
	public AudioClip		Comic_Darkness_01;
	public AudioClip		Comic_Darkness_02;
	public AudioClip		Comic_Darkness_03;
	public AudioClip		Comic_Beeb;
	public AudioClip		Comic_Holster_Shell;
	public AudioClip		Comic_Holster_Pistol;
	public AudioClip		Comic_Gas;
	public AudioClip		Comic_Arm_Grenade;
	public AudioClip		Comic_Clock_Join;
	public AudioClip		Comic_Heart_Beat;
	public AudioClip		CW_In_Game_02;
	public AudioClip		CW_In_Game_03;
	public AudioClip		CW_In_Game_04;

	/// <summary>
	/// Fader made by the latest FadeInClip call, kept so the next call can fade it out. It is null
	/// until the first music method runs.
	/// </summary>
	private AudioFader	lastFader;
	// Use this for initialization
	public void Start () {
		// Unity calls this once before the component's first Update. It stops CSoundManager music
		// whatever the methods below play later.
		CSoundManager.StopMusicAll();
		Debug.Log("Sound Manager Initalised");
	}

	/// <summary>
	/// Crossfade step shared by the music methods. The previous fader, if any, is told to fade out,
	/// then a new GameObject with its own AudioFader is set up for the new clip and told to fade
	/// in. Each call adds one more GameObject to the scene, and this method does not destroy any of
	/// them.
	/// </summary>
	private void FadeInClip(AudioClip clip)
	{
		// Unity's object test is false for both null and destroyed objects. So on the first call,
		// or when the last fader's object has been destroyed, the fade-out is skipped.
		if (lastFader)
		{
			lastFader.FadeOut();
		}
		// clip must be assigned, because clip.name is read on it right after this object is
		// created.
		GameObject newObj = new GameObject();
		// The name appears in the hierarchy. For example, a clip named Theme gives "Sound Fade
		// Theme".
		newObj.name = "Sound Fade " + clip.name;
		// lastFader is replaced here, before Init and FadeIn, so the next call fades out this new
		// fader and not the older one.
		lastFader = newObj.AddComponent<AudioFader>();
		lastFader.Init(clip);
		lastFader.FadeIn();
	}

	/// <summary>
	/// Same pattern for every CW_In_Game track: crossfade through FadeInClip, then set this
	/// object's AudioSource to the music volume.
	/// </summary>
	public void audioCW_In_Game_04() {
		Debug.Log("Play CW_In_Game_04");
		FadeInClip(CW_In_Game_04);
		// The clip goes to the new fader's object, not to this component's source. This line only
		// changes this object's own AudioSource volume.
		this.audio.volume = CSoundManager.MusicVolume;
	}

	public void audioCW_In_Game_03() {
		Debug.Log("Play CW_In_Game_03");
		FadeInClip(CW_In_Game_03);
		this.audio.volume = CSoundManager.MusicVolume;
	}
	
	public void audioCW_In_Game_02() {
		Debug.Log("Play CW_In_Game_02");
		FadeInClip(CW_In_Game_02);
		this.audio.volume = CSoundManager.MusicVolume;
	}

	/// <summary>
	/// Effect pattern used by every method down to audioComic11Chainsaw: PlayOneShot on this
	/// object's AudioSource, then that same source's volume is set to the SFX level after the clip
	/// has started.
	/// </summary>
	public void audioComic_Heart_Beat() {
		Debug.Log("Play Comic_Heart_Beat");
		this.audio.PlayOneShot( Comic_Heart_Beat );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Clock_Join() {
		Debug.Log("Play Comic_Clock_Join");
		this.audio.PlayOneShot( Comic_Clock_Join );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Arm_Grenade() {
		Debug.Log("Play Comic_Arm_Grenade");
		this.audio.PlayOneShot( Comic_Arm_Grenade );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	/// <summary>
	/// The name repeats Comic_ but plays the Comic_Gas field. Callers must use the method name
	/// exactly as written, and the same holds for the other audioComic_Comic_ methods below.
	/// </summary>
	public void audioComic_Comic_Gas() {
		Debug.Log("Play Comic_Gas");
		this.audio.PlayOneShot( Comic_Gas );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Holster_Shell() {
		Debug.Log("Play Comic_Holster_Shell");
		this.audio.PlayOneShot( Comic_Holster_Shell );
		this.audio.volume = CSoundManager.SFXVolume;
	}
	
	public void audioComic_Holster_Pistol() {
		Debug.Log("Play Comic_Holster_Pistol");
		this.audio.PlayOneShot( Comic_Holster_Pistol );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Beeb() {
		Debug.Log("Play Comic_Beeb");
		this.audio.PlayOneShot( Comic_Beeb );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Darkness_01() {
		Debug.Log("Play Comic_Darkness_01");
		this.audio.PlayOneShot( Comic_Darkness_01 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Darkness_02() {
		Debug.Log("Play Comic_Darkness_02");
		this.audio.PlayOneShot( Comic_Darkness_02 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Darkness_03() {
		Debug.Log("Play Comic_Darkness_03");
		this.audio.PlayOneShot( Comic_Darkness_03 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Target_01() {
		Debug.Log("Play Comic_Target_01");
		this.audio.PlayOneShot( Comic_Target_01 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	/// <summary>
	/// The creature methods from here down to audioComic_Rats play fields named without the Comic_
	/// prefix, and their log text says "Play Sound".
	/// </summary>
	public void audioComic_Ghost() {
		Debug.Log("Play Sound Ghost");
		this.audio.PlayOneShot( Ghost );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Slime() {
		Debug.Log("Play Sound Slime");
		this.audio.PlayOneShot( Slime );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Monster() {
		Debug.Log("Play Sound Monster");
		this.audio.PlayOneShot( Monster );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Mutant() {
		Debug.Log("Play Sound Mutant");
		this.audio.PlayOneShot( Mutant );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Rats() {
		Debug.Log("Play Sound Rats");
		this.audio.PlayOneShot( Rats );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	/// <summary>
	/// The ambient clips are also one-shots, so calling again starts another copy on top of one
	/// still playing.
	/// </summary>
	public void audioComic_High_Tech_Ambiant_02() {
		Debug.Log("Play Sound Comic_High_Tech_Ambiant_02");
		this.audio.PlayOneShot( Comic_High_Tech_Ambiant_02 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_High_Tech_Ambiant_01() {
		Debug.Log("Play Sound Comic_High_Tech_Ambiant_01");
		this.audio.PlayOneShot( Comic_High_Tech_Ambiant_01 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_Arm_02() {
		Debug.Log("Play Sound Comic_Arm_02");
		this.audio.PlayOneShot( Comic_Arm_02 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_Arm_01() {
		Debug.Log("Play Sound Comic_Arm_01");
		this.audio.PlayOneShot( Comic_Arm_01 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_Medical_Beeps() {
		Debug.Log("Play Sound Comic_Medical_Beeps");
		this.audio.PlayOneShot( Comic_Medical_Beeps );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_Explode_01() {
		Debug.Log("Play Sound Comic_Explode_01");
		this.audio.PlayOneShot( Comic_Explode_01 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_Explode_02() {
		Debug.Log("Play Sound Comic_Explode_02");
		this.audio.PlayOneShot( Comic_Explode_02 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_Explode_With_Metal() {
		Debug.Log("Play Sound Comic_Explode_With_Metal");
		this.audio.PlayOneShot( Comic_Explode_With_Metal );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_Missile_Fly_By() {
		Debug.Log("Play Sound Comic_Missile_Fly_By");
		this.audio.PlayOneShot( Comic_Missile_Fly_By );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_War_Ambiant() {
		Debug.Log("Play Sound Comic_War_Ambiant");
		this.audio.PlayOneShot( Comic_War_Ambiant );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Comic_TV_Off() {
		Debug.Log("Play Sound Comic_TV_Off");
		this.audio.PlayOneShot( Comic_TV_Off );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic_Strong_Wind() {
		Debug.Log("Play Sound Strong_Wind");
		this.audio.PlayOneShot( Comic_Strong_Wind );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	/// <summary>
	/// The news reader lines are effects too, so they use the SFX volume and not the music volume,
	/// and they do not fade out the current music.
	/// </summary>
	public void audioNewsReader01() {
		Debug.Log("Play Sound News_Reader_01");
		this.audio.PlayOneShot( News_Reader_01 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioNewsReader02() {
		Debug.Log("Play Sound News_Reader_02");
		this.audio.PlayOneShot( News_Reader_02 );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic01Door() {
		Debug.Log("Play Sound Comic_Door_01");
		this.audio.PlayOneShot( Comic_01_Door );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic02Sparks() {
		Debug.Log("Play Sound Comic_02_Sparks");
		this.audio.PlayOneShot( Comic_02_Sparks );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic03Door() {
		Debug.Log("Play Sound Comic_03_Door");
		this.audio.PlayOneShot( Comic_03_Door );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic04Portal() {
		Debug.Log("Play Sound Comic_04_Portal");
		this.audio.PlayOneShot( Comic_04_Portal );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic05Gunfire() {
		Debug.Log("Play Sound Comic_05_Gunfire");
		this.audio.PlayOneShot( Comic_05_Gunfire );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic06Blood() {
		Debug.Log("Play Sound Comic_06_Blood");
		this.audio.PlayOneShot( Comic_06_Blood );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic07Portal() {
		Debug.Log("Play Sound Comic_07_Portal");
		this.audio.PlayOneShot( Comic_07_Portal );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic08Clip() {
		Debug.Log("Play Sound Comic_08_Clip");
		this.audio.PlayOneShot( Comic_08_Clip );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic09Reload() {
		Debug.Log("Play Sound Comic_09_Reload");
		this.audio.PlayOneShot( Comic_09_Reload );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	public void audioComic10Fist() {
		Debug.Log("Play Sound Comic_10_Fist");
		this.audio.PlayOneShot( Comic_10_Fist );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	/// <summary>
	/// This is the last effect method. Every method above it leaves this source at the SFX volume.
	/// </summary>
	public void audioComic11Chainsaw() {
		Debug.Log("Play Sound Comic_11_Chainsaw");
		this.audio.PlayOneShot( Comic_11_Chainsaw );
		this.audio.volume = CSoundManager.SFXVolume;
	}

	// Music
	public void audioMusicCWInGame01() {
		Debug.Log("01 music start");
		FadeInClip(CW_In_Game_01);
		// Any later effect method sets this same source back to the SFX volume.
		this.audio.volume = CSoundManager.MusicVolume;
	}


}
