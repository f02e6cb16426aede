/*
 * Shows the end-of-game result and lets the player share it or leave. SetEndText maps the end-case
 * key to a sharing text key and an art texture, picks win or lose music, and fills the outcome,
 * art and score labels. OnEnable subscribes to Facebook session events that update two permission
 * flags. OnButtonPress reads those flags to decide whether a Facebook press logs in, asks for
 * publish permissions or posts. A Twitter press logs in first and posts once logged in, and both
 * kinds of post use the text chosen by SetEndText.
 */
using System;
using UnityEngine;

public class CEndScreen : CGameScreen
{
	/// <summary>
	/// Localisation key of the text posted to Facebook or Twitter; only SetEndText sets it.
	/// </summary>
	private string msEndScenario;

	/// <summary>
	/// Texture name under Endgame/Textures; only SetEndText sets it.
	/// </summary>
	private string mpEndPrefab;

	public static string screenshotFilename = "someScreenshot.png";

	/// <summary>
	/// Both flags start false and change only in the session handlers added in OnEnable; posting to
	/// Facebook needs both to be true.
	/// </summary>
	private bool _hasPublishPermission;

	private bool _hasPublishActions;

	private GameObject mpBoardPanel;

	private GameObject mpHouseCardObject;

	public UILabel mpSocialMedia;

	public UILabel mpScore;

	/// <summary>
	/// Completion callback for the Facebook post: logs the error if there is one, otherwise logs
	/// the result object.
	/// </summary>
	private void completionHandler(string error, object result)
	{
		if (error != null)
		{
			Debug.LogError(error);
		}
		else
		{
			Prime31.Utils.logObject(result);
		}
	}

	public override void Initialise()
	{
	}

	public void OnEnable()
	{
		CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
		CSoundManager.StopSFXAll();
		// Each handler rereads the session permissions, so after a login or a successful
		// reauthorization the flags match the new session.
		FacebookManager.sessionOpenedEvent += delegate()
		{
			this._hasPublishPermission = FacebookAndroid.getSessionPermissions().Contains("publish_stream");
			this._hasPublishActions = FacebookAndroid.getSessionPermissions().Contains("publish_actions");
		};
		FacebookManager.reauthorizationSucceededEvent += delegate()
		{
			this._hasPublishPermission = FacebookAndroid.getSessionPermissions().Contains("publish_stream");
			this._hasPublishActions = FacebookAndroid.getSessionPermissions().Contains("publish_actions");
		};
		this.mpSocialMedia.text = CLocalisationManager.GetText("SocialMedia_Base", CLocalisationManager.ETextType.EAllText);
	}

