/*
 * Builds each scene's objects in code and wires them as the scripts expect. Install makes Build
 * the engine's scene loader and registers three card prefabs. Build empties smRoots, then one
 * scene builder makes its roots through Root (inactive and recorded) and its screens through
 * Screen<T> (inactive children of the 2D camera). Build then activates the recorded roots in
 * creation order, so no script wakes before its scene is complete. Screens stay hidden when their
 * root wakes, because each was deactivated itself; a name other than Menu, Comic or Game builds
 * and wakes nothing.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the Menu, Comic and Game scenes and the card prefabs, as the scene files would hold them:
/// screens under "UI Root (2D)/2D Camera" carry their scripts and start hidden, buttons carry
/// colliders, public fields are wired. Widgets the scripts look up by name come from FindChild.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// Screen paths are relative to the screen object, so Center + "Button_Back" names
	/// "GUILayer/Anchor - Center/Button_Back" under it.
	/// </summary>
	const string Center = "GUILayer/Anchor - Center/";

	/// <summary>
	/// Index i names both the picture clip and the cue clip of comic scene i and selects
	/// ComicCues[i], so both arrays need the same length.
	/// </summary>
	static readonly string[] ComicScenes = { "Scene 01", "Scene 02", "Scene 03", "Scene 04", "Scene 05" };

	/// <summary>Seconds each comic scene plays.</summary>
	public const float ComicSceneLength = 3f;

	/// <summary>Sound cues of each comic scene: a music cue, then effects, at their times.</summary>
	static readonly (float time, string cue)[][] ComicCues =
	{
		new[] { (0f, "audioMusicCWInGame01"), (0.5f, "audioNewsReader01"), (2f, "audioComic_Comic_TV_Off") },
		new[] { (0f, "audioCW_In_Game_02"), (1f, "audioComic01Door"), (2f, "audioComic02Sparks") },
		new[] { (0f, "audioCW_In_Game_03"), (1f, "audioComic04Portal"), (2f, "audioComic05Gunfire") },
		new[] { (0f, "audioCW_In_Game_04"), (1f, "audioComic08Clip"), (2f, "audioComic09Reload") },
		new[] { (0f, "audioCW_In_Game_02"), (1f, "audioComic_Darkness_01"), (2f, "audioComic_Heart_Beat") },
	};

	/// <summary>
	/// Static and shared by every Root call; only scene roots go here, since card prefabs are made
	/// through Inactive and are activated in Prefab instead.
	/// </summary>
	static readonly List<GameObject> smRoots = new List<GameObject>();

	/// <summary>Registers the prefabs and lets Application.LoadLevel build scenes here.</summary>
	public static void Install()
	{
		EngineHost.SceneLoader = Build;
		// Both equipment prefabs get the same components and wiring; only their names, and so
		// their resource paths, differ.
		Prefab("Card_Equip_Vertical_Parent", BuildEquipmentCard);
		Prefab("Card_Equip_Horizontal_Parent", BuildEquipmentCard);
		Prefab("Card_House_Parent", BuildHouseCard);
	}

	/// <summary>A card prefab under Prefabs/Cards/, built asleep; its copies wake in the scene.</summary>
	static void Prefab(string name, System.Action<GameObject> build)
	{
		// The prefab is assembled while inactive and activated only after registration, so its
		// components first see it with its children and fields in place.
		GameObject pRoot = Inactive(name);
		build(pRoot);
		EngineHost.RegisterPrefab("Prefabs/Cards/" + name, pRoot);
		pRoot.SetActive(true);
	}

	/// <summary>Builds the scene "Menu", "Comic" or "Game"; its objects wake when it is complete.</summary>
	public static void Build(string scene)
	{
		// The list is static, so without clearing it the previous scene's roots would be activated
		// again along with the new ones.
		smRoots.Clear();
		switch (scene)
		{
			case "Menu": BuildMenu(); break;
			case "Comic": BuildComic(); break;
			case "Game": BuildGame(); break;
		}
		// Activation follows creation order: for Game that is UI Root (2D), then Object_DiceRoll,
		// then SceneStart, so CSceneStart wakes last.
		foreach (GameObject pRoot in smRoots)
		{
			pRoot.SetActive(true);
		}
	}

	static void BuildMenu()
	{
		Transform pCamera = UIRoot();
		// The GTN screen's display time is set on its component before the screen wakes.
		Screen<CGTNScreen>(pCamera, "GTN").GetComponent<CGTNScreen>().mfDisplayDuration = 6.0f;
		Screen<CMainMenuScreen>(pCamera, "MainMenu", "GUILayer/Anchor - Left/Button_Continue", "GUILayer/Anchor - Left/Button_Load",
			"GUILayer/Anchor - Left/Button_NewGame", "GUILayer/Anchor - Left/Button_Options", "GUILayer/Anchor - Left/Button_About",
			"GUILayer/Anchor - Left/Button_Achievements", "GUILayer/Anchor - TopRight/Button_Quit");
		Screen<CDifficultyScreen>(pCamera, "Difficulty", Center + "Button_Easy", Center + "Button_Medium", Center + "Button_Hard", Center + "Button_Cancel");
		// Options, Help, LoadScreen, Confirm and Accept come from shared helpers, so Menu and Game
		// get identical copies.
		Options(pCamera);
		Screen<CAboutScreen>(pCamera, "About", Center + "Button_Credits", Center + "Button_Help", Center + "Button_Back");
		Screen<CCreditsScreen>(pCamera, "Credits", Center + "Button_Back");
		Help(pCamera);
		Load(pCamera);
		Screen<CAchievementScreen>(pCamera, "Achievement", Center + "Button_Back");
		Screen<CLoadingScreen>(pCamera, "Loading");
		Overlays(pCamera);
		SceneStart(EScene.S_Menu);
	}

	static void BuildComic()
	{
		GameObject pCameraRoot = Root("Camera");
		// The pictures and the sound each get their own Animation; both play clips of the same
		// names and length, so the comic scenes run in step.
		Animation pPictures = pCameraRoot.transform.FindChild("Motion Graphic").gameObject.AddComponent<Animation>();

		GameObject pSound = Root("SoundManager");
		CMotionComicSoundEvents pEvents = pSound.AddComponent<CMotionComicSoundEvents>();
		pSound.AddComponent<AudioSource>();
		Animation pCues = pSound.AddComponent<Animation>();
		// Every public AudioClip field of CMotionComicSoundEvents is filled from the resource
		// "Sounds/" plus the field's name, so a new field is wired just by giving it a matching
		// resource.
		foreach (FieldInfo pField in typeof(CMotionComicSoundEvents).GetFields())
		{
			if (pField.FieldType == typeof(AudioClip))
			{
				pField.SetValue(pEvents, Resources.Load("Sounds/" + pField.Name, typeof(AudioClip)));
			}
		}
		for (int i = 0; i < ComicScenes.Length; i++)
		{
			pPictures.AddClip(new AnimationClip { name = ComicScenes[i], length = ComicSceneLength }, ComicScenes[i]);
			// A separate clip carries the events, so the picture clips stay empty; each event
			// calls, by its cue string, a function on the SoundManager object at its time, e.g.
			// scene 1 calls audioNewsReader01 at 0.5 s.
			AnimationClip pClip = new AnimationClip { name = ComicScenes[i], length = ComicSceneLength };
			foreach ((float time, string cue) in ComicCues[i])
			{
				pClip.AddEvent(new AnimationEvent { time = time, functionName = cue });
			}
			pCues.AddClip(pClip, ComicScenes[i]);
		}
		// Both animations start on scene 1 together, so sound and pictures begin in step.
		pPictures.Play(ComicScenes[0]);
		pCues.Play(ComicScenes[0]);

		// The comic's screen is saved active: its Awake sets up the UI for the comic.
		Transform pCamera = UIRoot();
		GameObject pScreen = Screen<CMotionGraphicScreen>(pCamera, "MotionGraphic", "ScreenLayer/Anchor - BottomRight/Button_NextScene",
			"ScreenLayer/Anchor - BottomLeft/Button_SkipComic");
		// The label is set before the screen is reactivated, so it already reads "Next" when the
		// screen wakes.
		pScreen.transform.FindChild("ScreenLayer/Anchor - BottomRight/Button_NextScene/Label").GetComponent<UILabel>().text = "Next";
		// Screen deactivated it; reactivating it under the still-inactive UI root makes it wake
		// together with that root instead of staying hidden.
		pScreen.SetActive(true);
	}

	static void BuildGame()
	{
		Transform pCamera = UIRoot();
		Screen<CGameScreen>(pCamera, "Game");
		Screen<CPauseScreen>(pCamera, "Pause", Center + "Button_Back", Center + "Button_Save", Center + "Button_Options", Center + "Button_Help",
			Center + "Button_Quit");
		Options(pCamera);
		Help(pCamera);
		Load(pCamera);
		// The Equipment screen gets the ten shared card buttons plus Select and BuyReveal at the
		// bottom, twelve colliders; EquipmentSelection gets only the ten.
		Screen<CEquipmentScreen>(pCamera, "Equipment", EquipmentButtons("Button_Select", "Button_BuyReveal"));
		Screen<CEquipmentSelectionScreen>(pCamera, "EquipmentSelection", EquipmentButtons());
		Screen<CCardSelectScreen>(pCamera, "CardSelect", "GUILayer/Anchor - BottomLeft/Button_Back", "GUILayer/Anchor - BottomRight/Button_Continue");
		CEndScreen pEnd = Screen<CEndScreen>(pCamera, "EndGame", Center + "Button_MainMenu", Center + "Button_Replay", Center + "Button_Facebook",
			Center + "Button_Twitter").GetComponent<CEndScreen>();
		// CEndScreen's score and social-media labels are public fields, wired here by path before
		// the screen wakes.
		pEnd.mpSocialMedia = pEnd.transform.FindChild(Center + "Text_SocialMedia").GetComponent<UILabel>();
		pEnd.mpScore = pEnd.transform.FindChild(Center + "Text_Score").GetComponent<UILabel>();
		Screen<CLoadingScreen>(pCamera, "Loading");
		// A bare hidden object without script or button colliders; CGameManager finds it under the
		// 2D camera by this name and toggles its children.
		Hidden(pCamera, "TutorialOverlay");

		Screen<CUIScreen>(pCamera, "UIScreen", "GUILayer/Anchor - Right/Buttons/Button_1", "GUILayer/Anchor - Right/Buttons/Button_2",
			"GUILayer/Anchor - Right/Buttons/Button_3", "GUILayer/Anchor - Right/Buttons/Button_4", "GUILayer/Anchor - TopRight/Button_Pause",
			"GUILayer/Anchor - TopRight/Button_Equipment");
		// The message box gets its script but no button colliders.
		Screen<CMessageBoxOverlay>(pCamera, "MessageBox");
		Overlays(pCamera);

		// The camera's parent is the UI Root (2D) object; the board panel and the house card sit
		// beside the camera, not under it, so they are not screens.
		Transform pUIRoot = pCamera.parent;
		pUIRoot.FindChild("BoardPanel").gameObject.tag = "HideBoard";
		GameObject pHouseCard = pUIRoot.FindChild("Card_House_Parent").gameObject;
		// The in-scene house card gets the same components and wiring as the prefab, through the
		// same builder.
		BuildHouseCard(pHouseCard);
		pHouseCard.tag = "Hideable";

		// CGameManager looks this object up by the name "Object_DiceRoll" to show rolls, so the
		// name and the DiceRoll component on it must stay together.
		GameObject pDice = Root("Object_DiceRoll");
		pDice.AddComponent<DiceRoll>();
		// Each of the four dice objects, two of them the enemy's, gets an Animation and a
		// DiceRoller.
		foreach (string sDie in new[] { "Dice_Ani_01", "Dice_Ani_02", "Dice_Enemy_Ani_01", "Dice_Enemy_Ani_02" })
		{
			GameObject pDie = pDice.transform.FindChild(sDie).gameObject;
			pDie.AddComponent<Animation>();
			pDie.AddComponent<DiceRoller>();
		}
		SceneStart(EScene.S_Game);
	}

	/// <summary>
	/// Returns the ten card-screen paths shared by both equipment screens, then one "Anchor -
	/// Bottom" path per extra name; with no arguments, just the ten.
	/// </summary>
	static string[] EquipmentButtons(params string[] bottom)
	{
		List<string> lButtons = new List<string>
		{
			"EquipmentCards/Anchor - Left/Button_ArrowLeft", "EquipmentCards/Anchor - Right/Button_ArrowRight",
			"EquipmentCards/Anchor - BottomLeft/Button_Cancel", "EquipmentCards/Anchor - BottomRight/Button_Continue"
		};
		foreach (string sType in new[] { "Clothing", "Device", "Gun", "HTH", "Heavy", "Special" })
		{
			lButtons.Add("EquipmentCards/Anchor - Center/Button_" + sType);
		}
		foreach (string sButton in bottom)
		{
			lButtons.Add("EquipmentCards/Anchor - Bottom/" + sButton);
		}
		return lButtons.ToArray();
	}

	static void Options(Transform pCamera)
	{
		GameObject pScreen = Screen<COptionsScreen>(pCamera, "Options", Center + "Dice_Animations/Button_Dice", Center + "Replay_Tutorial/Button_Replay",
			Center + "Button_Back");
		// Adding UISlider to both slider templates is what makes them listable and settable
		// through the host's slide command.
		pScreen.transform.FindChild(Center + "Music/SliderTemplate").gameObject.AddComponent<UISlider>();
		pScreen.transform.FindChild(Center + "SFX/SliderTemplate").gameObject.AddComponent<UISlider>();
		// Each toggle button's On and Off labels get their text.
		foreach (string sToggle in new[] { "Dice_Animations/Button_Dice/", "Replay_Tutorial/Button_Replay/" })
		{
			pScreen.transform.FindChild(Center + sToggle + "Text_On").GetComponent<UILabel>().text = "On";
			pScreen.transform.FindChild(Center + sToggle + "Text_Off").GetComponent<UILabel>().text = "Off";
		}
	}

	static void Help(Transform pCamera)
	{
		Screen<CHelpScreen>(pCamera, "Help", Center + "Button_Back", Center + "Button_Next");
	}

	static void Load(Transform pCamera)
	{
		Screen<CLoadScreen>(pCamera, "LoadScreen", Center + "Button_Save_01", Center + "Button_Save_02", Center + "Button_Save_03", Center + "Button_Back");
	}

	static void Overlays(Transform pCamera)
	{
		// Only the two Overwrite buttons get colliders; their label texts are set next.
		GameObject pConfirm = Screen<CConfirmOverlay>(pCamera, "Confirm", Center + "Overwrite/Button_Yes", Center + "Overwrite/Button_No");
		pConfirm.transform.FindChild(Center + "Overwrite/Button_Yes/Text_Yes").GetComponent<UILabel>().text = "Yes";
		pConfirm.transform.FindChild(Center + "Overwrite/Button_No/Text_No").GetComponent<UILabel>().text = "No";
		Screen<CAcceptOverlay>(pCamera, "Accept", Center + "Button_OK");
	}

	/// <summary>The house card: HouseCard and a collider on the root, its layouts under HouseCard/Room_Card.</summary>
	static void BuildHouseCard(GameObject pRoot)
	{
		HouseCard pCard = pRoot.AddComponent<HouseCard>();
		// The collider sits on the root beside HouseCard, so a raycast hit on a card resolves
		// straight to its HouseCard, as CCardSelectScreen's picking needs.
		pRoot.AddComponent<Collider>();
		Transform pRoom = pRoot.transform.FindChild("HouseCard/Room_Card");
		pRoot.transform.FindChild("HouseCard").gameObject.AddComponent<Animation>();
		pCard.mpCardMonster = pRoom.FindChild("Card_Monster").gameObject;
		pCard.mpCardTrap = pRoom.FindChild("Card_Trap").gameObject;
		pCard.mpCardEmpty = pRoom.FindChild("Card_Empty").gameObject;
		pCard.mpCardBack = pRoom.FindChild("Card_Back").gameObject;
		pCard.mpHighlight = pRoom.FindChild("Highlight_Card").gameObject;
	}

	/// <summary>An equipment card: EquipmentCard and a collider on the root.</summary>
	static void BuildEquipmentCard(GameObject pRoot)
	{
		// The same collider-on-root arrangement as the house card; the number label is wired from
		// Card_Equip/Front.
		EquipmentCard pCard = pRoot.AddComponent<EquipmentCard>();
		pRoot.AddComponent<Collider>();
		pRoot.transform.FindChild("Card_Equip").gameObject.AddComponent<Animation>();
		pCard.mpItemLabel = pRoot.transform.FindChild("Card_Equip/Front/Text/Text_Equipment_Number").GetComponent<UILabel>();
	}

	/// <summary>
	/// Not added to smRoots, so the caller decides when it is activated.
	/// </summary>
	static GameObject Inactive(string name)
	{
		GameObject pObject = new GameObject(name);
		pObject.SetActive(false);
		return pObject;
	}

	/// <summary>A scene root, built asleep and woken when the whole scene stands.</summary>
	static GameObject Root(string name)
	{
		// Recorded so that Build activates it with the rest of the scene.
		GameObject pRoot = Inactive(name);
		smRoots.Add(pRoot);
		return pRoot;
	}

	static Transform UIRoot()
	{
		// Each scene build makes a new UI root whose 2D Camera child receives a Camera component.
		Transform pCamera = Root("UI Root (2D)").transform.FindChild("2D Camera");
		pCamera.gameObject.AddComponent<Camera>();
		return pCamera;
	}

	/// <summary>
	/// The parent is set before deactivation; the object is inactive in itself, so Host's Showing
	/// lists it only after something activates it.
	/// </summary>
	static GameObject Hidden(Transform pParent, string name)
	{
		GameObject pObject = new GameObject(name);
		pObject.transform.parent = pParent;
		pObject.SetActive(false);
		return pObject;
	}

	/// <summary>A hidden screen with its script and a collider on each button at the paths given.</summary>
	static GameObject Screen<T>(Transform pCamera, string name, params string[] buttons) where T : CGameScreen
	{
		// T must derive from CGameScreen; CGameScreen itself serves for the Game screen.
		GameObject pScreen = Hidden(pCamera, name);
		pScreen.AddComponent<T>();
		foreach (string sPath in buttons)
		{
			// Buttons work through colliders: the screens' raycasts hit them by name, and Host's
			// click lists only objects with an enabled collider.
			pScreen.transform.FindChild(sPath).gameObject.AddComponent<Collider>();
		}
		return pScreen;
	}

	static void SceneStart(EScene scene)
	{
		// The scene value is set right after the component is added, while its root is still
		// inactive.
		Root("SceneStart").AddComponent<CSceneStart>().meScene = scene;
	}
}
