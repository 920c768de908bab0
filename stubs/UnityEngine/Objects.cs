// A plain stand-in for the Unity engine: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A tap on a bar and a tap on the bar's image count as the same press, and the bricks must
	/// come back in new colours.
	/// </summary>
	public enum Space { World, Self }
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2 }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object
	{
		string _name = "";
		internal bool _destroyed;
		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object MemberwiseCloneOf() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object obj) { if (obj) Engine.DestroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			if (g) g.transform.root.gameObject._kept = true;
		}

		// A copy of a game object with its components and children; other objects are copied field by field.
		public static Object Instantiate(Object original)
		{
			// A component or other non-GameObject here gets only a shallow field copy that stays
			// attached to the same game object. Unity instead copies the component's whole game
			// object and returns the component on the copy.
			if (!(original is GameObject g)) return original ? original.MemberwiseCloneOf() : null;
			GameObject copy = Engine.Copy(g, null);
			copy.name = g.name + "(Clone)";
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true, _kept;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Engine.Objects.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)_components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// In this stub only the flag changes, and no OnEnable or OnDisable runs. Unity calls those
		/// on the object's scripts when its active state changes.
		/// </summary>
		public void SetActive(bool value) { _activeSelf = value; }

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c._gameObject = this;
			_components.Add(c);
			// Unity sets no order among one object's scripts; here the one added last runs first,
			// as the Terminator that GameScene adds to its own object expects.
			int first = Engine.Behaviours.FindIndex(o => o._gameObject == this);
			if (c is MonoBehaviour b) Engine.Behaviours.Insert(first < 0 ? Engine.Behaviours.Count : first, b);
			if (c is TextMesh && GetComponent<MeshRenderer>() == null) AddComponent<MeshRenderer>();
			return c;
		}
		public T GetComponent<T>() where T : class
		{
			foreach (Component c in _components) if (c is T t && c) return t;
			return null;
		}
		public T[] GetComponents<T>() where T : class
		{
			List<T> list = new List<T>();
			foreach (Component c in _components) if (c is T t && c) list.Add(t);
			return list.ToArray();
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.Objects) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public T GetComponent<T>() where T : class { return _gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal string _name;
		internal IEnumerator _routine;
		internal int _frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, null, routine); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var method = Engine.FindMethod(GetType(), methodName, -1);
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCoroutine(this, methodName, (IEnumerator)method.Invoke(this, args));
		}
		public void StopCoroutine(string methodName) { Engine.Coroutines.RemoveAll(c => ReferenceEquals(c._owner, this) && c._name == methodName); }
	}

	public class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				_parent?._children.Remove(this);
				_parent = value;
				_parent?._children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? local : _parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = (_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition;
			local = Quaternion.Inverse(localRotation) * local;
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		public void Rotate(float x, float y, float z, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(x, y, z);
			else rotation = Quaternion.Euler(x, y, z) * rotation;
		}
	}
}
