// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.UI), written for this project
// from how the game's scripts use it; it is not Unity's code. It is a small working engine: objects,
// components, a player loop (Awake, OnEnable, Start, Update, coroutines, LateUpdate, OnDisable, OnDestroy)
// driven by Host.Frame, an orthographic camera with box-collider raycasts, placeholder animation, audio and
// particle timing, PlayerPrefs in a JSON file and Resources read from the program's Resources/ folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] are what Unity's serializer reads

namespace UnityEngine
{
	// ======================================================================== driver (not a Unity API)

	/// <summary>Drives the stand-in: frames, reset, reports to the host program.</summary>
	public static class Host
	{
		public static event Action<string> Reported;
		public static void Report(string line) { Reported?.Invoke(line); }

		/// <summary>All live GameObjects, in creation order.</summary>
		public static IEnumerable<GameObject> Objects => _objects.ToArray();

		internal static readonly List<GameObject> _objects = new List<GameObject>();
		internal static readonly List<Component> _components = new List<Component>();
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> _destroyQueue = new List<KeyValuePair<Object, double>>();

		public static void Frame(float dt = 1f / 60f)
		{
			Time._Advance(dt);
			Input._BeginFrame();
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (var b in _behaviours.ToArray())
					if (!b._started && b._awoken && b.isActiveAndEnabled) { b._started = true; any = true; _Call(b, "Start"); }
				if (!any) break;
			}
			foreach (var b in _behaviours.ToArray())
				if (b._started && b.isActiveAndEnabled) _Call(b, "Update");
			foreach (var c in _coroutines.ToArray()) c._Tick();
			_coroutines.RemoveAll(c => c._done);
			foreach (var b in _behaviours.ToArray())
				if (b._started && b.isActiveAndEnabled) _Call(b, "LateUpdate");
			if (_destroyQueue.Count > 0)
			{
				var due = _destroyQueue.Where(d => d.Value <= Time._t).ToList();
				_destroyQueue.RemoveAll(d => d.Value <= Time._t);
				foreach (var d in due) Object._DestroyNow(d.Key);
			}
			Input._EndFrame();
		}

		/// <summary>Destroys every object (no callbacks), resets Time, Input and reloads PlayerPrefs.</summary>
		public static void Reset()
		{
			// Unloading the scene: OnDisable where it was enabled, then nothing is left.
			foreach (var go in _objects.ToArray()) foreach (var c in go._comps) if (c is MonoBehaviour b) b._Deactivate();
			foreach (var go in _objects) { go._destroyed = true; foreach (var c in go._comps) c._destroyed = true; }
			Reported = null;
			_objects.Clear(); _components.Clear(); _behaviours.Clear(); _coroutines.Clear(); _destroyQueue.Clear();
			Time._Reset(); Input._Reset(); PlayerPrefs._Reset();
			Application.platform = RuntimePlatform.Android;
		}

		static readonly Dictionary<(Type, string), MethodInfo> _cb = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> _msg = new Dictionary<(Type, string, Type), MethodInfo>();

