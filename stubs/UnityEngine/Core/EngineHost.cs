// Stand-in for the Unity player loop (UnityEngine): the host-facing EngineHost runs frames, loads the
// scenes the host registers, keeps the scene's objects, calls the life-cycle messages in Unity's order,
// runs coroutines, destroys at the end of the frame, and delivers the native plug-in's messages.
// Reset() drops the registered scenes too: register them again after it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameTime = 1f / 30f;
		public static string PersistentDataPath;
		public static Action<string> OnUrlOpened;
		public static bool QuitRequested;

		static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
		static readonly List<GameObject> s_Objects = new List<GameObject>();   // scene objects, creation order
		static readonly List<GameObject> s_Prefabs = new List<GameObject>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<(int level, AsyncOperation op)> s_Loads = new List<(int, AsyncOperation)>();
		static readonly Queue<(string obj, string method, string param)> s_Native = new Queue<(string, string, string)>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static int s_Suspend;   // > 0: objects made now get no life-cycle calls (scene building, cloning)
		internal static string s_LoadedLevelName = "";

		// ---- host API ----

		public static void RegisterScene(string name, Action build)
		{
			int i = s_Scenes.FindIndex(s => s.name == name);
			if (i >= 0) s_Scenes[i] = (name, build);
			else s_Scenes.Add((name, build));
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) Drop(go);
			foreach (GameObject go in s_Prefabs.ToArray()) Drop(go);
			s_Objects.Clear();
			s_Prefabs.Clear();
			s_Scenes.Clear();
			s_DestroyQueue.Clear();
			s_Loads.Clear();
			lock (s_Native) s_Native.Clear();
			foreach (Coroutine co in s_Coroutines) co.Stop();
			s_Coroutines.Clear();
			s_Suspend = 0;
			s_LoadedLevelName = "";
			Time.s_Time = Time.s_DeltaTime = 0f;
			Time.s_FrameCount = 0;
			Input.s_Pressed.Clear();
			Input.s_Down.Clear();
			QuitRequested = false;
			PlayerPrefs.Reload();
		}

		// Time and frameCount already tell this frame's: what the host does between frames (a click,
		// a key) runs in the frame to come, as Unity handles input inside a frame.
		public static void Frame()
		{
			Input.s_Down.Clear();
			Input.s_Down.UnionWith(Input.s_Pressed);
			Input.s_Pressed.Clear();

			DeliverNative();
			ProgressLoads();

			// Behaviours being destroyed this frame get no Start/Update/LateUpdate.
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.m_Started && Runs(mb))
				{
					mb.m_Started = true;
					Messages.Invoke(mb, "Start", null, false);
				}
			foreach (MonoBehaviour mb in behaviours)
				if (mb.m_Started && Runs(mb)) Messages.Invoke(mb, "Update", null, false);
			StepCoroutines(false);
			foreach (MonoBehaviour mb in behaviours)
				if (mb.m_Started && Runs(mb)) Messages.Invoke(mb, "LateUpdate", null, false);
			StepCoroutines(true);
			ProcessDestroyQueue();
			Input.s_Down.Clear();
			Time.s_FrameCount++;
			Time.s_DeltaTime = FrameTime;
			Time.s_Time += Time.s_DeltaTime;
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			MakePrefab(go);
			return go;
		}

		public static void PressKey(KeyCode key) => Input.s_Pressed.Add(key);

		public static void SetScreen(int width, int height, float dpi)
		{
			Screen.s_Width = width;
			Screen.s_Height = height;
			Screen.s_Dpi = dpi;
		}

		public static IEnumerable<GameObject> SceneObjects => LiveObjects();

		// The native plug-in's callback (UnityPlayer.UnitySendMessage): delivered at the start of the next frame.
		public static void UnitySendMessage(string objectName, string method, string param)
		{
			lock (s_Native) s_Native.Enqueue((objectName, method, param));
		}

		// Sends OnApplicationPause(paused) to every active behaviour, as when the app goes to the background.
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_Awoken && mb.IsLiveObject && mb.m_GameObject.activeInHierarchy)
					Messages.Invoke(mb, "OnApplicationPause", paused, true);
		}

		// ---- objects ----

		internal static void Register(GameObject go) => s_Objects.Add(go);

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed) list.Add(go);
			return list;
		}

		// Active scene objects' components (or the GameObjects themselves) of the type, creation order.
		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void MakePrefab(GameObject go)
		{
			go.m_IsPrefab = true;
			if (RemoveRef(s_Objects, go)) s_Prefabs.Add(go);
			foreach (Transform child in go.transform.m_Children) MakePrefab(child.gameObject);
		}

		// List.Remove would compare with Unity's == (all destroyed objects equal null): compare references.
		internal static bool RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
			return i >= 0;
		}

		internal static bool IsEngineBase(Type t)
			=> t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

		// Enabled, alive, and not being destroyed this frame.
		static bool Runs(MonoBehaviour mb)
		{
			if (!mb.m_OnEnabled || !mb.IsLiveObject || mb.m_DestroyPending) return false;
			for (Transform t = mb.transform; t is not null; t = t.m_Parent)
				if (t.m_GameObject.m_DestroyPending) return false;
			return true;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour mb && !mb.m_Destroyed) list.Add(mb);
			return list;
		}

		// ---- life cycle ----

		// Brings the behaviours of the object and its children in line with their active/enabled state.
		internal static void Refresh(GameObject go)
		{
			if (s_Suspend > 0 || go.m_IsPrefab || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) SyncComponent(c);
			foreach (Transform child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
		}

		// A behaviour's messages, or a particle system's play-on-awake, after its object's state changed.
		internal static void SyncComponent(Component c)
		{
			if (c is MonoBehaviour mb) Sync(mb);
			else if (c is ParticleSystem ps && s_Suspend == 0 && !c.m_Destroyed && !(c.m_GameObject is null) && !c.m_GameObject.m_IsPrefab)
				ps.SyncActive();
		}

		// Awake when the object is first active; OnEnable/OnDisable as active-and-enabled changes.
		// Deactivating the object stops the behaviour's coroutines, as in Unity.
		internal static void Sync(MonoBehaviour mb)
		{
			GameObject go = mb.m_GameObject;
			if (s_Suspend > 0 || go is null || go.m_IsPrefab || mb.m_Destroyed) return;
			if (!mb.m_Awoken && go.activeInHierarchy)
			{
				mb.m_Awoken = true;
				Messages.Invoke(mb, "Awake", null, false);
				if (mb.m_Destroyed) return;
			}
			bool want = mb.m_Awoken && mb.m_Enabled && go.activeInHierarchy;
			if (want && !mb.m_OnEnabled)
			{
				mb.m_OnEnabled = true;
				Messages.Invoke(mb, "OnEnable", null, false);
			}
			else if (!want) Disable(mb);
			if (!go.activeInHierarchy) StopCoroutines(mb);
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_OnEnabled) return;
			mb.m_OnEnabled = false;
			Messages.Invoke(mb, "OnDisable", null, false);
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_Coroutines)
				if (ReferenceEquals(co.m_Owner, mb)) co.Stop();
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				MonoBehaviour owner = co.m_Owner;
				if (!(owner.m_GameObject is null) && (owner.m_Destroyed || owner.m_GameObject.m_Destroyed)) co.Stop();
				if (co.Ready(endOfFrame)) co.Advance();
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		// ---- destroying ----

		internal static void QueueDestroy(Object obj) => s_DestroyQueue.Add(obj);

		// What is destroyed meanwhile (from OnDestroy) waits for the end of the next frame.
		static void ProcessDestroyQueue()
		{
			Object[] due = s_DestroyQueue.ToArray();
			s_DestroyQueue.Clear();
			foreach (Object o in due) DestroyNow(o);
		}

		// OnDisable then OnDestroy (for behaviours that woke), children included; then gone ("fake null").
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				Subtree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb) Disable(mb);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Invoke(mb, "OnDestroy", null, false);
				if (go.transform.m_Parent is not null) RemoveRef(go.transform.m_Parent.m_Children, go.transform);
				go.transform.m_Parent = null;
				foreach (GameObject g in tree) Drop(g);
				s_Objects.RemoveAll(o => o.m_Destroyed);
				s_Prefabs.RemoveAll(o => o.m_Destroyed);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					Disable(mb);
					if (mb.m_Awoken) Messages.Invoke(mb, "OnDestroy", null, false);
					StopCoroutines(mb);
				}
				comp.m_Destroyed = true;
				if (!(comp.m_GameObject is null)) RemoveRef(comp.m_GameObject.m_Components, comp);
			}
			else obj.m_Destroyed = true;
		}

		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_Children) Subtree(child.gameObject, into);
		}

		// Marks the object and its components destroyed without any message.
		static void Drop(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				if (c is MonoBehaviour mb) StopCoroutines(mb);
			}
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			int i = s_Scenes.FindIndex(s => s.name == name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return i;
		}

		internal static void RequestLoad(int level, AsyncOperation op)
		{
			if (level < 0 || level >= s_Scenes.Count)
			{
				if (level >= 0) Debug.LogError("Level " + level + " couldn't be loaded because it has not been added to the build settings.");
				if (op != null) { op.isDone = true; op.progress = 1f; }
				return;
			}
			s_Loads.Add((level, op));
		}

		// Start of a frame: LoadLevel loads now; LoadLevelAsync advances 0.3 a frame up to 0.9, and loads
		// once allowSceneActivation is set (then progress 1, isDone). One load at a time, in order.
		static void ProgressLoads()
		{
			if (s_Loads.Count == 0) return;
			var (level, op) = s_Loads[0];
			if (op != null)
			{
				if (op.progress < 0.9f)
				{
					op.progress = Math.Min(0.9f, op.progress + 0.3f);
					return;
				}
				if (!op.allowSceneActivation) return;
			}
			s_Loads.RemoveAt(0);
			LoadScene(level);
			if (op != null)
			{
				op.progress = 1f;
				op.isDone = true;
			}
		}

		static void LoadScene(int level)
		{
			foreach (GameObject go in LiveObjects())
				if (go.transform.m_Parent is null && !go.m_DontDestroy) DestroyNow(go);
			s_DestroyQueue.RemoveAll(o => o.m_Destroyed);
			s_LoadedLevelName = s_Scenes[level].name;
			s_Suspend++;
			try { s_Scenes[level].build(); }
			finally { s_Suspend--; }
			// Awake then OnEnable for the scene's objects, in creation order, once it is all built
			// (kept objects too, in case the builder changed them).
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.m_Components.ToArray()) SyncComponent(c);
		}

		static void DeliverNative()
		{
			List<(string obj, string method, string param)> batch;
			lock (s_Native)
			{
				batch = new List<(string, string, string)>(s_Native);
				s_Native.Clear();
			}
			foreach (var (obj, method, param) in batch)
			{
				GameObject go = GameObject.Find(obj);
				if (go == null) Debug.LogError("UnitySendMessage: object " + obj + " not found (" + method + ")");
				else go.SendMessage(method, param);
			}
		}

		internal static void LogException(Exception e) => Debug.LogException(e);
	}
}
