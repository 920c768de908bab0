// A plain stand-in for the Unity engine: the player loop behind UnityStandIn.Host (objects, messages, frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> DestroyQueue = new List<Object>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<int, string> Layers = new Dictionary<int, string>();
		internal static string PendingLevel;
		internal static int[] PendingResolution;
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		static Engine() { ResetLayers(); }

		internal static void ResetLayers()
		{
			Layers.Clear();
			Layers[0] = "Default"; Layers[1] = "TransparentFX"; Layers[2] = "Ignore Raycast"; Layers[4] = "Water"; Layers[5] = "UI";
		}

		// The method of that name through the class chain, most derived first; params -1 takes any count.
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (_methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters)) { found = m; break; }
			return _methods[(type, name, parameters)] = found;
		}

		// Sends a message as Unity does: an exception is logged and the frame goes on.
		static void Send(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message, 0);
			if (m == null) return;
			try { m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
		}

		static bool Runs(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
		{
			Coroutine c = new Coroutine { _owner = owner, _name = name, _routine = routine, _frame = Time._frameCount };
			if (routine.MoveNext()) Coroutines.Add(c);
			return c;
		}

		internal static void Frame()
		{
			Time._frameCount++;
			Input.BeginFrame();
			for (int i = 0; i < Behaviours.Count; i++)
			{
				MonoBehaviour b = Behaviours[i];
				if (!b._started && Runs(b)) { b._started = true; Send(b, "Start"); }
			}
			// Each of these runs once per frame here; Unity runs FixedUpdate on its own fixed
			// step, zero or more times per frame, and also sends LateUpdate, which this loop never
			// does.
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour b in Behaviours.ToArray())
					if (b._started && Runs(b)) Send(b, message);
			foreach (Coroutine c in Coroutines.ToArray())
			{
				// A coroutine whose object is inactive only waits here and goes on once the object
				// is active again; Unity stops coroutines when their object is deactivated.
				if (!Coroutines.Contains(c) || c._frame >= Time._frameCount || !c._owner.gameObject.activeInHierarchy) continue;
				bool more;
				// The yielded value is never read, so every yield waits exactly one frame here; in
				// Unity, yield instructions such as WaitForSeconds can wait longer.
				try { more = c._routine.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
				if (!more) Coroutines.Remove(c);
			}
			EndFrame();
		}

		static void EndFrame()
		{
			while (DestroyQueue.Count > 0)
			{
				Object o = DestroyQueue[0];
				DestroyQueue.RemoveAt(0);
				if (o) DestroyNow(o);
			}
			if (PendingResolution != null) { Host.SetScreen(PendingResolution[0], PendingResolution[1]); PendingResolution = null; }
			if (PendingLevel != null) { string level = PendingLevel; PendingLevel = null; Load(level); }
		}

		internal static void Load(string level)
		{
			DestroyAll(Objects.FindAll(g => g.transform.parent == null && !g._kept));
			Host.Print("scene: " + level);
			Scenes[level]();
		}

		// Every OnDestroy runs while the whole lot is still alive, then all of it goes at once.
		internal static void DestroyAll(List<GameObject> roots)
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject g in roots) Collect(g, all);
			foreach (GameObject each in all)
				foreach (Component c in each._components.ToArray())
					if (c is MonoBehaviour b) Send(b, "OnDestroy");
			foreach (GameObject g in roots) g.transform.parent?._children.Remove(g.transform);
			foreach (GameObject each in all)
			{
				foreach (Component c in each._components) c._destroyed = true;
				each._destroyed = true;
			}
			Forget();
		}

		internal static void DestroyNow(Object o)
		{
			if (o is GameObject g) DestroyAll(new List<GameObject> { g });
			else if (o is Component c)
			{
				if (c is MonoBehaviour b) Send(b, "OnDestroy");
				c.gameObject._components.Remove(c);
				c._destroyed = true;
				Forget();
			}
			else o._destroyed = true;
		}

		static void Collect(GameObject g, List<GameObject> all)
		{
			all.Add(g);
			foreach (Transform child in g.transform._children) Collect(child.gameObject, all);
		}

		static void Forget()
		{
			Objects.RemoveAll(g => g._destroyed);
			Behaviours.RemoveAll(b => b._destroyed);
			Coroutines.RemoveAll(r => r._owner._destroyed);
		}

		internal static GameObject Copy(GameObject g, Transform parent)
		{
			GameObject copy = new GameObject(g.name) { tag = g.tag, layer = g.layer, _activeSelf = g._activeSelf };
			Transform t = copy.transform;
			t.parent = parent;
			t.localPosition = g.transform.localPosition;
			t.localRotation = g.transform.localRotation;
			t.localScale = g.transform.localScale;
			foreach (Component c in g._components)
			{
				if (c is Transform) continue;
				Component clone = (Component)c.MemberwiseCloneOf();
				clone._gameObject = copy;
				copy._components.Add(clone);
				if (clone is MonoBehaviour b) { b._started = false; Behaviours.Add(b); }
			}
			foreach (Transform child in g.transform._children) Copy(child.gameObject, t);
			return copy;
		}
	}
}