		internal static void _Call(MonoBehaviour b, string name)
		{
			var t = b.GetType();
			if (!_cb.TryGetValue((t, name), out var m))
			{
				for (var k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
					m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				_cb[(t, name)] = m;
			}
			if (m == null) return;
			if (_Invoke(b, m, null) is IEnumerator e) b.StartCoroutine(e);
		}

		internal static object _Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		internal static void _Send(GameObject go, string name, object arg)
		{
			if (go == null || !go.activeInHierarchy) return;
			foreach (var c in go._comps.ToArray())
			{
				if (!(c is MonoBehaviour b) || b._destroyed) continue;
				var key = (b.GetType(), name, arg?.GetType());
				if (!_msg.TryGetValue(key, out var m))
				{
					MethodInfo none = null;
					for (var k = b.GetType(); k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
						foreach (var mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (mi.Name != name) continue;
							var ps = mi.GetParameters();
							if (ps.Length == 0) none = none ?? mi;
							else if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) { m = mi; break; }
						}
					m = m ?? none;
					_msg[key] = m;
				}
				// A behaviour with no matching method is passed over silently. Unity's SendMessage
				// uses the RequireReceiver option by default, so it logs an error when no
				// component on the object receives the message.
				if (m != null) _Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
		}
	}

	// ======================================================================== objects

	public class Object
	{
		internal bool _destroyed;
		string _name = "";

		public virtual string name { get => _name; set => _name = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a._destroyed, bn = b is null || b._destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;

		/// <summary>Clones the whole hierarchy of a GameObject (or of a component's object, returning the clone's
		/// component): every component with its serialized fields, references inside the hierarchy pointing at the clone.
		/// Without a position the clone, at the root, keeps the original's local placement.</summary>
		public static T Instantiate<T>(T original) where T : Object => (T)_Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)_Clone(original, position, rotation);

		/// <summary>Destroyed at the end of the frame (or after t seconds of scaled time).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj is null) return;
			Host._destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time._t + t));
		}

		internal static void _DestroyNow(Object o)
		{
			if (o._destroyed) return;
			if (o is GameObject go)
			{
				go._dying = true;
				GameObject._Refresh(go);
				_Kill(go);
				var p = go._t._parent;
				if (p != null) { p._children.Remove(go._t); go._t._parent = null; }
			}
			else if (o is Component c) { if (!(c is Transform)) _DestroyComponent(c); }
			else o._destroyed = true;
		}

		static void _Kill(GameObject go)
		{
			foreach (var ch in go._t._children.ToArray()) _Kill(ch._go);
			foreach (var c in go._comps.ToArray()) _DestroyComponent(c);
			go._t._destroyed = true;
			go._destroyed = true;
			Host._objects.Remove(go);
		}

		static void _DestroyComponent(Component c)
		{
			// Transforms are skipped silently here. Unity logs an error when asked to destroy a
			// Transform component.
			if (c._destroyed || c is Transform) return;
			if (c._go._cachedActive) c._Deactivate();
			if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb._awoken) Host._Call(mb, "OnDestroy"); Host._behaviours.Remove(mb); }
			c._destroyed = true;
			c._go._comps.Remove(c);
			Host._components.Remove(c);
		}

		static Object _Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			// A null original throws NullReferenceException here, and an original that is neither
			// a GameObject nor a Component fails the cast. Unity throws ArgumentException for
			// null, and it can clone other object types such as materials.
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject root = _CloneTree(src, map, pairs);
			foreach (var (s, d) in pairs) Serializer.CopyFields(s, d, map, 0);
			root.name = src.name + "(Clone)";
			if (pos.HasValue) { root._t._lp = pos.Value; root._t._lr = rot.Value; }
			GameObject._Refresh(root);
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject _CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name, false);
			go._activeSelf = src._activeSelf; go._tag = src._tag;
			go._t._lp = src._t._lp; go._t._lr = src._t._lr; go._t._ls = src._t._ls;
			map[src] = go; map[src._t] = go._t;
			foreach (var c in src._comps)
			{
				if (c is Transform || c._destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._Attach(go);
				map[c] = n; pairs.Add((c, n));
			}
			foreach (var ch in src._t._children)
			{
				if (ch._go._destroyed) continue;
				var cg = _CloneTree(ch._go, map, pairs);
				cg._t._parent = go._t; go._t._children.Add(cg._t);
			}
			return go;
		}
	}

	/// <summary>Copies serialized fields the way Unity's serializer sees them (used by Instantiate).</summary>
	static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type t)
		{
			if (_fields.TryGetValue(t, out var r)) return r;
			var list = new List<FieldInfo>();
			for (var k = t; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						list.Add(f);
			return _fields[t] = list.ToArray();
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !IsCollection(t.GetGenericArguments()[0]) && Serializable(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition) return false;
			if (t.Namespace == "UnityEngine") return t.IsValueType || t.IsSerializable;
			return t.IsSerializable && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
		}

		static bool IsCollection(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
			if (depth > 10) return null;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList l && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in l) n.Add(Copy(e, map, depth + 1));
				return n;
			}
			object d = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, d, map, depth + 1);
			return d;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _comps = new List<Component>();
		internal readonly Transform _t;
		internal bool _activeSelf = true, _cachedActive, _dying;
		internal string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool active)
		{
			this.name = name;
			_t = new Transform(); _t._go = this; _comps.Add(_t);
			_cachedActive = active;
			Host._objects.Add(this);
		}

		public Transform transform => _t;
		public GameObject gameObject => this;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed) return false;
				for (var t = _t; t != null; t = t._parent)
					if (!t._go._activeSelf || t._go._dying) return false;
				return true;
			}
		}
		public string tag { get => _tag; set => _tag = value; }
		/// <summary>
		/// A plain string comparison, so a tag name that was never defined just gives false in this
		/// stub. Unity throws for an undefined tag.
		/// </summary>
		public bool CompareTag(string tag) => _tag == tag;

		public void SetActive(bool value)
		{
			if (_destroyed || _activeSelf == value) return;
			_activeSelf = value;
			_Refresh(this);
		}

		/// <summary>Runs Awake/OnEnable or OnDisable where the hierarchy's active state changed.</summary>
		internal static void _Refresh(GameObject go)
		{
			if (go._destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go._cachedActive)
			{
				go._cachedActive = now;
				foreach (var c in go._comps.ToArray())
				{
					if (c._destroyed) continue;
					if (go.activeInHierarchy != now) break;
					if (now) c._Activate(); else c._Deactivate();
				}
			}
			foreach (var ch in go._t._children.ToArray()) _Refresh(ch._go);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1 })
					if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(type, true);
			c._Attach(this);
			if (_cachedActive && activeInHierarchy) c._Activate();
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (var c in _comps) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => _comps.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var res = new List<Component>();
			_Collect(typeof(T), includeInactive, res);
			return res.Cast<T>().ToArray();
		}
		void _Collect(Type type, bool inactive, List<Component> res)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (var c in _comps) if (!c._destroyed && type.IsInstanceOfType(c)) res.Add(c);
			foreach (var ch in _t._children) ch._go._Collect(type, inactive, res);
		}
		/// <summary>Calls the method (public or not) on every MonoBehaviour of an active object.</summary>
		public void SendMessage(string methodName, object value) => Host._Send(this, methodName, value);
	}

	public class Component : Object
	{
		internal GameObject _go;

		internal void _Attach(GameObject go)
		{
			_go = go; go._comps.Add(this);
			Host._components.Add(this);
			if (this is MonoBehaviour mb) Host._behaviours.Add(mb);
		}
		internal virtual void _Activate() { }
		internal virtual void _Deactivate() { }

		public GameObject gameObject => _go;
		public Transform transform => _go?._t;
		public override string name { get => _go.name; set => _go.name = value; }
		public bool CompareTag(string tag) => _go.CompareTag(tag);
		public T GetComponent<T>() => _go.GetComponent<T>();
		public Component GetComponent(Type type) => _go.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
	}


	public class Transform : Component
	{
		internal Vector3 _lp, _ls = Vector3.one;
		internal Quaternion _lr = Quaternion.identity;
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		/// <summary>Setting it keeps the world position, rotation and (approximately) scale, as Unity does.</summary>
		public Transform parent
		{
			get => _parent;
			set
			{
				var p = value is null || value._destroyed ? null : value;
				if (ReferenceEquals(p, _parent)) return;
				Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
				_parent?._children.Remove(this);
				_parent = p;
				p?._children.Add(this);
				position = wp; rotation = wr;
				_ls = p == null ? ws : Div(ws, p.lossyScale);
				GameObject._Refresh(_go);
			}
		}
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];

		public Vector3 localPosition { get => _lp; set => _lp = value; }
		public Vector3 localScale { get => _ls; set => _ls = value; }
		public Vector3 position
		{
			get => _parent == null ? _lp : _parent.TransformPoint(_lp);
			set => _lp = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? _lr : _parent.rotation * _lr;
			set => _lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 lossyScale => _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		public Vector3 TransformPoint(Vector3 p)
		{
			for (var t = this; t != null; t = t._parent) p = t._lp + t._lr * Vector3.Scale(t._ls, p);
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(_lr) * (p - _lp), _ls);
		}

		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!_destroyed && _go != null && _go._cachedActive && _go.activeInHierarchy) _EnabledChanged(value);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && !_destroyed && _go != null && _go.activeInHierarchy;
		internal virtual void _EnabledChanged(bool value) { if (!value) _Deactivate(); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _enabledCalled, _started;

		internal override void _Activate()
		{
			if (!_awoken) { _awoken = true; Host._Call(this, "Awake"); }
			if (enabled && !_enabledCalled && !_destroyed && _go.activeInHierarchy) { _enabledCalled = true; Host._Call(this, "OnEnable"); }
		}
		internal override void _Deactivate()
		{
			if (_enabledCalled) { _enabledCalled = false; Host._Call(this, "OnDisable"); }
			StopAllCoroutines();
		}
		internal override void _EnabledChanged(bool value)
		{
			if (value && _awoken && !_enabledCalled) { _enabledCalled = true; Host._Call(this, "OnEnable"); }
			else if (!value && _enabledCalled) { _enabledCalled = false; Host._Call(this, "OnDisable"); }
		}

		/// <summary>Runs the routine to its first yield now; returns null on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Starting a coroutine on an inactive object gives null with no message in this stub.
			// Unity also returns without running the routine, but it logs an error saying the game
			// object is inactive.
			if (routine == null || _destroyed || !_go.activeInHierarchy) return null;
			var c = new Coroutine { _owner = this, _root = routine };
			c._stack.Push(routine);
			Host._coroutines.Add(c);
			c._Run();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine._owner == this) routine._done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Host._coroutines) if (c._owner == this && c._root == routine) c._done = true; }
		public void StopAllCoroutines() { foreach (var c in Host._coroutines) if (c._owner == this) c._done = true; }
	}

	// ======================================================================== coroutines

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float _s; public WaitForSeconds(float seconds) { _s = seconds; } }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> _p;
		public WaitWhile(Func<bool> predicate) { _p = predicate; }
		public override bool keepWaiting => _p();
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> _p;
		public WaitUntil(Func<bool> predicate) { _p = predicate; }
		public override bool keepWaiting => !_p();
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _root;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		internal object _wait;
		internal int _frame;
		internal double _until;

		internal void _Run()
		{
			while (!_done)
			{
				var top = _stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); _done = true; return; }
				if (_done) return;
				if (!more)
				{
					_stack.Pop();
					if (_stack.Count == 0) { _done = true; return; }
					continue;
				}
				object y = top.Current;
				_wait = y;
				if (y is CustomYieldInstruction cy) { if (!Waiting(cy)) continue; }
				else if (y is IEnumerator ie) { _stack.Push(ie); continue; }
				else if (y is Coroutine co) { if (co._done) continue; }
				else if (y is WaitForSeconds ws) _until = Time._t + ws._s;
				_frame = Time.frameCount;
				return;
			}
		}

		bool Waiting(CustomYieldInstruction cy)
		{
			try { return cy.keepWaiting; }
			catch (Exception e) { Debug.LogException(e); _done = true; return true; }
		}

		internal void _Tick()
		{
			if (_done) return;
			if (_owner._destroyed) { _done = true; return; }
			if (Time.frameCount <= _frame) return;
			switch (_wait)
			{
				case WaitForSeconds _: if (Time._t < _until) return; break;
				case CustomYieldInstruction cy: if (Waiting(cy)) return; break;
				case Coroutine co: if (!co._done) return; break;
			}
			_Run();
		}
	}

	// ======================================================================== math

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public static Vector3 MoveTowards(Vector3 a, Vector3 b, float d) { var v = b - a; float m = v.magnitude; return m <= d || m == 0 ? b : a + v / m * d; }
		/// <summary>Interpolates the direction on the sphere and the length linearly.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1e-6f || mb < 1e-6f) return Lerp(a, b, t);
			Vector3 na = a / ma, nb = b / mb;
			float dot = Mathf.Clamp(Dot(na, nb), -1f, 1f);
			Vector3 rel = nb - na * dot;
			if (rel.magnitude < 1e-6f) return Lerp(a, b, t);
			double th = Math.Acos(dot) * t;
			return (na * (float)Math.Cos(th) + rel.normalized * (float)Math.Sin(th)) * (ma + (mb - ma) * t);
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		static Quaternion Axis(double deg, int axis)
		{
			double h = deg * Math.PI / 360.0;
			float s = (float)Math.Sin(h), c = (float)Math.Cos(h);
			return new Quaternion(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0, c);
		}
		/// <summary>Unity's order: z, then x, then y.</summary>
		public static Quaternion Euler(float x, float y, float z) => Axis(y, 1) * Axis(x, 0) * Axis(z, 2);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		/// <summary>Angles read back in 0..360 (from the rotation matrix, z-x-y order).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				double m12 = 2 * (y * z - x * w), m02 = 2 * (x * z + y * w), m22 = 1 - 2 * (x * x + y * y);
				double m10 = 2 * (x * y + z * w), m11 = 1 - 2 * (x * x + z * z);
				double m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - y * w);
				if (Math.Abs(m12) < 0.999999)
					return new Vector3(Deg(Math.Asin(-m12)), Deg(Math.Atan2(m02, m22)), Deg(Math.Atan2(m10, m11)));
				return new Vector3(Deg(m12 < 0 ? Math.PI / 2 : -Math.PI / 2), Deg(Math.Atan2(-m20, m00)), 0f);
			}
		}
		static float Deg(double rad)
		{
			float a = (float)(rad * 180.0 / Math.PI) % 360f;
			if (a < 0) a += 360f;
			return a >= 360f ? 0f : a + 0f;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n == 0 ? q : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			float cx = q.y * v.z - q.z * v.y, cy = q.z * v.x - q.x * v.z, cz = q.x * v.y - q.y * v.x;
			float dx = q.y * cz - q.z * cy, dy = q.z * cx - q.x * cz, dz = q.x * cy - q.y * cx;
			return new Vector3(v.x + 2 * (q.w * cx + dx), v.y + 2 * (q.w * cy + dy), v.z + 2 * (q.w * cz + dz));
		}
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color white => new Color(1, 1, 1, 1);
		public static bool operator ==(Color x, Color y) => x.Equals(y);
		public static bool operator !=(Color x, Color y) => !x.Equals(y);
		public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float MoveTowards(float cur, float target, float maxDelta) => Math.Abs(target - cur) <= maxDelta ? target : cur + Math.Sign(target - cur) * maxDelta;
		public static float PingPong(float t, float length)
		{
			float l2 = length * 2f;
			t = Clamp(t - (float)Math.Floor(t / l2) * l2, 0f, l2);
			return length - Math.Abs(t - length);
		}
		public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return to * t + from * (1f - t); }
		public static float Exp(float p) => (float)Math.Exp(p);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Random
	{
		static System.Random _r = new System.Random();
		/// <summary>
		/// The same seed gives System.Random's sequence, not the numbers Unity's own generator
		/// would give for that seed.
		/// </summary>
		public static void InitState(int seed) { _r = new System.Random(seed); }
		/// <summary>Integer in [min, max) (max exclusive); min when max &lt;= min.</summary>
		public static int Range(int min, int max) => max <= min ? min : _r.Next(min, max);
		/// <summary>Float in [min, max].</summary>
		public static float Range(float min, float max) => min + (float)_r.NextDouble() * (max - min);
		public static float value => (float)_r.NextDouble();
	}

	public static class Time
	{
		internal static double _t, _ut;
		public static float time => (float)_t;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void _Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt; _ut += dt;
			// Any dt is taken as it is. Unity caps deltaTime at Time.maximumDeltaTime, which is a
			// third of a second by default.
			deltaTime = dt * timeScale; _t += deltaTime;
		}
		internal static void _Reset() { _t = _ut = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0; }
	}

	/// <summary>Log prints to stderr only when UNITY_LOG=1; exceptions caught in callbacks always go to stderr.</summary>
	public static class Debug
	{
		static readonly bool _verbose = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";
		public static void Log(object message) { if (_verbose) Console.Error.WriteLine(message); }
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}

	// ======================================================================== data

	/// <summary>A flat JSON object file: $PLAYERPREFS, else PlayerPrefs.json in the current folder.
	/// Read on first use (again after Host.Reset), written on every Set.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _d;
		static string FilePath { get { var p = Environment.GetEnvironmentVariable("PLAYERPREFS"); return string.IsNullOrEmpty(p) ? "PlayerPrefs.json" : p; } }

		static Dictionary<string, object> D
		{
			get
			{
				if (_d != null) return _d;
				_d = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return _d;
				// Only string values and numbers that fit an int are read back. Any other value in
				// the file, such as a fractional number, is dropped, whereas Unity's PlayerPrefs
				// also stores floats.
				using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					foreach (var p in doc.RootElement.EnumerateObject())
						if (p.Value.ValueKind == JsonValueKind.String) _d[p.Name] = p.Value.GetString();
						else if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out int i)) _d[p.Name] = i;
				return _d;
			}
		}

		static void Write()
		{
			var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			using (var fs = File.Create(FilePath))
			using (var w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				w.WriteStartObject();
				foreach (var kv in D)
					if (kv.Value is int i) w.WriteNumber(kv.Key, i); else w.WriteString(kv.Key, (string)kv.Value);
				w.WriteEndObject();
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		/// <summary>
		/// The file is rewritten on each call. Unity keeps changes in memory until PlayerPrefs.Save
		/// or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { D[key] = value; Write(); }
		public static void SetString(string key, string value) { D[key] = value ?? ""; Write(); }
		internal static void _Reset() { _d = null; }
	}

	public class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	/// <summary>Text assets from &lt;program folder&gt;/Resources/&lt;path&gt;(.json|.txt|.bytes|exact name); null if none.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// Any type that a TextAsset cannot be assigned to gives null here. Unity's
			// Resources.Load loads assets of any type, such as prefabs, sprites and audio clips.
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
			string b = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (var f in new[] { b + ".json", b + ".txt", b + ".bytes", b })
				if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) } as T;
			return null;
		}
	}

	/// <summary>Public fields (not properties, not [NonSerialized], types Unity serializes) over System.Text.Json;
	/// missing keys keep the field initializers.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions _o = new JsonSerializerOptions
		{
			IncludeFields = true,
			AllowTrailingCommas = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Modify } },
		};

		static void Modify(JsonTypeInfo ti)
		{
			if (ti.Kind != JsonTypeInfoKind.Object) return;
			for (int i = ti.Properties.Count - 1; i >= 0; i--)
				if (!(ti.Properties[i].AttributeProvider is FieldInfo f) || f.IsNotSerialized || !Serializer.Serializable(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType))
					ti.Properties.RemoveAt(i);
		}

		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, _o);
	}

	// ======================================================================== input and screen

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static Vector3 _mouse, _mouseNext;
		static bool _held, _heldNext, _down, _up;
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysNext = new HashSet<KeyCode>();
		static Touch[] _touches = new Touch[0], _touchesNext;

		// ---- feeding (stand-in driver API)
		/// <summary>Mouse position and button 0 held or not, from the next frame on.</summary>
		public static void SetMouse(Vector3 screenPos, bool held) { _mouseNext = screenPos; _heldNext = held; }
		/// <summary>GetKeyDown(key) is true during the next frame only.</summary>
		public static void PressKey(KeyCode key) { _keysNext.Add(key); }
		/// <summary>The touches seen from the next frame on, until set again.</summary>
		public static void SetTouches(params Touch[] touches) { _touchesNext = touches ?? new Touch[0]; }

		internal static void _BeginFrame()
		{
			_down = _heldNext && !_held; _up = !_heldNext && _held;
			_held = _heldNext; _mouse = _mouseNext;
			_keys.Clear(); _keys.UnionWith(_keysNext); _keysNext.Clear();
			if (_touchesNext != null) { _touches = _touchesNext; _touchesNext = null; }
		}
		internal static void _EndFrame() { _keys.Clear(); }
		internal static void _Reset()
		{
			_mouse = _mouseNext = Vector3.zero; _held = _heldNext = _down = _up = false;
			_keys.Clear(); _keysNext.Clear(); _touches = new Touch[0]; _touchesNext = null;
		}

		// ---- Unity API
		public static Vector3 mousePosition => _mouse;
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false here. In Unity they
		/// report the right and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && _held;
		public static bool GetMouseButtonDown(int button) => button == 0 && _down;
		public static bool GetMouseButtonUp(int button) => button == 0 && _up;
		/// <summary>
		/// Only "Fire1" is known, and it follows the fed mouse button. Unity reads buttons from its
		/// input settings and throws for a name that is not set up there.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && _down;
		public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);
		/// <summary>
		/// Key state lives for one frame only, so GetKey is true just on the frame the key was
		/// pressed. Unity's GetKey stays true for as long as the key is held down.
		/// </summary>
		public static bool GetKey(KeyCode key) => _keys.Contains(key);
		public static int touchCount => _touches.Length;
		public static Touch[] touches => (Touch[])_touches.Clone();
		public static Touch GetTouch(int index) => _touches[index];
		/// <summary>Clears this frame's mouse down/up edges and key presses.</summary>
		public static void ResetInputAxes() { _down = _up = false; _keys.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 720 by 1280 pixels. Unity reports the real size of the
		/// window or device screen.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
	}

	// ======================================================================== camera and physics

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; }
		public Vector3 direction { get; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
	}

	/// <summary>Orthographic only, looking along its forward (+z unrotated).</summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		[SerializeField] float m_Aspect;
		public float aspect { get => m_Aspect > 0 ? m_Aspect : (float)Screen.width / Screen.height; set => m_Aspect = value; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		/// <summary>The first enabled camera on an active object tagged MainCamera, else the first enabled one.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var c in Host._components)
					if (c is Camera cam && cam.isActiveAndEnabled)
					{
						if (cam.CompareTag("MainCamera")) return cam;
						first = first ?? cam;
					}
				// The fallback to the first enabled camera is specific to this stub. Unity's
				// Camera.main gives null when no enabled camera is tagged MainCamera.
				return first;
			}
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			var t = transform; var q = t.rotation;
			// The orthographic flag is never read, so a camera set to perspective still casts
			// parallel rays from its view rectangle. Unity would spread the rays by the field of
			// view.
			float hx = ((p.x / pixelWidth) * 2f - 1f) * orthographicSize * aspect, hy = ((p.y / pixelHeight) * 2f - 1f) * orthographicSize;
			var fwd = q * Vector3.forward;
			return new Ray(t.position + q * Vector3.right * hx + q * Vector3.up * hy + fwd * nearClipPlane, fwd);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var d = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3((d.x / (orthographicSize * aspect) + 1f) * 0.5f * pixelWidth, (d.y / orthographicSize + 1f) * 0.5f * pixelHeight, d.z);
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		internal virtual bool _Raycast(Ray ray, float maxDistance, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Size; set => m_Size = value; }

		/// <summary>Slab test in the collider's local space (the map is affine, so distances are kept).</summary>
		internal override bool _Raycast(Ray ray, float maxDistance, out float distance)
		{
			distance = 0;
			var t = transform; var ls = t.lossyScale;
			if (ls.x == 0 || ls.y == 0 || ls.z == 0) return false;
			Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			o -= m_Center;
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				double h = Math.Abs(m_Size[i]) * 0.5;
				if (Math.Abs(d[i]) < 1e-12) { if (Math.Abs(o[i]) > h) return false; continue; }
				double t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmin > tmax || tmin < 0 || tmin > maxDistance) return false;
			distance = (float)tmin;
			return true;
		}
	}

	public static class Physics
	{
		/// <summary>Nearest hit among active, enabled box colliders (rays starting inside a box miss it).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default;
			float best = float.PositiveInfinity;
			foreach (var c in Host._components)
				if (c is Collider col && col.enabled && col.gameObject.activeInHierarchy && col._Raycast(ray, maxDistance, out float d) && d < best)
				{
					best = d;
					hitInfo = new RaycastHit { collider = col, distance = d, point = ray.GetPoint(d) };
				}
			return !(hitInfo.collider is null);
		}
	}

	// ======================================================================== rendering

	public class Shader : Object
	{
		static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
		public static int PropertyToID(string name) { if (!_ids.TryGetValue(name, out int id)) _ids[name] = id = _ids.Count + 1; return id; }
	}

	public class Material : Object
	{
		readonly Dictionary<int, float> _f = new Dictionary<int, float>();
		public void SetFloat(int nameID, float value) => _f[nameID] = value;
		public float GetFloat(int nameID) => _f.TryGetValue(nameID, out var v) ? v : 0f;
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
	}

	public class MeshRenderer : Renderer { }

	// ======================================================================== animation, audio, particles

	public class AnimationClip : Object
	{
		/// <summary>Seconds; set by the host for its placeholder clips.</summary>
		public float length { get; set; }
		/// <summary>The scale the clip leaves its object at, where it animates the scale (the placeholder's only curve).</summary>
		public Vector3? scale;
	}

	/// <summary>Holds named placeholder clips; a clip "plays" for its length in scaled time from Play.</summary>
	public class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_Names = new List<string>();
		string _cur;
		AnimationClip _curClip;
		double _start;

		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip { get => m_Clip; set => m_Clip = value; }

		public void AddClip(AnimationClip clip, string newName)
		{
			int i = m_Names.IndexOf(newName);
			if (i >= 0) m_Clips[i] = clip; else { m_Clips.Add(clip); m_Names.Add(newName); }
		}
		public AnimationClip GetClip(string name)
		{
			int i = m_Names.IndexOf(name);
			return i >= 0 ? m_Clips[i] : m_Clip != null && m_Clip.name == name ? m_Clip : null;
		}

		/// <summary>Plays the default clip; false (nothing plays) without one or on an inactive object.</summary>
		public bool Play() => m_Clip != null && Start(m_Clip.name, m_Clip);
		/// <summary>Plays the named clip; false (nothing plays) for an unknown name or on an inactive object.</summary>
		public bool Play(string animation)
		{
			var c = GetClip(animation);
			return c != null && Start(animation, c);
		}
		bool Start(string name, AnimationClip c)
		{
			if (!isActiveAndEnabled) return false;
			_cur = name; _curClip = c; _start = Time._t;
			// A placeholder clip's end scale is applied at once when play begins. Unity would move
			// the scale along the clip's curve over the clip's length.
			if (c.scale.HasValue) transform.localScale = c.scale.Value;
			return true;
		}
		public void Stop() { _cur = null; }

		public bool isPlaying => _cur != null && isActiveAndEnabled && Time._t < _start + _curClip.length;
		public bool IsPlaying(string name) => _cur == name && isPlaying;

		internal override void _Deactivate() { _cur = null; }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
	}

	/// <summary>Cubic Hermite between keys sorted by time, clamped outside them.</summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys;
		public AnimationCurve(params Keyframe[] keys) { m_Keys = keys.OrderBy(k => k.time).ToArray(); }

		public float Evaluate(float t)
		{
			var k = m_Keys;
			if (k.Length == 0) return 0f;
			if (t <= k[0].time) return k[0].value;
			if (t >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 0;
			while (t > k[i + 1].time) i++;
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0) return b.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}

		/// <summary>Flat tangents at both ends: a smooth step from start to end.</summary>
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds; set by the host for its placeholder clips.</summary>
		public float length { get; set; }
	}

	/// <summary>Plays the clip for its length divided by pitch in real (unscaled) time; a loop plays until stopped,
	/// and turning loop off lets the current pass finish.</summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		public float volume = 1f;
		public float pitch = 1f;
		/// <summary>
		/// This flag is stored but never acted on. Unity starts the clip by itself when the source
		/// wakes if playOnAwake is true, whereas here a source stays silent until Play is called.
		/// </summary>
		public bool playOnAwake = true;
		bool _playing;
		double _start;

		public AudioClip clip { get => m_Clip; set { if (!ReferenceEquals(value, m_Clip)) _playing = false; m_Clip = value; } }
		public bool loop
		{
			get => m_Loop;
			set
			{
				if (m_Loop && !value && _playing && m_Clip != null && Length > 0)
					_start += Math.Floor((Time._ut - _start) / Length) * Length;
				m_Loop = value;
			}
		}
		double Length => m_Clip.length / Math.Max(Math.Abs(pitch), 0.01);

		public bool isPlaying => _playing && m_Clip != null && isActiveAndEnabled && (m_Loop || Time._ut < _start + Length);
		/// <summary>
		/// A disabled source or inactive object is ignored silently. Unity logs a warning when
		/// asked to play a disabled audio source.
		/// </summary>
		public void Play() { if (isActiveAndEnabled) { _playing = true; _start = Time._ut; } }
		public void Stop() { _playing = false; }
		internal override void _Deactivate() => Stop();
	}

	/// <summary>Plays for its main.duration (default 1 s) in scaled time.</summary>
	public class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 1f;
		[SerializeField] float m_Rate = 10f;
		bool _playing;
		double _start;

		/// <summary>
		/// isPlaying always turns false once the duration has passed. In Unity a looping system,
		/// which is the default for a new particle system, keeps playing until stopped.
		/// </summary>
		public bool isPlaying => _playing && gameObject.activeInHierarchy && Time._t < _start + m_Duration;
		public float emissionRate { get => m_Rate; set => m_Rate = value; }
		public MainModule main => new MainModule(this);

		/// <summary>Starts this system and those of its active children (already playing ones go on).</summary>
		public void Play()
		{
			foreach (var ps in GetComponentsInChildren<ParticleSystem>())
				if (!ps.isPlaying) { ps._playing = true; ps._start = Time._t; }
		}
		public void Stop() { foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps._playing = false; }
		internal override void _Deactivate() { _playing = false; }

		public struct MainModule
		{
			readonly ParticleSystem _ps;
			internal MainModule(ParticleSystem ps) { _ps = ps; }
			public float duration { get => _ps.m_Duration; set => _ps.m_Duration = value; }
		}
		public struct MinMaxCurve { }
	}

	// ======================================================================== application and attributes

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7,
		Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
	}

	public static class Application
	{
		/// <summary>Android unless the host sets another.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		/// <summary>
		/// Nothing is opened: the URL is only passed to the host program's Reported listeners.
		/// </summary>
		public static void OpenURL(string url) => Host.Report("OpenURL " + url);
		/// <summary>
		/// The program keeps running. The request only reaches the host program through Reported.
		/// </summary>
		public static void Quit() => Host.Report("Quit");
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		/// <summary>
		/// Only the two-type constructor exists in this stub. Unity's attribute also accepts one or
		/// three component types.
		/// </summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}

namespace UnityEngine.UI
{
	/// <summary>Placeholder: two scripts import this namespace but use none of its types.</summary>
	public static class UIPlaceholder { }
}
