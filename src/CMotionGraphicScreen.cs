/*
 * Plays a motion comic scene by scene, starting at "Scene 01". Each Next press advances the comic
 * and sound animations together, and Update hides the Next button while the current scene plays.
 * Once "Scene 05" has finished, the Next button reads "Continue" and, like Skip, enters the game
 * scene.
 */
using UnityEngine;

public class CMotionGraphicScreen : CGameScreen 
{
	Camera mpCamera;
	Transform mpMotionComic;
    Transform mpSoundManager;
	string mpCurrentScene;
	int mnScene = 1;
    GameObject mpNextButton, mpSkipButton;

	public override void Initialise() 
	{

	}

    void Awake()
    {
        // Sets up the UI manager for the motion graphic scene as soon as this object wakes.
        CUIManager.Initialise(EScene.S_MotionGraphic);
    }
	public void OnEnable () 
	{
        CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
		mpCamera = GameObject.Find("UI Root (2D)").transform.FindChild("2D Camera").GetComponent<Camera>();

		mpMotionComic = GameObject.Find("Camera").transform.FindChild("Motion Graphic");
		mpNextButton = transform.FindChild("ScreenLayer").FindChild("Anchor - BottomRight").FindChild("Button_NextScene").gameObject;
        mpSkipButton = transform.FindChild("ScreenLayer").FindChild("Anchor - BottomLeft").FindChild("Button_SkipComic").gameObject;


		// Must match the clip that starts the comic, since Update and ChangeScene both test this
		// name; mnScene starts at 1 to agree with it.
		mpCurrentScene = "Scene 01";

        mpSoundManager = GameObject.Find("SoundManager").transform;

        Debug.Log(mpCamera);
	}

	public override void OnButtonPress()
	{
		Debug.Log(mpCamera);
		Ray ray = mpCamera.ScreenPointToRay (Input.mousePosition);
		Debug.Log(mpCamera);
		RaycastHit hit;

		if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
			
			switch(hit.collider.gameObject.name) {
			case "Button_SkipComic":
			
				CSceneManager.EnterGameScene();
				break;
					
			case "Button_NextScene":
                if (mpCurrentScene != "Scene 05")
                {
                    ChangeScene();
                }
                else
                {
                    CSceneManager.EnterGameScene();
                }
					break;

			}
		
		}

		
	}
	
	void Update () 
	{
		if (mpMotionComic.animation.IsPlaying(mpCurrentScene))
		{
			mpNextButton.SetActive(false);
			
		}
		
		else
		{
            if (mpCurrentScene == "Scene 05")
            {
              
                mpNextButton.transform.FindChild("Label").GetComponent<UILabel>().text = "Continue";
                mpSkipButton.SetActive(false);
            }
			mpNextButton.SetActive(true);		
		}
		
	}
	
	void ChangeScene()
	{

		if (!mpMotionComic.animation.IsPlaying(mpCurrentScene))
		{
			mnScene ++;
			// The clip name is built from the counter, e.g. mnScene 2 gives "Scene 02". The same
			// name is played on the comic and on the sound manager so picture and audio stay
			// paired.
			mpMotionComic.animation.Play("Scene 0"+ mnScene); mpSoundManager.animation.Play("Scene 0" + mnScene);
			mpCurrentScene = "Scene 0"+ mnScene.ToString();
		}
		else
			Debug.Log ("Scene is Still Playing");

	}
}
