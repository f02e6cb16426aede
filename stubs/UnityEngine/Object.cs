// Stand-in for the Unity engine's UnityEngine.Object: names, "destroyed equals null", Destroy,
// Instantiate and FindObjectsOfType over the stand-in's scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string mName = "";
		internal bool mbDestroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.mbDestroyed;
			bool bNull = (object)b == null || b.mbDestroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && mbDestroyed; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys at the end of the frame, or t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if ((object)obj != null)
			{
				EngineHost.QueueDestroy(obj, t);
			}
		}

		/// <summary>The object (with its children) survives Application.LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.mbKeepOnLoad = true;
			}
		}

		/// <summary>Every component of type t on active scene objects, as an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (go.activeInHierarchy)
				{
					found.AddRange(go.mlComponents.Where(c => type.IsInstanceOfType(c)));
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		/// <summary>
		/// Copies a GameObject with its children and components; fields pointing into the copied tree
		/// are pointed at the copies. The copy is a new scene root named "name(Clone)".
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject;
			if (source == null)
			{
				throw new ArgumentException("The stand-in instantiates GameObjects only.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToList())
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			copy.mbActiveSelf = false;
			copy.SetActive(source.mbActiveSelf);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.mbActiveSelf = parent == null ? false : source.mbActiveSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			Transform t = copy.transform;
			if (parent != null)
			{
				t.SetParentSilently(parent);
			}
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.mlComponents)
			{
				if (!(c is Transform))
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.gameObject = copy;
					copy.mlComponents.Add(cc);
					map[c] = cc;
				}
			}
			foreach (Transform child in source.transform.mlChildren.ToList())
			{
				CopyTree(child.gameObject, t, map);
			}
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(EngineStateAttribute)))
					{
						continue;
					}
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		/// <summary>Objects in the copied tree map to their copies; lists, arrays and dictionaries are copied.</summary>
		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			if (value is Object && map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && (value is IList || value is IDictionary))
			{
				object copy = Activator.CreateInstance(type);
				if (value is IList list)
				{
					foreach (object item in list)
					{
						((IList)copy).Add(CopyValue(item, map));
					}
				}
				else
				{
					foreach (DictionaryEntry e in (IDictionary)value)
					{
						((IDictionary)copy).Add(e.Key, CopyValue(e.Value, map));
					}
				}
				return copy;
			}
			return value;
		}
	}

	/// <summary>Marks stand-in bookkeeping that Instantiate does not copy.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal class EngineStateAttribute : Attribute
	{
	}
}