	public override void OnButtonPress()
	{
		Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit))
		{
			string name;
			if ((name = raycastHit.collider.gameObject.name) != null)
			{
				if (!(name == "Button_MainMenu"))
				{
					if (!(name == "Button_Replay"))
					{
						if (!(name == "Button_Facebook"))
						{
							if (name == "Button_Twitter")
							{
								if (!TwitterAndroid.isLoggedIn())
								{
									TwitterAndroid.showLoginDialog();
								}
								else
								{
									Debug.Log("End Case = " + CLocalisationManager.GetText(this.msEndScenario, CLocalisationManager.ETextType.EAllText));
									string text = CLocalisationManager.GetText(this.msEndScenario, CLocalisationManager.ETextType.EAllText);
									// Replaces %time in the localised text with
									// CGameManager.mpTime before posting.
									text = text.Replace("%time", CGameManager.mpTime);
									TwitterAndroid.postStatusUpdate(text);
									// The confirmation overlay appears right after the post call,
									// without waiting for any result.
									CUIManager.ShowOverlay("Accept", -1f);
									CUIManager.GetOverlay("Accept").GetComponent<CAcceptOverlay>().SetText(CLocalisationManager.GetText("SocialMedia_Posted", CLocalisationManager.ETextType.EAllText));
								}
							}
						}
						else
						{
							// Each press advances one step. With no valid session it logs in with
							// read permissions only, and with a session lacking either publish
							// permission it asks for them. It posts only when both are held, so
							// the player presses again after each step.
							bool sessionValid = FacebookAndroid.isSessionValid();
							Debug.Log("Is session valid?: " + FacebookAndroid.isSessionValid());
							if (sessionValid)
							{
								if (this._hasPublishPermission && this._hasPublishActions)
								{
									Debug.Log("Publishing");
									string text = CLocalisationManager.GetText(this.msEndScenario, CLocalisationManager.ETextType.EAllText);
									text = text.Replace("%time", CGameManager.mpTime);
									Facebook.instance.postMessage(text, this.completionHandler);
									CUIManager.ShowOverlay("Accept", -1f);
									CUIManager.GetOverlay("Accept").GetComponent<CAcceptOverlay>().SetText(CLocalisationManager.GetText("SocialMedia_Posted", CLocalisationManager.ETextType.EAllText));
								}
								else
								{
									Debug.Log("Re Auth");
									string[] publishPermissions = new string[]
									{
										"publish_stream",
										"publish_actions",
										"manage_friendlists"
									};
									FacebookAndroid.reauthorizeWithPublishPermissions(publishPermissions, FacebookSessionDefaultAudience.Everyone);
								}
							}
							else
							{
								Debug.Log("Logging IN");
								string[] readPermissions = new string[]
								{
									"email",
									"user_birthday"
								};
								FacebookAndroid.loginWithReadPermissions(readPermissions);
							}
						}
					}
					else
					{
						// Replay and Main Menu both enter the menu scene with the same argument.
						CSceneManager.EnterMenuScene(true);
					}
				}
				else
				{
					CSceneManager.EnterMenuScene(true);
				}
			}
		}
	}

	public void SetEndText(string endCase, int score)
	{
		Debug.Log("End Case = " + endCase);
		Transform center = base.transform.FindChild("GUILayer").FindChild("Anchor - Center");
		center.FindChild("Text_Outcome").GetComponent<UILabel>().text = CLocalisationManager.GetText(endCase, CLocalisationManager.ETextType.EAllText);
		// An end case not listed here keeps the previous scenario and texture values and, in the
		// next switch, gets the lose music.
		switch (endCase)
		{
		case "EndGame_Win":
			this.msEndScenario = "SocialMedia_Win";
			this.mpEndPrefab = "endgame_02_win";
			break;
		case "EndGame_Draw":
			this.msEndScenario = "SocialMedia_Draw";
			// Draw reuses the implosion art.
			this.mpEndPrefab = "endgame_04_implosion";
			break;
		case "EndGame_Venom":
			this.msEndScenario = "SocialMedia_Venom";
			this.mpEndPrefab = "endgame_03_venom";
			break;
		case "EndGame_Radiation":
			this.msEndScenario = "SocialMedia_Radiation";
			this.mpEndPrefab = "endgame_01_radiation";
			break;
		case "EndGame_Wounds":
			this.msEndScenario = "SocialMedia_Wounds";
			this.mpEndPrefab = "endgame_06_wounds";
			break;
		case "EndGame_Slime":
			this.msEndScenario = "SocialMedia_Slime";
			this.mpEndPrefab = "endgame_08_slime";
			break;
		case "EndGame_NoWeapon":
			this.msEndScenario = "SocialMedia_NoWeapon";
			this.mpEndPrefab = "endgame_07_no_weapon";
			break;
		case "EndGame_Time":
			this.msEndScenario = "SocialMedia_Time";
			this.mpEndPrefab = "endgame_05_time";
			break;
		case "EndGame_Implosion":
			this.msEndScenario = "SocialMedia_Implosion";
			this.mpEndPrefab = "endgame_04_implosion";
			break;
		}
		switch (endCase)
		{
		case "EndGame_Win":
		case "EndGame_Draw":
			CSoundManager.PlayMusic("Music_Win", true);
			break;
		default:
			CSoundManager.PlayMusic("Music_Lose", true);
			break;
		}
		UITexture endgameArt = center.FindChild("Endgame_Art_Parent/Endgame_Art").gameObject.GetComponent<UITexture>();
		// If nothing is found at that path, or the asset is not a texture, the cast yields null
		// and the art has no texture.
		endgameArt.mainTexture = (Resources.Load("Endgame/Textures/" + this.mpEndPrefab) as Texture);
		// A score of 120, for example, puts "120" where %attemptScore appears in the localised
		// score line.
		this.mpScore.text = CLocalisationManager.GetText("EndGame_Score", CLocalisationManager.ETextType.EAllText).Replace("%attemptScore", score.ToString());
	}
}
