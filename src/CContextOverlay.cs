/*
 * Drives a set of four action buttons whose labels and actions change during play. SetActions
 * animates the shown buttons out, stores the four new actions and starts a timer. Update waits for
 * that timer to run out, then labels each slot and plays its In animation, blanking any slot that
 * holds AT_None. OnButtonPress hands the pressed slot's stored action to CGameManager.DoAction,
 * and OnEntry clears all slots and the timer.
 */
using UnityEngine;

public class CContextOverlay : CGameScreen
{
	private Transform mpButtonParent;

	private GameObject[] mpButtons;

	/// <summary>
	/// Kept in step with mpButtons, so slot i holds the action for Button_(i+1).
	/// </summary>
	private EActionType[] mlActions;

	/// <summary>
	/// Count of leading slots that hold an action, up to the first AT_None; the Out animations and
	/// ResetAllButtons touch only these.
	/// </summary>
	private int mnActionNum;

	/// <summary>
	/// Seconds left before the new actions are shown; zero or less means nothing is pending.
	/// </summary>
	private float mfAnimationOutTimer;

	public override void Initialise()
	{
		Transform guiLayer = base.transform.FindChild("GUILayer");
		this.mpButtonParent = guiLayer.FindChild("Anchor - Right").FindChild("Buttons");
		this.mpButtons = new GameObject[4];
		this.mlActions = new EActionType[4];
		for (int i = 0; i < 4; i++)
		{
			this.mpButtons[i] = this.mpButtonParent.FindChild("Button_" + (i + 1)).gameObject;
		}
	}

	public void OnEnable()
	{
		CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
	}

	public override void OnEntry()
	{
		this.mlActions[0] = EActionType.AT_None;
		this.mlActions[1] = EActionType.AT_None;
		this.mlActions[2] = EActionType.AT_None;
		this.mlActions[3] = EActionType.AT_None;
		this.mfAnimationOutTimer = 0f;
		this.mnActionNum = 0;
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
				// The slots already hold the new actions while the old labels animate out, so a
				// press in that window runs the new action.
				if (!(name == "Button_1"))
				{
					if (!(name == "Button_2"))
					{
						if (!(name == "Button_3"))
						{
							if (name == "Button_4")
							{
								CGameManager.DoAction(this.mlActions[3]);
								return;
							}
						}
						else
						{
							CGameManager.DoAction(this.mlActions[2]);
							return;
						}
					}
					else
					{
						CGameManager.DoAction(this.mlActions[1]);
						return;
					}
				}
				else
				{
					CGameManager.DoAction(this.mlActions[0]);
				}
			}
		}
	}

	private void Update()
	{
		if (this.mfAnimationOutTimer > 0f)
		{
			this.mfAnimationOutTimer -= Time.deltaTime;
			// True only on the frame the timer crosses zero, so the buttons are relabelled once
			// per SetActions call.
			if (this.mfAnimationOutTimer <= 0f)
			{
				for (int i = 0; i < 4; i++)
				{
					Transform buttonText = this.mpButtons[i].transform.FindChild("Text_Button");
					if (this.mlActions[i] == EActionType.AT_None)
					{
						buttonText.GetComponent<UILabel>().text = string.Empty;
					}
					else
					{
						this.mpButtons[i].GetComponent<Animation>().Play("Button_" + (i + 1) + "_In");
						// The enum's integer value indexes mActionNameLookup to get the
						// localisation key for the label.
						buttonText.GetComponent<UILabel>().text = CLocalisationManager.GetText(CGameManager.mActionNameLookup[(int)this.mlActions[i]], CLocalisationManager.ETextType.EAllText);
					}
				}
			}
		}
	}

	public void SetActions(EActionType eType1, EActionType eType2, EActionType eType3, EActionType eType4)
	{
		for (int i = 0; i < this.mnActionNum; i++)
		{
			this.mpButtons[i].GetComponent<Animation>().Play("Button_" + (i + 1) + "_Out");
		}
		// The wait is the first button's default clip length plus 0.1 s when slot 0 was showing an
		// action, otherwise just 0.1 s; for example, a 0.5 s clip gives 0.6 s.
		this.mfAnimationOutTimer = ((this.mlActions[0] != EActionType.AT_None) ? this.mpButtons[0].GetComponent<Animation>().clip.length : 0f) + 0.1f;
		this.mlActions[0] = eType1;
		this.mlActions[1] = eType2;
		this.mlActions[2] = eType3;
		this.mlActions[3] = eType4;
		this.mnActionNum = -1;
		// For example, actions (A, B, AT_None, C) give mnActionNum 2, although Update still labels
		// and animates C in the fourth slot.
		for (int j = 0; j < 4; j++)
		{
			if (this.mlActions[j] == EActionType.AT_None)
			{
				this.mnActionNum = j;
				break;
			}
		}
		if (this.mnActionNum == -1)
		{
			this.mnActionNum = 4;
		}
	}

	public void ResetAllButtons()
	{
		for (int i = 0; i < this.mnActionNum; i++)
		{
			// Poses each counted button at the first frame of its In clip without playing it.
			this.mpButtons[i].SampleAnimation(this.mpButtons[i].animation["Button_" + (i + 1) + "_In"].clip, 0f);
		}
	}
}
