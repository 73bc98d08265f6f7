// Stand-in for the Unity engine: UnityEngine.Object (names, lifetime, Destroy, Instantiate, Find) and the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_IsAsset;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// A destroyed object compares equal to null and is false as a bool.
		static bool IsNull(Object o) { return o is null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (a is null && b is null) return true;
			if (b is null) return a.m_Destroyed;
			if (a is null) return b.m_Destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && m_Destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var o in EngineHost.FindAll(typeof(T))) return (T)o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var o in EngineHost.FindAll(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

		// Instantiate: a deep copy of a GameObject (or of a component's GameObject) with its children and components.
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }

		static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// A non-GameObject original gets a shallow MemberwiseClone, so its reference-type
				// fields (lists, arrays, plain classes) are shared with the original, unlike
				// Unity, which builds the copy through serialization.
				var copy = (Object)original.MemberwiseClone();
				copy.m_Destroyed = false;
				copy.m_IsAsset = false;
				copy.m_Name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, map);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
			root.name = source.name + "(Clone)";
			if (parent != null) root.transform.SetParentRaw(parent);
			if (placed)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			ClearBuilding(root);
			EngineHost.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			go.m_Building = true;
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			foreach (var c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component copy;
				if (c is Transform)
				{
					if (c.GetType() != go.transform.GetType()) go.ReplaceTransform((Transform)Activator.CreateInstance(c.GetType(), true));
					copy = go.transform;
				}
				else
				{
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
				}
				map[c] = copy;
			}
			foreach (var child in src.transform.m_Children)
			{
				if (child.gameObject.m_Destroyed) continue;
				CopyTree(child.gameObject, map).transform.SetParentRaw(go.transform);
			}
			return go;
		}

		static void ClearBuilding(GameObject go)
		{
			go.m_Building = false;
			foreach (var child in go.transform.m_Children) ClearBuilding(child.gameObject);
		}

		// Copies what Unity serializes: public and [SerializeField] fields of serializable types; not delegates/events,
		// not [NonSerialized], not readonly. References to objects inside the copied hierarchy point at the copies.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map, depth));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			// Every struct counts as serializable here, while Unity serializes a custom struct
			// only when it carries [Serializable].
			if (t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		static object Remap(object value, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the copy, whereas Unity's serializer fills a null field
			// of a serializable class type with a new instance.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var c) ? c : o;
			if (value is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map, depth), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Remap(item, map, depth));
				return copy;
			}
			if (value.GetType().IsValueType || value is string) return value;
			if (depth >= 10) return null;
			var obj = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, obj, map, depth + 1);
			return obj;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is dropped in this stub; Unity's AddComponentMenu keeps it.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
