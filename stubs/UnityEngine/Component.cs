// Stand-in for the Unity engine's Component and Behaviour: the parts attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		[EngineState] internal GameObject mpGameObject;

		public GameObject gameObject { get { return mpGameObject; } internal set { mpGameObject = value; } }

		public Transform transform { get { return mpGameObject.transform; } }

		public override string name { get { return mpGameObject.name; } set { mpGameObject.name = value; } }

		public Animation animation { get { return mpGameObject.GetComponent<Animation>(); } }

		public AudioSource audio { get { return mpGameObject.GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component
		{
			return mpGameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		bool mbEnabled = true;

		/// <summary>A script switched on or off on an active object gets OnEnable or OnDisable.</summary>
		public bool enabled
		{
			get { return mbEnabled; }
			set
			{
				if (mbEnabled == value)
				{
					return;
				}
				mbEnabled = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
				{
					if (value)
					{
						mb.Activate();
					}
					else
					{
						mb.Deactivate(false);
					}
				}
			}
		}
	}
}
