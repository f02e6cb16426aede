// Stand-in for the Unity engine's GameObject: name, tag, active state, components and the
// scene-wide Find/FindWithTag lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		/// <summary>Widget types that GetComponent adds when missing (the scenes are not written out).</summary>
		static readonly HashSet<Type> smLenientTypes = new HashSet<Type>
		{
			typeof(UILabel), typeof(UISprite), typeof(UITexture), typeof(UISlider), typeof(UICheckbox),
			typeof(UIButton), typeof(TweenAlpha), typeof(Animation), typeof(AudioSource), typeof(Camera),
			typeof(Collider)
		};

		internal readonly List<Component> mlComponents = new List<Component>();
		internal bool mbActiveSelf = true;
		internal bool mbPrefab;
		internal bool mbKeepOnLoad;
		Transform mpTransform;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			mpTransform = new Transform();
			mpTransform.gameObject = this;
			mlComponents.Add(mpTransform);
			EngineHost.Register(this);
		}

		public Transform transform { get { return mpTransform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return mbActiveSelf; } }

		/// <summary>Active itself and all its parents, in the scene (registered prefabs never are).</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = mpTransform; t != null; t = t.parent)
				{
					GameObject go = t.gameObject;
					if (!go.mbActiveSelf || go.mbDestroyed || go.mbPrefab)
					{
						return false;
					}
				}
				return true;
			}
		}

		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			if (mbActiveSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			mbActiveSelf = value;
			if (was != activeInHierarchy)
			{
				EngineHost.Cascade(this, !was);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			mlComponents.Add(c);
			if (c is MonoBehaviour mb && activeInHierarchy)
			{
				mb.Activate();
			}
			return c;
		}

		/// <summary>The first component of type T; a missing widget component is added, a script is not.</summary>
		public T GetComponent<T>() where T : Component
		{
			T found = (T)FindComponent(typeof(T));
			if (found == null && smLenientTypes.Contains(typeof(T)))
			{
				found = AddComponent<T>();
			}
			return found;
		}

		internal Component FindComponent(Type type)
		{
			return mlComponents.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.mbDestroyed);
		}

		/// <summary>Poses the object at a time of a clip; the stand-in keeps no pose, so nothing changes.</summary>
		public void SampleAnimation(AnimationClip clip, float time)
		{
		}

		/// <summary>The first active scene object of that name, or null.</summary>
		public static GameObject Find(string name)
		{
			return EngineHost.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return EngineHost.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		/// <summary>Calls a method of that name, without arguments, on every script of the object.</summary>
		internal void SendMessageNow(string methodName)
		{
			foreach (MonoBehaviour mb in mlComponents.OfType<MonoBehaviour>().ToList())
			{
				mb.Call(methodName);
			}
		}
	}
}
