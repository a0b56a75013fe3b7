using System;
using System.Collections;
using UnityEngine;

namespace Norvelia.Core.Client.Utilities
{
	/// <summary>
	/// Runs actions later on the main thread, through a runner object kept across scenes.
	/// </summary>
	public class ThreadedDelegate : MonoBehaviour
	{
		#region Statics

		static ThreadedDelegate runner;

		static ThreadedDelegate Runner
		{
			get
			{
				if (runner == null)
				{
					GameObject go = new GameObject("ThreadedDelegate");
					DontDestroyOnLoad(go);
					runner = go.AddComponent<ThreadedDelegate>();
				}
				return runner;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Calls action once seconds of game time have passed, at the next frame at the earliest.
		/// </summary>
		public static void ExecuteDelayed(float seconds, Action action)
		{
			Runner.StartCoroutine(Delayed(seconds, action));
		}

		/// <summary>
		/// Calls func now and then once a frame until it returns false.
		/// </summary>
		public static void ExecuteUpdateLoop(Func<bool> func)
		{
			Runner.StartCoroutine(UpdateLoop(func));
		}

		#endregion

		#region Helpers

		static IEnumerator Delayed(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}

		static IEnumerator UpdateLoop(Func<bool> func)
		{
			while (func()) yield return null;
		}

		#endregion
	}
}
