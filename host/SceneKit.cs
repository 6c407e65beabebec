// Helpers shared by the scene builders: they make the objects a Unity scene file would hold
// (blank art: atlases hold sprite names only, textures are blank). Other builders may add a
// partial file (host/SceneKit.<Area>.cs).
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneKit
{
	// ---- objects ----

	/// <summary>A new active object named <paramref name="name"/> under <paramref name="parent"/> (a scene root when null).</summary>
	public static GameObject NewObject(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>A new object with one component of type T; returns the component.</summary>
	public static T NewObject<T>(GameObject parent, string name) where T : Component
	{
		return NewObject(parent, name).AddComponent<T>();
	}

	/// <summary>A root kept out of the scene (EngineHost.Prefab); build its children with NewObject(prefab, ...).</summary>
	public static GameObject NewPrefab(string name)
	{
		return EngineHost.Prefab(name);
	}

	/// <summary>Sets the local position and returns the object.</summary>
	public static GameObject At(GameObject go, float x, float y, float z = 0f)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>Sets the local position of the component's object and returns the component.</summary>
	public static T At<T>(T c, float x, float y) where T : Component
	{
		At(c.gameObject, x, y);
		return c;
	}

	/// <summary>Deactivates the object (as saved unchecked in the scene) and returns it.</summary>
	public static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	// ---- NGUI widgets ----

	/// <summary>A UIRoot object with a UIPanel, the parent of a scene's interface.</summary>
	public static GameObject NewUIRoot(GameObject parent, string name)
	{
		GameObject go = NewObject(parent, name);
		go.AddComponent<UIRoot>();
		go.AddComponent<UIPanel>();
		return go;
	}

	/// <summary>A UILabel with that text and size.</summary>
	public static UILabel AddLabel(GameObject parent, string name, string text = "", int width = 200, int height = 40)
	{
		UILabel l = Sized(NewObject<UILabel>(parent, name), width, height);
		l.text = text;
		return l;
	}

	/// <summary>A UISprite showing spriteName from atlas (either may be null).</summary>
	public static UISprite AddSprite(GameObject parent, string name, UIAtlas atlas, string spriteName, int width, int height)
	{
		UISprite s = Sized(NewObject<UISprite>(parent, name), width, height);
		s.atlas = atlas;
		s.spriteName = spriteName;
		return s;
	}

	/// <summary>A UITexture with a blank texture of its size.</summary>
	public static UITexture AddTexture(GameObject parent, string name, int width, int height)
	{
		UITexture t = Sized(NewObject<UITexture>(parent, name), width, height);
		t.mainTexture = new Texture2D(width, height);
		return t;
	}

	/// <summary>A clickable sprite: a UISprite with a BoxCollider of its size.</summary>
	public static UISprite AddButton(GameObject parent, string name, int width = 120, int height = 60, string spriteName = null)
	{
		UISprite s = AddSprite(parent, name, null, spriteName, width, height);
		MakeClickable(s);
		return s;
	}

	/// <summary>Adds a BoxCollider sized to the widget (what NGUI's "attach collider" does).</summary>
	public static BoxCollider MakeClickable(UIWidget w)
	{
		BoxCollider c = w.gameObject.AddComponent<BoxCollider>();
		c.size = new Vector3(w.width, w.height, 0f);
		c.center = Vector3.zero;
		return c;
	}

	/// <summary>Sets a widget's size; returns it.</summary>
	public static T Sized<T>(T w, int width, int height) where T : UIWidget
	{
		w.width = width;
		w.height = height;
		return w;
	}

	/// <summary>Adds a tweener to go, disabled unless playing (as tweeners sit in scenes, waiting for PlayForward).</summary>
	public static T AddTween<T>(GameObject go, float duration, bool playing = false) where T : UITweener
	{
		T t = go.AddComponent<T>();
		t.duration = duration;
		t.enabled = playing;
		return t;
	}

	// ---- cameras ----

	/// <summary>An orthographic camera (clip planes -10..10, as NGUI's); main = tagged "MainCamera" (what Camera.main returns).</summary>
	public static Camera AddCamera(GameObject parent, string name, bool main, float orthographicSize = 1f, float depth = 0f)
	{
		GameObject go = NewObject(parent, name);
		if (main)
			go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = orthographicSize;
		cam.depth = depth;
		cam.nearClipPlane = -10f;
		cam.farClipPlane = 10f;
		return cam;
	}

	// ---- atlases ----

	/// <summary>A blank atlas (kept out of the scene, like an atlas asset) listing these sprite names.</summary>
	public static UIAtlas NewAtlas(string name, IEnumerable<string> spriteNames)
	{
		UIAtlas atlas = NewPrefab(name).AddComponent<UIAtlas>();
		foreach (string s in spriteNames)
			atlas.spriteList.Add(new UISpriteData { name = s });
		return atlas;
	}

	/// <summary>Sprite names prefix0..prefix(count-1), e.g. Names("tile_", 42).</summary>
	public static List<string> Names(string prefix, int count)
	{
		List<string> names = new List<string>();
		for (int i = 0; i < count; i++)
			names.Add(prefix + i);
		return names;
	}
}
