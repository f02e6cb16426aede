using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a row of house cards: the next cards of the deck to look at, or the enemies present, one
/// of which the player picks to fight. Callers set the cards, options and text, then show the
/// screen.
/// </summary>
public class CCardSelectScreen : CGameScreen
{
	public float mfCardSpacing = 300.0f;

	private List<StatsCardBase> mlCards;

	private List<HouseCard> mlCardObjects;

	private HouseCard mpSelected;

	private Transform mpCardParent;

	private GameObject mpBack;

	private GameObject mpContinue;

	private UILabel mpTitle;

	private UILabel mpText;

	private bool mbShowBack;

	private bool mbSelectable;

	private bool mbRequiresSelect;

	private EGameState meExitState;

	public override void Initialise()
	{
		Transform pLayer = transform.FindChild("GUILayer");
		Transform pCenter = pLayer.FindChild("Anchor - Center");

		mpTitle = pCenter.FindChild("Text_Title").GetComponent<UILabel>();
		mpText = pCenter.FindChild("Text_Info").GetComponent<UILabel>();
		mpCardParent = pCenter.FindChild("Card_Nodes");

		mpBack = pLayer.FindChild("Anchor - BottomLeft/Button_Back").gameObject;
		mpContinue = pLayer.FindChild("Anchor - BottomRight/Button_Continue").gameObject;

		mlCards = new List<StatsCardBase>();
		mlCardObjects = new List<HouseCard>();
		meExitState = EGameState.GS_None;
	}

	public void OnEnable()
	{
		CSoundManager.SetButtonSFXAll(CSoundManager.SFXVolume);
	}

	public void CardSelect(List<StatsCardBase> cards)
	{
		mlCards = cards;
	}

	/// <summary>
	/// showBack shows Back; selectable lets a card be picked (it becomes the current combat on
	/// Continue); selectContinue keeps Continue disabled until a card is picked. Leaving the screen
	/// sets exitState unless it is GS_None.
	/// </summary>
	public void SetOptions(bool showBack, bool selectable, bool selectContinue, EGameState exitState)
	{
		mbShowBack = showBack;
		mbSelectable = selectable;
		mbRequiresSelect = selectContinue;
		meExitState = exitState;
	}

	public void SetText(string title, string text)
	{
		mpTitle.text = title;
		mpText.text = text;
	}

	public override void OnEntry()
	{
		mpBack.SetActive(mbShowBack);
		mpContinue.SetActive(true);
		mpContinue.GetComponent<UIButton>().isEnabled = !mbRequiresSelect;

		ReleaseCards();
		mpSelected = null;

		GameObject pPrefab = Resources.Load("Prefabs/Cards/Card_House_Parent") as GameObject;
		for (int i = 0; i < mlCards.Count; i++)
		{
			GameObject pCard = Instantiate(pPrefab) as GameObject;
			// Each card gets its own name so the cards can be told apart.
			pCard.name = "Card_Select_" + (i + 1);
			pCard.transform.parent = mpCardParent;
			pCard.transform.localPosition = new Vector3((i - (mlCards.Count - 1) * 0.5f) * mfCardSpacing, 0.0f, 0.0f);

			HouseCard pHouseCard = pCard.GetComponent<HouseCard>();
			pHouseCard.Initialise();
			pHouseCard.SetCardData(mlCards[i], mlCards[i].Escape, false);
			pHouseCard.mpHighlight.SetActive(false);
			mlCardObjects.Add(pHouseCard);
		}
	}

	/// <summary>
	/// A press on one of the shown cards picks it, when picking is allowed.
	/// </summary>
	private void Update()
	{
		if (mbSelectable && Input.GetMouseButtonDown(0))
		{
			Ray pRay = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit pRayHit;

			if (Physics.Raycast(pRay, out pRayHit, Mathf.Infinity))
			{
				HouseCard pCard = pRayHit.collider.gameObject.GetComponent<HouseCard>();
				if (pCard != null && mlCardObjects.Contains(pCard))
				{
					if (mpSelected != null)
					{
						mpSelected.mpHighlight.SetActive(false);
					}
					mpSelected = pCard;
					mpSelected.mpHighlight.SetActive(true);
					mpContinue.GetComponent<UIButton>().isEnabled = true;
					CSoundManager.PlaySFX("SFX_Select");
				}
			}
		}
	}

	public override void OnButtonPress()
	{
		Ray pRay = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit pRayHit;

		if (Physics.Raycast(pRay, out pRayHit, Mathf.Infinity))
		{
			switch (pRayHit.collider.gameObject.name)
			{
				case "Button_Continue":
					if (mbSelectable && mpSelected != null)
					{
						// CGame's GS_SelectEnemy goes on with this card.
						CGameManager.mpGame.mpCurrentCombat = mpSelected.mpStatsCard;
					}
					Leave();
					break;

				case "Button_Back":
					Leave();
					break;
			}
		}
	}

	private void Leave()
	{
		ReleaseCards();
		mpSelected = null;
		CUIManager.SetActiveScreen("Game", 0.5f, 0.5f, false, false);
		if (meExitState != EGameState.GS_None)
		{
			CGameManager.SetGameState(meExitState);
		}
	}

	private void ReleaseCards()
	{
		foreach (HouseCard pCard in mlCardObjects)
		{
			if (pCard)
			{
				Destroy(pCard.gameObject);
			}
		}
		mlCardObjects.Clear();
	}
}
