// Stand-in for NGUI (the UI framework): widgets keep their colour, alpha and text; nothing is drawn.
// NGUI's events (OnClick, OnPress, OnDoubleClick, OnDrag) are sent by UnityEngine.Host.Send.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1, 1, 1);
	public float alpha { get => color.a; set => color.a = value; }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget { }

public class UIRoot : MonoBehaviour { }
