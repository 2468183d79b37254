// Plain stand-in of the Unity engine (UnityEngine): the object model (objects, components,
// transforms, scripts and coroutines), as far as the game's scripts use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal virtual bool gone => false;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.gone, bn = (object)b == null || b.gone;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && gone;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Casts to GameObject, so a Component passed in throws InvalidCastException here. Unity
		/// instead copies the component's whole GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original) => ((GameObject)original).Copy(null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// A GameObject waits in Engine.toDestroy, but a component is taken off at once, while
			// Unity delays both until after the current Update loop. A Transform is quietly kept
			// here, where Unity refuses it with an error.
			if (obj is GameObject go) Engine.toDestroy.Add(go);
			else if (obj is Component c && !(c is Transform)) { c.gameObject.components.Remove(c); c.removed = true; }
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool inScene, destroyed;
		internal override bool gone => destroyed;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			inScene = true;
			Engine.objects.Add(this);
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponentInChildren(Type type) =>
			GetComponent(type) ?? transform.children.Select(c => c.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c != null);
		public T AddComponent<T>() where T : Component, new() => (T)AddComponent(new T());
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();

		internal Component AddComponent(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			return c;
		}

		/// <summary>
		/// Only the whole name is matched, so a path with '/' gives null here, unlike Unity, which
		/// walks the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();

		// A deep copy of this object, its children and components, placed in the scene; the copy of
		// the root is named "(Clone)".
		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag };
			Transform t = copy.transform;
			t.localPosition = transform.localPosition;
			t.localRotation = transform.localRotation;
			t.localScale = transform.localScale;
			if (parent != null) { t.p = parent; parent.children.Add(t); }
			foreach (Component c in components)
				if (!(c is Transform)) copy.AddComponent(c.Copy());
			foreach (Transform child in transform.children.ToList())
				child.gameObject.Copy(t);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool removed;
		internal override bool gone => gameObject is null || gameObject.destroyed || removed;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public AudioSource audio => gameObject.audio;
		public Animation animation => gameObject.animation;
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

		public void Invoke(string methodName, float time) =>
			StartCoroutine(InvokeLater(methodName, time));

		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Send(this, methodName);
		}

		public static void print(object message) => Debug.Log(message);

		internal override Component Copy()
		{
			MonoBehaviour b = (MonoBehaviour)base.Copy();
			b.started = false;
			return b;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int wakeFrame;
		internal float wakeTime;

		internal void Step()
		{
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
			}
			catch (Exception e)
			{
				done = true;
				Engine.Report(e);
				return;
			}
			wakeFrame = Engine.frame + 1;
			// Any yielded value other than WaitForSeconds, a Coroutine included, waits just one
			// frame here. Unity waits for a yielded coroutine to finish.
			wakeTime = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform p;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		internal Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);

		public Vector3 position
		{
			get => p is null ? lp : p.position + p.rotation * Vector3.Scale(p.lossyScale, lp);
			set => lp = p is null ? value : Divide(Quaternion.Inverse(p.rotation) * (value - p.position), p.lossyScale);
		}
		public Quaternion rotation
		{
			get => p is null ? lr : p.rotation * lr;
			set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get => p;
			set
			{
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				p?.children.Remove(this);
				p = value;
				p?.children.Add(this);
				position = pos;
				rotation = rot;
				ls = p is null ? scale : Divide(scale, p.lossyScale);
			}
		}

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

		/// <summary>
		/// Only direct children are searched, by exact name. Unity also accepts a path such as
		/// "a/b", which finds nothing here.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
		public void Rotate(Vector3 eulers, Space relativeTo) =>
			rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(eulers) : Quaternion.Euler(eulers) * rotation;

		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}
}
