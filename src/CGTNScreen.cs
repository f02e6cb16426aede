using UnityEngine;
using System.Collections;

/// <summary>
/// Splash screen that moves to the main menu on a key press or after mfDisplayDuration seconds.
/// </summary>
public class CGTNScreen : CGameScreen 
{
	public float mfLockedDuration = 0.0f;
	
	public bool mbAllowSkip = true;
	
	public float mfDisplayDuration = 3.0f;

	private float mfDeltaCounter;
	
	public override void Initialise ()
	{
		CSoundManager.PlayMusic("Music_Title", true);
	}
	
	public void OnEnable()
	{
		// Runs on every show, so the lock window and the mfDisplayDuration wait restart each time.
		mfDeltaCounter = 0.0f;
		StartCoroutine("TriggerGTNScreen");
	}
	
	private void Update()
	{
		mfDeltaCounter += Time.deltaTime;
		// A skip only counts once mfLockedDuration seconds have passed since the screen was shown.
		if(Input.anyKeyDown && mbAllowSkip && mfDeltaCounter >= mfLockedDuration)
		{
			CUIManager.SetActiveScreen("MainMenu", 0.5f, 1.0f);	
		}
	}
	
	private IEnumerator TriggerGTNScreen()
	{	
		yield return new WaitForSeconds(mfDisplayDuration);
		CUIManager.SetActiveScreen("MainMenu", 0.5f, 1.0f);	
	}
}
