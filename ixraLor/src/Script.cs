/*
 * Sets the enabled flag of every MonoBehaviour on a game object and on all of its descendants,
 * depth first. The name overload looks the object up with GameObject.Find first.
 */
using UnityEngine;

namespace ixraLor
{
	public static class Script
	{
		// Enables or disables scripts..

		public static void EnableScripts(GameObject gameObject, bool enable)
		{
			if (null == gameObject)
			{
				return;
			}

			// First.

			MonoBehaviour[] scripts = gameObject.GetComponents<MonoBehaviour>();

			for (int i = 0; i < scripts.Length; ++i)
			{
				scripts[i].enabled = enable;
			}

			// Second.

			Transform transform = gameObject.transform;

			int childCount = transform.childCount;

			for (int i = 0; i < childCount; ++i)
			{
				EnableScripts(transform.GetChild(i).gameObject, enable);
			}
		}
		/// <summary>
		/// If no active object has this name, Find returns null and the other overload does
		/// nothing.
		/// </summary>
		public static void EnableScripts(string gameObjectName, bool enable)
		{
			EnableScripts(GameObject.Find(gameObjectName), enable);
		}
	}
}
