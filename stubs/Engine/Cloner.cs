// Stand-in for the Unity engine: Instantiate, which copies a hierarchy and its serialized fields as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static GameObject instantiate(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool prefab = World.buildingPrefab;
            World.buildingPrefab = prefab && original._isAsset;
            GameObject root = cloneObject(original, null, map);
            World.buildingPrefab = prefab;
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component c)
                {
                    copyFields(c, pair.Value, map);
                }
            }
            World.build(() => World.refresh(root));
            return root;
        }

        static GameObject cloneObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go._active = source._active;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            foreach (Component c in source._components)
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                World.attach(go, copy);
                map[c] = copy;
            }
            go.transform._parent = parent;
            if (parent != null)
            {
                parent._children.Add(go.transform);
            }
            foreach (Transform child in source.transform._children)
            {
                cloneObject(child.gameObject, go.transform, map);
            }
            return go;
        }

        static bool isEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        internal static void copyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral)
                    {
                        continue;
                    }
                    if (!isEngineType(t) && !(serialized(f) && serializable(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(target, mapValue(f.GetValue(source), map));
                }
            }
        }

        static bool serialized(FieldInfo f)
        {
            return (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false);
        }

        static bool serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return serializable(t.GetGenericArguments()[0]);
            }
            return !typeof(Delegate).IsAssignableFrom(t) && (isEngineType(t) && t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0);
        }

        static object mapValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            // Delegates are copied here and rebound to the cloned target when that target lies in
            // the cloned hierarchy, so UnityEvent listeners added with AddListener carry over to
            // the clone. Unity does not serialize runtime listeners, so its clones start without
            // them.
            if (value is Delegate d)
            {
                return mapDelegate(d, map);
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(mapValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(mapValue(item, map));
                }
                return copy;
            }
            if (value.GetType().IsValueType || (value.GetType().Attributes & TypeAttributes.Serializable) == 0)
            {
                return value;
            }
            object clone = RuntimeHelpers.GetUninitializedObject(value.GetType());
            copyFields(value, clone, map);
            return clone;
        }

        static Delegate mapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                object target;
                Delegate copy = single.Target != null && map.TryGetValue(single.Target, out target)
                    ? Delegate.CreateDelegate(single.GetType(), target, single.Method)
                    : single;
                result = Delegate.Combine(result, copy);
            }
            return result;
        }
    }
}
