// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// RectTransform and MonoBehaviour with its coroutines, Invoke and messages. The scene and the
// frame loop that drive them are in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o == null); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			if (!ReferenceEquals(obj, null)) Host.destroyQueue.Add(obj);
		}

		public static T Instantiate<T>(T original) where T : Object {
			Object o = original;
			GameObject source = o is Component ? ((Component)o).gameObject : (GameObject)o;
			GameObject copy = Host.copy(source);
			if (original is GameObject) return (T)(Object)copy;
			return (T)(Object)copy.GetComponent(original.GetType());
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		/// <summary>
		/// Any string is taken as a tag here; Unity throws when the tag is not defined.
		/// </summary>
		public string tag = "Untagged";

		/// <summary>
		/// A nameless object's name is empty here; Unity names it "New Game Object".
		/// </summary>
		public GameObject() { init(new Transform()); }
		public GameObject(string name) : this() { this.name = name; }

		void init(Transform t) {
			t.gameObject = this;
			components.Add(t);
			Host.add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public T AddComponent<T>() where T : Component, new() {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			if (c is Transform) {
				Transform old = transform;
				((Transform)c).takeOver(old);
				components[0] = c;
			} else {
				components.Add(c);
				Host.added(c);
			}
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public T[] GetComponents<T>() where T : class {
			List<T> found = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) found.Add(c as T);
			return found.ToArray();
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (!c.destroyed && type.IsAssignableFrom(c.GetType())) return c;
			}
			return null;
		}

		public static GameObject Find(string name) {
			// The name is matched whole here; Unity reads a name with slashes as a path.
			foreach (GameObject g in Host.live()) if (g.name == name) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag) {
			// A tag that is not defined gives null here, unlike Unity, which throws.
			foreach (GameObject g in Host.live()) if (g.tag == tag) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Host.live()) if (g.tag == tag) found.Add(g);
			return found.ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		[SerializeField] Vector3 localPos;
		[SerializeField] Quaternion localRot = Quaternion.identity;
		[SerializeField] Vector3 scale = Vector3.one;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		internal void takeOver(Transform old) {
			localPos = old.localPos; localRot = old.localRot; scale = old.scale;
			parentTransform = old.parentTransform;
			children.AddRange(old.children);
			foreach (Transform child in children) child.parentTransform = this;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 inParent = localRot * new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z) + localPos;
			return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(div(v.x, scale.x), div(v.y, scale.y), div(v.z, scale.z));
		}
		static float div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		// Keeps the world position and rotation.
		public void SetParent(Transform newParent) {
			// Only position and rotation are kept here; Unity, keeping the world pose, also
			// adjusts localScale.
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = worldPos;
			rotation = worldRot;
		}

		public void SetAsFirstSibling() { moveSibling(0); }
		public void SetAsLastSibling() { if (parentTransform != null) moveSibling(parentTransform.children.Count - 1); }
		void moveSibling(int index) {
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(index, this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A direct child by name, or null.
		public Transform FindChild(string childName) {
			foreach (Transform child in children) if (!child.gameObject.destroyed && child.name == childName) return child;
			return null;
		}
	}

	public class RectTransform : Transform {
		[SerializeField] Vector2 size;
		public Vector2 sizeDelta { get { return size; } set { size = value; } }
	}

	public class Behaviour : Component { }

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal long resumeFrame;
		internal double resumeTime = -1;
		internal bool atEndOfFrame;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Host.coroutines.Add(c);
			Host.step(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.done = true;
		}

		public void Invoke(string methodName, float time) {
			Host.invokes.Add(new Host.Pending { target = this, method = methodName, due = Host.time + time });
		}

		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		internal static MethodInfo message(Type type, string methodName) {
			string key = type.FullName + ":" + methodName;
			MethodInfo found;
			if (messages.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == methodName) { found = m; break; }
				}
			}
			messages[key] = found;
			return found;
		}

		// Calls a message by name if the script has it, private ones too; an exception is
		// reported, as the engine does, and the frame goes on.
		internal bool send(string methodName, params object[] args) {
			MethodInfo m = message(GetType(), methodName);
			if (m == null) return false;
			try {
				object[] callArgs = m.GetParameters().Length == 0 ? null : args;
				object result = m.Invoke(this, callArgs);
				if (result is IEnumerator) StartCoroutine((IEnumerator)result);
			} catch (TargetInvocationException e) {
				Host.Report(e.InnerException);
			}
			return true;
		}
	}
}
