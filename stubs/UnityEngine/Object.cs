// Stand-in for the Unity engine (UnityEngine), not Unity itself: objects, components and behaviours,
// with only the members the project's scripts call. Host.cs drives them the way Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool m_Destroyed;

		internal virtual bool IsGone { get { return m_Destroyed; } }

		// Unity's null rule: a destroyed object compares equal to null and tests false
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsGone; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// a component stands for its object
		static GameObject OwnerOf(Object o) { return o is Component c ? c.gameObject : (GameObject)o; }

		public static Object Instantiate(Object original)
		{
			GameObject source = OwnerOf(original);
			GameObject clone = Host.Clone(source, null);
			Host.Place(clone);
			if(original is Component)
				return clone.m_Components[source.m_Components.IndexOf((Component)original)];
			return clone;
		}

		/// <summary>
		/// The rotation argument is ignored here, while Unity gives the clone that rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			OwnerOf(clone).transform.position = position;
			return clone;
		}

		/// <summary>
		/// With no delay, a Component passed here fails the cast to GameObject and throws
		/// InvalidCastException; Unity removes just that component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0.0f)
		{
			if(t > 0.0f)
				Host.s_Destroys.Add((obj, Time.time + t));
			else
				Host.DestroyAll(new[] { (GameObject)obj });
		}

		public static void DontDestroyOnLoad(Object target)
		{
			OwnerOf(target).m_Kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Host.LiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c));
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Prefab;		// not in the scene yet: no Awake, not found by tag
		internal bool m_Kept;		// DontDestroyOnLoad

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			m_Prefab = prefab;
			transform = new Transform();
			transform.m_GameObject = this;
			m_Components.Add(transform);
			if(!prefab)
				Host.s_Objects.Add(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// the class is found by name among the loaded assemblies, as Unity does for a script name
		public Component AddComponent(string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
			return AddComponent(type);
		}

		public Component AddComponent(Type type)
		{
			// Only Awake is called; Unity also calls OnEnable on a component added to an active
			// object.
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if(!m_Prefab)
				Host.Call(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : class { return m_Components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() where T : class
		{
			return m_Components.OfType<T>().Concat(transform.m_Children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// calls the method on every behaviour of this object that has it, public or private
		public void SendMessage(string methodName, object value = null)
		{
			foreach(MonoBehaviour b in m_Components.OfType<MonoBehaviour>().ToList())
				Host.Call(b, methodName, value);
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		/// <summary>
		/// A tag that is not defined gives an empty array here, and null from FindWithTag, unlike
		/// Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.s_Objects.Where(o => o.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal override bool IsGone { get { return m_GameObject.m_Destroyed; } }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>() where T : class { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return m_GameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		internal virtual Component CloneFor(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.m_GameObject = owner;
			if(c is MonoBehaviour b)
				b.m_Started = false;
			return c;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: changing it calls no OnEnable or OnDisable, as setting Unity's
		/// enabled does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		// Invoke, IsInvoking and CancelInvoke run in game time (Time.time)
		public void Invoke(string methodName, float time) { Host.s_Invokes.Add((this, methodName, Time.time + time)); }
		public bool IsInvoking(string methodName) { return Host.s_Invokes.Any(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
		public void CancelInvoke(string methodName) { Host.s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }

		// runs the routine to its first yield now, then one step a frame; a yielded WWW is already done
		public void StartCoroutine(IEnumerator routine)
		{
			if(routine.MoveNext())
				Host.s_Coroutines.Add((this, routine));
		}
	}

	// position, parent and a rotation about Z; no scale or 3D rotation is applied to children
	public class Transform : Component, IEnumerable
	{
		Vector3 m_LocalPosition;
		float m_Angle;
		Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 position
		{
			get { return m_Parent ? m_Parent.position + m_LocalPosition : m_LocalPosition; }
			set { m_LocalPosition = m_Parent ? value - m_Parent.position : value; }
		}

		// setting the parent keeps the world position
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 world = position;
				if(!ReferenceEquals(m_Parent, null))
					m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if(!ReferenceEquals(value, null))
					value.m_Children.Add(this);
				position = world;
			}
		}

		public Vector3 right
		{
			get { double a = m_Angle * Math.PI / 180; return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0); }
			set { m_Angle = (float)(Math.Atan2(value.y, value.x) * 180 / Math.PI); }
		}

		public Vector3 up
		{
			get { double a = m_Angle * Math.PI / 180; return new Vector3(-(float)Math.Sin(a), (float)Math.Cos(a), 0); }
			set { m_Angle = (float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI); }
		}

		/// <summary>
		/// Only the z angle is added; x and y angles are dropped, while Unity rotates about all
		/// three axes.
		/// </summary>
		public void Rotate(Vector3 eulerAngles) { m_Angle += eulerAngles.z; }

		internal void CopyFrom(Transform other)
		{
			m_LocalPosition = other.m_LocalPosition;
			m_Angle = other.m_Angle;
			localScale = other.localScale;
		}

		public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }
	}
}
