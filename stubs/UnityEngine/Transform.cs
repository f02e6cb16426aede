// Stand-in for the Unity engine's Transform: parent and children, local and world placement, and
// a lenient FindChild that creates a missing child (the scene files are not written out).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> mlChildren = new List<Transform>();
		Transform mpParent;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the local placement; the active state follows the new parent.</summary>
		public Transform parent
		{
			get { return mpParent; }
			set
			{
				bool was = gameObject.activeInHierarchy;
				SetParentSilently(value);
				if (was != gameObject.activeInHierarchy)
				{
					EngineHost.Cascade(gameObject, !was);
				}
			}
		}

		internal void SetParentSilently(Transform value)
		{
			if ((object)mpParent != null)
			{
				mpParent.mlChildren.Remove(this);
			}
			mpParent = value;
			if ((object)value != null)
			{
				value.mlChildren.Add(this);
			}
		}

		public Transform root { get { return (object)mpParent == null ? this : mpParent.root; } }

		public Quaternion rotation
		{
			get { return (object)mpParent == null ? localRotation : mpParent.rotation * localRotation; }
		}

		internal Vector3 lossyScale
		{
			get { return (object)mpParent == null ? localScale : Vector3.Scale(mpParent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return (object)mpParent == null ? localPosition : mpParent.position + mpParent.rotation * Vector3.Scale(mpParent.lossyScale, localPosition); }
			set
			{
				if ((object)mpParent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 s = mpParent.lossyScale;
				Vector3 v = Quaternion.Inverse(mpParent.rotation) * (value - mpParent.position);
				localPosition = new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
			}
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		/// <summary>
		/// The child of that name ("a/b" goes down a path). A missing child is created, active, as the
		/// scene would have had it.
		/// </summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = t.mlChildren.FirstOrDefault(c => c.gameObject.name == part && !c.mbDestroyed);
				if (next == null)
				{
					next = new GameObject(part).transform;
					next.parent = t;
				}
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return mlChildren.ToList().GetEnumerator();
		}
	}
}
