// Stand-in for the Unity engine's Input, Camera, Physics and Collider: the host puts the pointer on
// an object; a ray from the camera carries that object and Raycast hits its enabled collider.
namespace UnityEngine
{
	public static class Input
	{
		internal static GameObject smPointerTarget;
		internal static bool smDown, smHeld, smUp, smKeyDown;

		public static Vector3 mousePosition
		{
			get { return smPointerTarget != null ? smPointerTarget.transform.position : Vector3.zero; }
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && smDown; }

		public static bool GetMouseButton(int button) { return button == 0 && smHeld; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && smUp; }

		/// <summary>True the frame a key or a mouse button goes down.</summary>
		public static bool anyKeyDown { get { return smKeyDown || smDown; } }
	}

	public sealed class Collider : Behaviour
	{
	}

	public sealed class Camera : Behaviour
	{
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { mpTarget = Input.smPointerTarget };
		}
	}

	/// <summary>Carries the object under the pointer.</summary>
	public struct Ray
	{
		internal GameObject mpTarget;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		/// <summary>Hits the object under the pointer when it is active and its collider enabled.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			GameObject target = ray.mpTarget;
			Collider collider = target != null ? (Collider)target.FindComponent(typeof(Collider)) : null;
			if (collider == null || !collider.enabled || !target.activeInHierarchy)
			{
				return false;
			}
			hitInfo.collider = collider;
			return true;
		}
	}
}
