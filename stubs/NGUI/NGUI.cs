// Stand-in for NGUI, the UI library: widgets keep their state (text, sprite, alpha, colour),
// tweens and springs run on the frame clock and send their finishing message, the grid lays out
// its children and the event listener passes clicks on. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	public Color color = new Color(1, 1, 1, 1);
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
}

public class UIAtlas : MonoBehaviour { }
public class UIPanel : MonoBehaviour { }
public class UIButton : MonoBehaviour { }
public class UIButtonScale : MonoBehaviour { }

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite, hoverSprite, pressedSprite;
	public bool isEnabled = true;
}

// Fades the widgets under it in over its duration while enabled, then sends callWhenFinished to
// eventReceiver.
public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor;

	public void Play(bool forward)
	{
		factor = 0;
		enabled = true;
	}

	void Update()
	{
		factor = Mathf.Clamp(factor + Time.deltaTime / duration, 0, 1);
		for (int i = 0; i < transform.childCount; i++)
		{
			UIWidget widget = transform.GetChild(i).GetComponent<UIWidget>();
			if (widget != null) widget.alpha = factor;
		}
		if (factor < 1) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
	}
}

// Moves toward target while enabled; on arrival it disables itself and sends callWhenFinished.
public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void Update()
	{
		Vector3 p = Vector3.Lerp(transform.position, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		if ((target - p).magnitude < 0.5f)
		{
			p = target;
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
		transform.position = p;
	}
}

// Lays the children out in cells, maxPerLine to a row (0: one row).
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform child = transform.GetChild(i);
			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
