// Stand-in for the Unity engine's MonoBehaviour: the life-cycle messages (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy) found by name on the script, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> smMethods = new Dictionary<(Type, string), MethodInfo>();

		[EngineState] internal bool mbAwoken;
		[EngineState] internal bool mbStarted;
		[EngineState] internal bool mbEnableCalled;
		[EngineState] internal List<Coroutine> mlCoroutines = new List<Coroutine>();

		/// <summary>Awake once, then OnEnable when enabled and still active.</summary>
		internal void Activate()
		{
			if (!mbAwoken)
			{
				mbAwoken = true;
				Call("Awake");
			}
			if (enabled && !mbEnableCalled && !mbDestroyed && gameObject.activeInHierarchy)
			{
				mbEnableCalled = true;
				Call("OnEnable");
			}
		}

		/// <summary>OnDisable if enabled; deactivating the object also stops its coroutines.</summary>
		internal void Deactivate(bool objectDeactivated)
		{
			if (mbEnableCalled)
			{
				mbEnableCalled = false;
				Call("OnDisable");
			}
			if (objectDeactivated)
			{
				mlCoroutines.Clear();
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (!smMethods.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				{
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				smMethods[(type, name)] = method;
			}
			return method;
		}

		internal bool HasMethod(string name)
		{
			return FindMethod(GetType(), name) != null;
		}

		/// <summary>Calls the named method if the script has one; an exception is logged, as the engine does.</summary>
		internal object Call(string name)
		{
			MethodInfo method = FindMethod(GetType(), name);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.Report(e.InnerException);
				return null;
			}
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(Call(methodName) as IEnumerator);
		}

		/// <summary>Runs to the first yield now; the rest runs after Update in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started: " + name + " is inactive or the routine is missing");
				return null;
			}
			Coroutine c = new Coroutine(routine);
			mlCoroutines.Add(c);
			c.Step();
			c.mnFrame = EngineHost.FrameCount;
			return c;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mfSeconds;

		public WaitForSeconds(float seconds)
		{
			mfSeconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly IEnumerator mpRoutine;
		internal float mfWait;
		internal bool mbDone;
		internal int mnFrame;

		internal Coroutine(IEnumerator routine)
		{
			mpRoutine = routine;
		}

		/// <summary>Resumes the routine; a WaitForSeconds sets how long it sleeps next.</summary>
		internal void Step()
		{
			try
			{
				mbDone = !mpRoutine.MoveNext();
			}
			catch (Exception e)
			{
				mbDone = true;
				EngineHost.Report(e);
				return;
			}
			mfWait = !mbDone && mpRoutine.Current is WaitForSeconds w ? w.mfSeconds : 0f;
		}
	}
}
