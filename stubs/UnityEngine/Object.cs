// Stand-in for the Unity engine (not Unity itself): objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		/// <summary>Clones a GameObject with its children and components; the clone is in the scene at once.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// Only a GameObject can be cloned here; any other Object throws at this cast, unlike
			// Unity, which also clones from a component and returns the clone's component.
			var copy = Clone(((GameObject)original).transform, null, map);
			foreach (var (from, to) in map)
				if (from is Component && from is not Transform)
					for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
						foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							field.SetValue(to, Remap(field.GetValue(from), map));
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.GetValueOrDefault(o, o);
			if (value is Object[] array)
			{
				var copy = (Object[])array.Clone();
				for (int i = 0; i < copy.Length; i++)
					if (copy[i] is not null)
						copy[i] = map.GetValueOrDefault(copy[i], copy[i]);
				return copy;
			}
			// Other values are copied by reference, so a list or a non-Object array is shared by
			// clone and original, unlike Unity, which gives the clone its own serialized lists and
			// arrays.
			return value;
		}

		static GameObject Clone(Transform original, Transform parent, Dictionary<Object, Object> map)
		{
			var source = original.gameObject;
			var copy = new GameObject(source.name, original is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
				{ tag = source.tag, layer = source.layer, active = source.active };
			map[source] = copy;
			map[original] = copy.transform;
			if (parent)
				copy.transform.SetParent(parent);
			copy.transform.localPosition = original.localPosition;
			copy.transform.localRotation = original.localRotation;
			foreach (var component in source.components.Where(c => c is not Transform))
				map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
			foreach (var child in original.children)
				Clone(child, copy.transform, map);
			return copy;
		}

		/// <summary>Destroys at the end of the frame, or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
		public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
		/// <summary>Components on the scene's active objects, disabled ones included.</summary>
		public static T[] FindObjectsOfType<T>() =>
			Engine.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		public override string ToString() => name;
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true;
		internal readonly List<Component> components = new();
		public Transform transform { get; }

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Engine.roots.Add(this);
			foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(type);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// No OnEnable or OnDisable is sent here, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => active = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(required.type.IsInstanceOfType))
					AddComponent(required.type);
			// No Awake or OnEnable runs on adding here, unlike Unity, which calls them at once on
			// an active object.
			return Attach((Component)Activator.CreateInstance(type, true));
		}

		internal Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>Active objects only.</summary>
		public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t; t = t.parent)
				if (t.GetComponent<T>() is T found)
					return found;
			return default;
		}

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		/// <summary>This object and its descendants, active ones only.</summary>
		public T[] GetComponentsInChildren<T>() =>
			transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield now, then once a frame after Update.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class Transform : Component
	{
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new();

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent { get => parentTransform; set => SetParent(value); }

		public void SetParent(Transform newParent)
		{
			var (worldPosition, worldRotation) = (position, rotation);
			if (parentTransform)
				parentTransform.children.Remove(this);
			else
				Engine.roots.Remove(gameObject);
			parentTransform = newParent;
			if (newParent)
				newParent.children.Add(this);
			else
				Engine.roots.Add(gameObject);
			(position, rotation) = (worldPosition, worldRotation);
		}

		public Vector3 position
		{
			get => parent ? parent.TransformPoint(localPosition) : localPosition;
			set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
		}

		public Quaternion rotation
		{
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>A direct child by name, inactive ones too.</summary>
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
		/// <summary>
		/// There is no scale here: unlike Unity, a point is only rotated and moved.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
		public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
		/// <summary>Turns about an axis in this transform's own space.</summary>
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		internal IEnumerable<Transform> Tree() => children.ToList().SelectMany(c => c.Tree()).Prepend(this);
	}

	public class RectTransform : Transform { }

	public class Camera : Behaviour
	{
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
	}

	public class Sprite : Object { }

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }

	public class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) => this.type = type;
	}
}
