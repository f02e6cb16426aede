// Stand-in for the Unity engine's player loop: the host (the example program or a test) drives
// frames, the pointer and keys, scene loading and prefabs through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> smObjects = new List<GameObject>();
		static readonly List<(Object obj, float delay)> smDestroyQueue = new List<(Object, float)>();
		internal static readonly Dictionary<string, GameObject> smPrefabs = new Dictionary<string, GameObject>();
		internal static System.Random smRandom = new System.Random();
		internal static string smPendingLevel;
		static string smPlayerPrefsPath;

		/// <summary>Builds the named scene after Application.LoadLevel has cleared the old one.</summary>
		public static Action<string> SceneLoader;

		/// <summary>Folder that Resources.Load reads text files from.</summary>
		public static string ResourcesRoot = DefaultResourcesRoot;

		/// <summary>Length in seconds of every blank AudioClip made by Resources.Load.</summary>
		public static float BlankClipLength = 2f;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>Exceptions thrown by scripts the engine called (logged, and play goes on, as in the engine).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static int FrameCount;

		static string DefaultResourcesRoot { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>File the PlayerPrefs are read from and saved to; null keeps them in memory only.</summary>
		public static string PlayerPrefsPath
		{
			get { return smPlayerPrefsPath; }
			set
			{
				smPlayerPrefsPath = value;
				PlayerPrefs.Forget();
			}
		}

		/// <summary>Every object of the scene, active or not (registered prefabs are not in the scene).</summary>
		public static IEnumerable<GameObject> AllObjects { get { return SceneObjects(); } }

		/// <summary>
		/// Drops every object silently and restores the start state: no prefabs, no scene loader, default
		/// paths (PlayerPrefs in memory), time scale 1, input released, a fresh unseeded generator.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in smObjects)
			{
				go.mbDestroyed = true;
				foreach (Component c in go.mlComponents)
				{
					c.mbDestroyed = true;
				}
			}
			smObjects.Clear();
			smDestroyQueue.Clear();
			smPrefabs.Clear();
			Resources.smCache.Clear();
			smRandom = new System.Random();
			smPendingLevel = null;
			SceneLoader = null;
			ResourcesRoot = DefaultResourcesRoot;
			PlayerPrefsPath = null;
			QuitRequested = false;
			Exceptions.Clear();
			Time.timeScale = 1f;
			Time.smDeltaTime = 0f;
			SetInput(null, false, false, false, false);
			FacebookAndroid.Reset();
			TwitterAndroid.Reset();
		}

		/// <summary>Seeds the generator behind Random.Range and NGUITools.RandomRange.</summary>
		public static void Seed(int seed)
		{
			smRandom = new System.Random(seed);
		}

		/// <summary>
		/// One frame of dt seconds: Start for new scripts, Update, coroutines, animations, sounds, then
		/// the destroys due and a requested scene load.
		/// </summary>
		public static void Frame(float dt = 1f / 30f)
		{
			FrameCount++;
			Time.smDeltaTime = dt * Time.timeScale;
			List<MonoBehaviour> scripts = LiveScripts();
			foreach (MonoBehaviour mb in scripts)
			{
				if (!mb.mbStarted && IsLive(mb))
				{
					mb.mbStarted = true;
					mb.Call("Start");
				}
			}
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.mbStarted && IsLive(mb))
				{
					mb.Call("Update");
				}
			}
			foreach (MonoBehaviour mb in LiveScripts())
			{
				foreach (Coroutine c in mb.mlCoroutines.ToList())
				{
					if (c.mnFrame != FrameCount && !c.mbDone && (c.mfWait -= Time.deltaTime) <= 0f && mb.mlCoroutines.Contains(c))
					{
						c.Step();
					}
				}
				mb.mlCoroutines.RemoveAll(c => c.mbDone);
			}
			foreach (GameObject go in SceneObjects().Where(g => g.activeInHierarchy).ToList())
			{
				foreach (Component c in go.mlComponents.ToList())
				{
					if (c is Animation a && a.enabled && !a.mbDestroyed && go.activeInHierarchy)
					{
						a.Advance(Time.deltaTime);
					}
					else if (c is AudioSource s && s.enabled)
					{
						s.Advance(dt);
					}
				}
			}
			for (int i = 0; i < smDestroyQueue.Count; i++)
			{
				smDestroyQueue[i] = (smDestroyQueue[i].obj, smDestroyQueue[i].delay - Time.deltaTime);
			}
			foreach ((Object obj, float delay) in smDestroyQueue.ToList())
			{
				if (delay <= 0f)
				{
					smDestroyQueue.Remove((obj, delay));
					DestroyNow(obj);
				}
			}
			if (smPendingLevel != null)
			{
				string level = smPendingLevel;
				smPendingLevel = null;
				foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.mbKeepOnLoad).ToList())
				{
					DestroyNow(go);
				}
				SceneLoader?.Invoke(level);
			}
		}

		/// <summary>Frames of 1/30 s until the seconds have passed.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30f - 0.001f);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// <summary>
		/// Puts the pointer on the object and presses the button for one frame. If the object's collider
		/// can be hit, OnButtonPress goes, as NGUI's button message does, to the nearest script up the
		/// object's parents that has one. The next frame releases the button.
		/// </summary>
		public static void Click(GameObject target)
		{
			SetInput(target, true, true, false, false);
			if (Physics.Raycast(new Ray { mpTarget = target }, out RaycastHit hit))
			{
				for (Transform t = target.transform; t != null; t = t.parent)
				{
					MonoBehaviour receiver = t.gameObject.mlComponents.OfType<MonoBehaviour>().FirstOrDefault(m => m.HasMethod("OnButtonPress"));
					if (receiver != null)
					{
						receiver.Call("OnButtonPress");
						break;
					}
				}
			}
			Frame();
			SetInput(target, false, false, true, false);
			Frame();
			SetInput(null, false, false, false, false);
		}

		/// <summary>Presses on the object, holds the button for the seconds given, then releases it.</summary>
		public static void Hold(GameObject target, float seconds)
		{
			SetInput(target, true, true, false, false);
			Frame();
			SetInput(target, false, true, false, false);
			Run(seconds);
			SetInput(target, false, false, true, false);
			Frame();
			SetInput(null, false, false, false, false);
		}

		/// <summary>A key goes down for one frame.</summary>
		public static void PressAnyKey()
		{
			SetInput(null, false, false, false, true);
			Frame();
			SetInput(null, false, false, false, false);
		}

		/// <summary>Makes the object a prefab for Resources.Load(path): it leaves the scene and its scripts stay asleep.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			bool was = prefab.activeInHierarchy;
			prefab.mbPrefab = true;
			smPrefabs[path] = prefab;
			if (was)
			{
				Cascade(prefab, false);
			}
		}

		static void SetInput(GameObject target, bool down, bool held, bool up, bool key)
		{
			Input.smPointerTarget = target;
			Input.smDown = down;
			Input.smHeld = held;
			Input.smUp = up;
			Input.smKeyDown = key;
		}

		internal static void Register(GameObject go)
		{
			smObjects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return smObjects.Where(g => !g.mbDestroyed && !IsPrefab(g));
		}

		static bool IsPrefab(GameObject go)
		{
			return go.transform.root.gameObject.mbPrefab;
		}

		static List<MonoBehaviour> LiveScripts()
		{
			return smObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.mlComponents.OfType<MonoBehaviour>()).ToList();
		}

		static bool IsLive(MonoBehaviour mb)
		{
			return mb.enabled && !mb.mbDestroyed && mb.gameObject.activeInHierarchy;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e);
		}

		/// <summary>The object became active (Awake, OnEnable) or inactive (OnDisable) with the active part of its tree.</summary>
		internal static void Cascade(GameObject go, bool activating)
		{
			foreach (MonoBehaviour mb in go.mlComponents.OfType<MonoBehaviour>().ToList())
			{
				if (activating && !go.activeInHierarchy)
				{
					return;
				}
				if (activating)
				{
					mb.Activate();
				}
				else
				{
					mb.Deactivate(true);
				}
			}
			foreach (Transform child in go.transform.mlChildren.ToList())
			{
				if (child.gameObject.mbActiveSelf && (!activating || go.activeInHierarchy))
				{
					Cascade(child.gameObject, activating);
				}
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			smDestroyQueue.Add((obj, delay));
		}

		/// <summary>OnDisable and OnDestroy for the object's scripts and its children's, then it is gone.</summary>
		static void DestroyNow(Object obj)
		{
			if (obj.mbDestroyed)
			{
				return;
			}
			if (obj is Component c && !(c is Transform))
			{
				KillComponent(c);
				c.gameObject.mlComponents.Remove(c);
				return;
			}
			GameObject go = obj as GameObject ?? (obj as Transform)?.gameObject;
			if (go == null)
			{
				obj.mbDestroyed = true;
				return;
			}
			foreach (Transform child in go.transform.mlChildren.ToList())
			{
				DestroyNow(child.gameObject);
			}
			foreach (Component part in go.mlComponents.ToList())
			{
				KillComponent(part);
			}
			go.mbDestroyed = true;
			go.transform.SetParentSilently(null);
			smObjects.Remove(go);
		}

		static void KillComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				mb.Deactivate(true);
				if (mb.mbAwoken)
				{
					mb.Call("OnDestroy");
				}
			}
			c.mbDestroyed = true;
		}
	}
}
