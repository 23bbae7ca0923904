// Stand-in for Unity's scene graph: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with Unity's false-when-destroyed test, the lookups the scripts use
// and Instantiate copying an object with its components and children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		/// <summary>Destroyed at the end of the frame, as Unity does.</summary>
		public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, (position, rotation)); }

		/// <summary>A game object (or a component's object) is copied with its components and children
		/// to the scene root, at the original's place unless given one; their Awake comes once all is
		/// copied. Placeholder prefabs are blank, so their copies are empty objects.</summary>
		static Object Clone(Object original, (Vector3 position, Quaternion rotation)? pose)
		{
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
				return (Object)original.MemberwiseClone();
			var copies = new Dictionary<Object, Object>();
			GameObject copy = go.Copy(null, copies);
			copy.name = go.name + "(Clone)";
			foreach (var pair in copies)
				if (pair.Key is Component c)
					CopyFields(c, (Component)pair.Value, copies);
			copy.transform.position = pose?.position ?? go.transform.position;
			copy.transform.rotation = pose?.rotation ?? go.transform.rotation;
			foreach (Component c in copies.Values.OfType<Component>().Where(c => !(c is Transform)).ToList())
				EngineHost.ComponentAdded(c);
			return copies[original];
		}

		/// <summary>Copies the fields that Unity serializes (public or [SerializeField], not readonly);
		/// arrays and lists are copied, and a reference into the copied objects leads to the copy.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
					{
						object v = f.GetValue(from);
						if (v is Object o && copies.TryGetValue(o, out Object copy))
							v = copy;
						else if (v is Array a)
							v = a.Clone();
						else if (v is IList && v.GetType().IsGenericType)
							v = Activator.CreateInstance(v.GetType(), v);
						f.SetValue(to, v);
					}
		}

		/// <summary>Active objects' components; a behaviour only when enabled.</summary>
		static IEnumerable<Component> Live(Type type)
		{
			return EngineHost.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components)
				.Where(c => type.IsInstanceOfType(c) && c && (!(c is Behaviour b) || b.enabled));
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Live(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Live(typeof(T)).Cast<T>().ToArray(); }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		bool active = true;
		readonly Transform myTransform;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, new Type[0]) { }

		/// <summary>Passing typeof(RectTransform) makes a UI object, as in Unity.</summary>
		public GameObject(string name, params Type[] components) : this(name, true, components) { }

		internal GameObject(string name, bool inScene, params Type[] componentTypes)
		{
			this.name = name;
			myTransform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			myTransform.Attach(this);
			components.Add(myTransform);
			if (inScene)
				EngineHost.AddRoot(this);
			foreach (Type t in componentTypes)
				if (t != typeof(RectTransform) && t != typeof(Transform))
				{
					if (inScene)
						AddComponent(t);
					else
						Create(t);
				}
		}

		public Transform transform { get { return myTransform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (myTransform.parent == null || myTransform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			if (value)
				EngineHost.Activated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = Create(type);
			EngineHost.ComponentAdded(c);
			return c;
		}

		Component Create(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			return c;
		}

		/// <summary>A copy of the object and its children under parent, with new components of the
		/// same types; copies maps each original to its copy.</summary>
		internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(name, true, myTransform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { layer = layer, tag = tag, active = active };
			copy.transform.SetParent(parent, false);
			copies[this] = copy;
			copies[myTransform] = copy.myTransform;
			foreach (Component c in components.Where(c => !(c is Transform)))
				copies[c] = copy.Create(c.GetType());
			foreach (Transform child in myTransform.children)
				child.gameObject.Copy(copy.transform, copies);
			return copy;
		}

		/// <summary>On this object or a child at any depth, active objects only.</summary>
		public T GetComponentInChildren<T>()
		{
			foreach (GameObject go in EngineHost.Walk(transform))
				if (go.activeInHierarchy && go.GetComponent(typeof(T)) is Component c)
					return (T)(object)c;
			return default;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && c)
					return c;
			return null;
		}

		/// <summary>A name, or a path "A/B/C" whose first part may stand at any depth; active objects only.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.AllObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy)
					continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeSelf && c.gameObject);
				if (t != null)
					return t.gameObject;
			}
			return null;
		}

		/// <summary>Active objects only.</summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.AllObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
	}

	public class Component : Object
	{
		GameObject owner;

		internal void Attach(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	/// <summary>Messages (Awake, Start, Update, LateUpdate, ...) are found by name, as Unity finds them.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines)
				c.done = true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			else
				EngineHost.RemoveRoot(gameObject);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			else
				EngineHost.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
			if (gameObject.activeInHierarchy)
				EngineHost.Activated(gameObject);
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set
			{
				value = Quaternion.Normalize(value);
				localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
			}
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Turn(Quaternion.Euler(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }

		void Turn(Quaternion turn, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * turn;
			else
				rotation = turn * rotation;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A child name or a path "A/B"; inactive children are found too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part && c.gameObject);
				if (t == null)
					return null;
			}
			return t;
		}

		/// <summary>The old name of Find.</summary>
		public Transform FindChild(string name) { return Find(name); }
	}

	public enum Space { World, Self }

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
		public Vector2 offsetMin;
	}
}
