// The host's part of the engine stand-in (not engine API): keeps the live objects, builds prefabs
// (assets that get no messages), copies objects for Instantiate, and runs frames: physics
// contacts, Start, Update, animations, coroutines, then destroys. It also sends the
// application's pause and quit messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

#pragma warning disable SYSLIB0050 // the engine keeps the fields that [Serializable] and [NonSerialized] mark

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double resumeAt;
		internal CustomYieldInstruction waitOn;
		internal int lastFrame;
		internal bool done;
	}
}

public static class HostLoop
{
	public const float Step = 1f / 60;
	public static int frame { get; private set; }
	internal static bool makingAsset;
	static bool loading;
	static double now;

	static readonly List<Component> components = new List<Component>();
	static readonly List<Coroutine> routines = new List<Coroutine>();
	static readonly List<Object> doomed = new List<Object>();
	static readonly List<KeyValuePair<double, Object>> timedDestroys = new List<KeyValuePair<double, Object>>();
	static HashSet<(int, int)> touching = new HashSet<(int, int)>();
	static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

	// A prefab: an asset that only Instantiate makes live copies of.
	public static GameObject Prefab(string name)
	{
		makingAsset = true;
		try { return new GameObject(name); }
		finally { makingAsset = false; }
	}

	// Objects made between BeginLoad and EndLoad wake together, as a loaded scene does.
	public static void BeginLoad() { loading = true; }
	public static void EndLoad()
	{
		loading = false;
		foreach (MonoBehaviour mb in Live<MonoBehaviour>())
			if (!mb.awoken && mb.gameObject.activeInHierarchy) Wake(mb);
	}

	internal static void Added(Component c)
	{
		if (c.gameObject.isAsset) return;
		components.Add(c);
		if (c is MonoBehaviour mb && !loading && c.gameObject.activeInHierarchy) Wake(mb);
	}

	internal static void Activated(GameObject g)
	{
		if (g.isAsset || loading) return;
		foreach (MonoBehaviour mb in g.GetComponentsInChildren<MonoBehaviour>()) Wake(mb);
	}

	static void Wake(MonoBehaviour mb)
	{
		if (!mb.awoken)
		{
			mb.awoken = true;
			Message(mb, "Awake");
		}
		if (mb.enabled && !mb.destroyed) Message(mb, "OnEnable");
	}

	// All live components of a type, in the order they were made.
	public static List<T> Live<T>()
	{
		List<T> found = new List<T>();
		foreach (Component c in components.ToArray())
			if (c is T t && !c.destroyed) found.Add(t);
		return found;
	}

	internal static Object Find(Type type)
	{
		foreach (Component c in components)
			if (type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy) return c;
		return null;
	}

	internal static IEnumerable<Collider> Colliders()
	{
		foreach (Collider c in Live<Collider>()) if (c.Live) yield return c;
	}

	// ---- Instantiate: the whole hierarchy, references inside it pointing at the copies.

	internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
	{
		GameObject source = original as GameObject ?? ((Component)original).gameObject;
		Dictionary<Object, Object> map = new Dictionary<Object, Object>();
		GameObject copy = CopyTree(source, map);
		copy.name = source.name + "(Clone)";
		copy.transform.localPosition = position ?? source.transform.position;
		copy.transform.localRotation = rotation ?? source.transform.rotation;
		foreach (KeyValuePair<Object, Object> pair in map)
			if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
		foreach (KeyValuePair<Object, Object> pair in map)
			if (pair.Value is Component c && !(c is Transform)) components.Add(c);
		if (!loading && copy.activeInHierarchy)
			foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>()) Wake(mb);
		return map[original];
	}

	static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
	{
		GameObject copy = new GameObject(source.name);
		copy.layer = source.layer;
		copy.SetActive(source.activeSelf);
		map[source] = copy;
		map[source.transform] = copy.transform;
		copy.transform.localPosition = source.transform.localPosition;
		copy.transform.localRotation = source.transform.localRotation;
		foreach (Component c in source.components)
		{
			if (c is Transform) continue;
			Component made = (Component)Activator.CreateInstance(c.GetType(), true);
			copy.Attach(made);
			map[c] = made;
		}
		foreach (Transform child in source.transform.children)
		{
			GameObject childCopy = CopyTree(child.gameObject, map);
			childCopy.transform.parent = copy.transform;
			childCopy.transform.localPosition = child.localPosition;
			childCopy.transform.localRotation = child.localRotation;
		}
		return copy;
	}

	// Copies the fields the engine keeps: public or [SerializeField], not [NonSerialized].
	static void CopyFields(object from, object to, Dictionary<Object, Object> map)
	{
		for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
					f.SetValue(to, CopyValue(f.GetValue(from), map));
	}

	static object CopyValue(object value, Dictionary<Object, Object> map)
	{
		if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
		if (value is Array a)
		{
			Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
			for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
			return copy;
		}
		if (value is IList list && value.GetType().IsGenericType)
		{
			IList copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object item in list) copy.Add(CopyValue(item, map));
			return copy;
		}
		if (value != null && value.GetType().IsClass && value.GetType().IsSerializable && !(value is string) && !(value is Delegate))
		{
			object copy = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, copy, map);
			return copy;
		}
		return value;
	}

	// ---- Destroy: at the end of the frame, or after a delay.

	internal static void Destroy(Object obj, float t)
	{
		if (obj == null) return;
		if (t > 0) timedDestroys.Add(new KeyValuePair<double, Object>(now + t, obj));
		else doomed.Add(obj);
	}

	static void Kill(Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject g)
		{
			// Destroying a prefab asset is silently ignored here; Unity refuses it and logs an
			// error.
			if (g.isAsset) return;
			foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
			foreach (Component c in g.components.ToArray()) Remove(c);
			g.destroyed = true;
			g.transform.parent = null;
		}
		else if (!(obj is Component))
			obj.destroyed = true; // a texture, material or clip
		else if (!(obj is Transform) && !((Component)obj).gameObject.isAsset)
		{
			Remove((Component)obj);
			((Component)obj).gameObject.components.Remove((Component)obj);
		}
	}

	static void Remove(Component c)
	{
		// Destruction sends only OnDestroy here; Unity sends OnDisable first to an enabled
		// behaviour.
		if (c is MonoBehaviour mb && mb.awoken) Message(mb, "OnDestroy");
		c.destroyed = true;
		components.Remove(c);
	}

	// ---- Messages, found by name whatever their access; the most derived one is called.

	static MethodInfo[] Methods(Type type, string name)
	{
		if (!methods.TryGetValue((type, name), out MethodInfo[] found))
		{
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetParameters().Length == m.GetParameters().Length)) list.Add(m);
			methods[(type, name)] = found = list.ToArray();
		}
		return found;
	}

	internal static object Call(MonoBehaviour mb, string name, object value)
	{
		MethodInfo[] found = Methods(mb.GetType(), name);
		MethodInfo m = Array.Find(found, x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? (found.Length > 0 ? found[0] : null);
		if (m == null) return null;
		return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
	}

	static bool Message(MonoBehaviour mb, string name, object value = null)
	{
		if (Methods(mb.GetType(), name).Length == 0) return false;
		try
		{
			if (Call(mb, name, value) is IEnumerator routine) StartCoroutine(mb, routine);
		}
		catch (TargetInvocationException e)
		{
			Debug.Log("Exception in " + mb.GetType().Name + "." + name + ": " + e.InnerException);
		}
		return true;
	}

	internal static bool Send(IEnumerable<Component> targets, string name, object value)
	{
		bool received = false;
		foreach (Component c in targets)
			if (c is MonoBehaviour mb && !mb.destroyed) received |= Message(mb, name, value);
		return received;
	}

	static void SendAll(string name, object value)
	{
		foreach (MonoBehaviour mb in Live<MonoBehaviour>()) Message(mb, name, value);
	}

	// ---- Coroutines: run at once to the first yield, then after each frame's Updates.

	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
	{
		Coroutine c = new Coroutine { owner = owner };
		c.stack.Push(routine);
		routines.Add(c);
		Advance(c);
		return c;
	}

	static void Advance(Coroutine c)
	{
		c.lastFrame = frame;
		c.waitOn = null;
		try
		{
			while (true)
			{
				if (c.owner == null) { c.done = true; return; }
				IEnumerator top = c.stack.Peek();
				if (!top.MoveNext())
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.resumeAt = current is WaitForSeconds w ? now + w.seconds - 1e-6 : 0;
				c.waitOn = current as CustomYieldInstruction;
				return;
			}
		}
		catch (Exception e)
		{
			Debug.Log("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
			c.done = true;
		}
	}

	// ---- Frames.

	public static void Run(float seconds)
	{
		for (int n = (int)Math.Round(seconds / Step); n > 0; n--) StepFrame();
	}

	public static void StepFrame()
	{
		frame++;
		now += Step;
		Time.time = (float)now;
		Time.deltaTime = Step;

		// Physics runs before Start in this stub, so a new object can get OnTriggerEnter before
		// its Start; Unity calls Start before the first physics step.
		MoveBodies();
		Contacts();

		foreach (MonoBehaviour mb in Live<MonoBehaviour>())
			if (!mb.started && mb.awoken && Running(mb))
			{
				mb.started = true;
				Message(mb, "Start");
			}
		// Only Update is sent each frame: FixedUpdate and LateUpdate never run, unlike Unity, and
		// physics shares this one 1/60 s step.
		foreach (MonoBehaviour mb in Live<MonoBehaviour>())
			if (mb.started && Running(mb)) Message(mb, "Update");
		foreach (Animation a in Live<Animation>())
			if (a.enabled && a.gameObject.activeInHierarchy) a.Advance(Step);

		foreach (Coroutine c in routines.ToArray())
			if (!c.done && c.lastFrame != frame && c.resumeAt <= now && (c.waitOn == null || !c.waitOn.keepWaiting)) Advance(c);
		routines.RemoveAll(c => c.done);

		foreach (KeyValuePair<double, Object> d in timedDestroys.ToArray())
			if (d.Key <= now + 1e-6)
			{
				timedDestroys.Remove(d);
				doomed.Add(d.Value);
			}
		while (doomed.Count > 0)
		{
			Object o = doomed[0];
			doomed.RemoveAt(0);
			Kill(o);
		}
	}

	static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

	static void MoveBodies()
	{
		foreach (Rigidbody b in Live<Rigidbody>())
		{
			if (b.isKinematic || b.sleeping || !b.gameObject.activeInHierarchy) continue;
			if (b.useGravity) b.velocity += new Vector3(0, -9.81f, 0) * Step;
			b.transform.position += b.velocity * Step;
			if (b.angularVelocity != Vector3.zero) b.transform.Rotate(b.angularVelocity * (Step * 57.29578f));
		}
	}

	// A trigger that starts to overlap another collider tells both; so do two solid colliders
	// when one has a moving body. Layers that the matrix keeps apart never touch.
	static void Contacts()
	{
		// Each collider's box and body, worked out once a frame.
		List<(Collider c, Rigidbody body, Vector3 min, Vector3 max)> all = new List<(Collider, Rigidbody, Vector3, Vector3)>();
		foreach (Collider c in Colliders())
			if (c.Bounds(out Vector3 min, out Vector3 max)) all.Add((c, c.Body, min, max));
		HashSet<(int, int)> current = new HashSet<(int, int)>();
		List<(Collider, Collider)> started = new List<(Collider, Collider)>();
		foreach (var a in all)
		{
			// A trigger with no Rigidbody still gets contacts here, even against static colliders;
			// Unity sends trigger messages only when one of the pair has a Rigidbody.
			if (!a.c.isTrigger && (a.body == null || a.body.isKinematic)) continue;
			foreach (var b in all)
			{
				if (a.c == b.c || (a.body != null && b.body == a.body) || Physics.Ignored(a.c.gameObject.layer, b.c.gameObject.layer)) continue;
				// Overlap compares the colliders' min/max boxes only, and boxes that just touch do
				// not count; Unity tests the real shapes.
				if (a.max.x <= b.min.x || b.max.x <= a.min.x || a.max.y <= b.min.y || b.max.y <= a.min.y || a.max.z <= b.min.z || b.max.z <= a.min.z) continue;
				(int, int) key = a.c.id < b.c.id ? (a.c.id, b.c.id) : (b.c.id, a.c.id);
				if (current.Add(key) && !touching.Contains(key)) started.Add((a.c, b.c));
			}
		}
		touching = current;
		// Only enter messages are sent, with no Stay or Exit messages as Unity sends, and solid
		// bodies pass through each other instead of being pushed apart.
		foreach ((Collider a, Collider b) in started)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Send(a.gameObject.components.ToArray(), "OnTriggerEnter", b);
				Send(b.gameObject.components.ToArray(), "OnTriggerEnter", a);
			}
			else
			{
				Send(a.gameObject.components.ToArray(), "OnCollisionEnter", new Collision { collider = b });
				Send(b.gameObject.components.ToArray(), "OnCollisionEnter", new Collision { collider = a });
			}
		}
	}

	// ---- The application's messages.

	public static void Pause(bool paused) { SendAll("OnApplicationPause", paused); }
	public static void Quit() { SendAll("OnApplicationQuit", null); }
}
