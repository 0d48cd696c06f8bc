// Stand-in for NGUI's widgets and events (UIButton, EventDelegate, UISprite, UILabel, UITexture,
// UIRoot, NGUITools): a plain replacement that keeps what the scripts set, so the host can print
// it. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A method to call: a target behaviour and the name of its method, or a callback.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();
	public MonoBehaviour target;
	public string methodName;
	Callback callback;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public EventDelegate(Callback call) { callback = call; }

	public void Execute()
	{
		if (callback != null)
			callback();
		else if (target != null)
			Engine.Call(target, methodName);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			d.Execute();
	}
}

public static class NGUITools
{
	public static float soundVolume = 1;
}

/// <summary>Runs its onClick list when the host clicks it (the OnClick message).</summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
