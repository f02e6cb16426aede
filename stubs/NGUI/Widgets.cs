// Stand-in for the NGUI kit's widgets (UIWidget, UILabel, UISprite, UITexture): they keep what the
// scripts set; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public void MarkAsChanged()
	{
	}

	public void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
