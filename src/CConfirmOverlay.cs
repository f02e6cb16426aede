/*
 * Wraps a yes/no prompt: Initialise finds the three labels under the Overwrite panel and clears
 * both callbacks, the setters fill the text and callbacks for one prompt, and OnButtonPress runs
 * the matching callback and then hides the "Confirm" overlay.
 */
using UnityEngine;

public class CConfirmOverlay : CGameScreen
{
	public delegate void ConfirmAction();

	public delegate void CancelAction();

	private UILabel mpText;

	private UILabel mpConfirm;

	private UILabel mpCancel;


	public CConfirmOverlay.ConfirmAction mdConfirm;

	public CConfirmOverlay.CancelAction mdCancel;

	public string ConfirmText
	{
		set
		{
			this.mpConfirm.text = value;
		}
	}

	public string CancelText
	{
		set
		{
			this.mpCancel.text = value;
		}
	}

	public string Text
	{
		set
		{
			this.mpText.text = value;
		}
	}

	public CConfirmOverlay.ConfirmAction Confirm
	{
		set
		{
			this.mdConfirm = value;
		}
	}

	public CConfirmOverlay.CancelAction Cancel
	{
		set
		{
			this.mdCancel = value;
		}
	}

	/// <summary>
	/// Must run before any text setter, since those write straight into the labels found here.
	/// </summary>
	public override void Initialise()
	{
		Transform overwrite = base.transform.FindChild("GUILayer").FindChild("Anchor - Center").FindChild("Overwrite");
		this.mpText = overwrite.FindChild("Text_Overwrite").GetComponent<UILabel>();
		this.mpConfirm = overwrite.FindChild("Button_Yes").FindChild("Text_Yes").GetComponent<UILabel>();
		this.mpCancel = overwrite.FindChild("Button_No").FindChild("Text_No").GetComponent<UILabel>();
		this.mdConfirm = null;
		this.mdCancel = null;
	}

	public override void OnButtonPress()
	{
		Ray ray = CUIManager.mpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit raycastHit;
		// Only the nearest collider under the pointer counts; a press that hits neither button
		// does nothing and leaves the overlay open.
		if (Physics.Raycast(ray, out raycastHit))
		{
			string name;
			if ((name = raycastHit.collider.gameObject.name) != null)
			{
				if (name == "Button_Yes")
				{
					// The callback runs before the overlay starts hiding and is not cleared
					// afterwards, so it stays in place for a later prompt until it is replaced or
					// Initialise runs again.
					if (this.mdConfirm != null)
					{
						this.mdConfirm();
					}
					CUIManager.HideOverlay("Confirm", 0.2f);
					return;
				}
				if (name == "Button_No")
				{
					if (this.mdCancel != null)
					{
						this.mdCancel();
					}
					CUIManager.HideOverlay("Confirm", 0.2f);
					return;
				}
			}
		}
	}
}
