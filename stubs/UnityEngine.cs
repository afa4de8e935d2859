// Stand-in for the Unity engine: the members the game's scripts call, and a frame loop
// (EngineLoop) that plays the engine's part of calling Awake, Start and the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		public string name {get;set;}
	}

	public class GameObject : Object
	{
		private List<Component> mComponents = new List<Component>();
		private bool mActive = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return GetComponent<Transform>(); } }
		public bool activeSelf { get { return mActive; } }

		/// <summary>
		/// Unlike Unity, only the flag is stored: nothing in EngineLoop holds back Awake, Start or
		/// coroutines of an inactive object, and there are no children for it to reach.
		/// </summary>
		public void SetActive(bool value)
		{
			mActive = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			mComponents.Add(component);
			EngineLoop.Added(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in mComponents)
			{
				if (component is T)
				{
					return (T)component;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject {get; internal set;}
	}

	public class Transform : Component
	{
		public Vector3 localPosition {get;set;}
		public Quaternion localRotation {get;set;}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
	}

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.Start(routine);
		}
	}

	public class Coroutine
	{
		internal IEnumerator mRoutine;
		internal float mWakeTime;
	}

	public class WaitForSeconds
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve
	{
		private Keyframe[] mKeys;

		public AnimationCurve(params Keyframe[] keys)
		{
			mKeys = keys;
		}

		// Linear between keys, held at the first and last key.
		public float Evaluate(float time)
		{
			if (time <= mKeys[0].time)
			{
				return mKeys[0].value;
			}
			for (int i = 1; i < mKeys.Length; i++)
			{
				if (time <= mKeys[i].time)
				{
					Keyframe a = mKeys[i - 1], b = mKeys[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return mKeys[mKeys.Length - 1].value;
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Application
	{
		private static string mPersistentDataPath = Path.GetFullPath("persistent");

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(mPersistentDataPath);
				return mPersistentDataPath;
			}
			set { mPersistentDataPath = value; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}
	}

	public static class Random
	{
		private static System.Random mRandom = new System.Random();

		// max is excluded, as in Unity.
		public static int Range(int min, int max)
		{
			return mRandom.Next(min, max);
		}
	}

	/// <summary>
	/// The engine's frame loop: Awake when a component is added, Start on the next frame, and the
	/// coroutines resumed when due. Each frame moves game time by FrameTime and sleeps a millisecond.
	/// </summary>
	public static class EngineLoop
	{
		/// <summary>
		/// Game time moves by this fixed step whatever the wall clock, so WaitForSeconds(0.3f) here
		/// lasts about 18 frames. Unity's frame time follows real elapsed time instead.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		private static float mTime;
		private static List<MonoBehaviour> mToStart = new List<MonoBehaviour>();
		private static List<Coroutine> mCoroutines = new List<Coroutine>();

		internal static void Added(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				Call(behaviour, "Awake");
				mToStart.Add(behaviour);
			}
		}

		internal static Coroutine Start(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { mRoutine = routine };
			Resume(coroutine);
			return coroutine;
		}

		public static void Frame()
		{
			mTime += FrameTime;
			List<MonoBehaviour> toStart = mToStart;
			mToStart = new List<MonoBehaviour>();
			foreach (MonoBehaviour behaviour in toStart)
			{
				Call(behaviour, "Start");
			}
			List<Coroutine> due = mCoroutines.FindAll(c => c.mWakeTime <= mTime);
			mCoroutines.RemoveAll(c => c.mWakeTime <= mTime);
			foreach (Coroutine coroutine in due)
			{
				Resume(coroutine);
			}
			Thread.Sleep(1);
		}

		/// <summary>Runs frames until no Start or coroutine is left; gives the number of frames.</summary>
		public static int RunUntilIdle(int maxFrames = 100000)
		{
			int frames = 0;
			while (mToStart.Count > 0 || mCoroutines.Count > 0)
			{
				if (frames++ == maxFrames)
				{
					throw new TimeoutException("still running after " + maxFrames + " frames");
				}
				Frame();
			}
			return frames;
		}

		private static void Resume(Coroutine coroutine)
		{
			if (coroutine.mRoutine.MoveNext())
			{
				WaitForSeconds wait = coroutine.mRoutine.Current as WaitForSeconds;
				coroutine.mWakeTime = mTime + (wait != null ? wait.mSeconds : 0f);
				mCoroutines.Add(coroutine);
			}
		}

		private static void Call(MonoBehaviour behaviour, string method)
		{
			MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (info != null)
			{
				info.Invoke(behaviour, null);
			}
		}
	}
}
