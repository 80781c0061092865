// Stand-in for the copying behind UnityEngine's Object.Instantiate (engine not available here): deep copy of a GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies a hierarchy: new GameObjects and Transforms, components cloned field by field, references
    /// into the hierarchy (also inside arrays, lists, serializable classes and delegates) re-pointed to the copies.
    /// </summary>
    internal static class Cloner
    {
        private static readonly HashSet<Type> engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform)
        };
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> deepStructs = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if ((object)sourceComponent != null)
            {
                source = sourceComponent.gameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy = CopyTree(source, null, map, sources);
            copy.name = source.name + "(Clone)";
            foreach (Component component in sources)
            {
                if (!(component is Transform))
                {
                    // Every instance field is copied here, public or private, readonly or marked
                    // NonSerialized. Unity's Instantiate copies only serialized fields, so fields
                    // that Unity would leave at the new object's own initial values get the
                    // original's values here.
                    CopyFields(component, map[component], Fields(component.GetType(), true), map);
                }
            }
            Engine.AddRoot(copy);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Engine.Refresh(copy);
            return (object)sourceComponent != null ? (Object)map[sourceComponent] : copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject copy = GameObject.CreateBare(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_ActiveSelf = source.activeSelf;
            copy.transform.CopyFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            sources.Add(source.transform);
            if ((object)parent != null)
            {
                copy.transform.m_Parent = parent;
                parent.m_Children.Add(copy.transform);
            }
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.m_GameObject = copy;
                Behaviour behaviour = component as Behaviour;
                if ((object)behaviour != null)
                {
                    ((Behaviour)clone).m_Enabled = behaviour.m_Enabled;
                }
                copy.components.Add(clone);
                Engine.Register(clone);
                map[component] = clone;
                sources.Add(component);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CopyTree(child.gameObject, copy.transform, map, sources);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, FieldInfo[] fields, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in fields)
            {
                object value = field.GetValue(source);
                if (IsSystemObject(value))
                {
                    continue;
                }
                field.SetValue(target, CopyValue(value, map));
            }
        }

        /// <summary>Runtime-only library objects (dictionaries, sets, builders...) keep the copy's own initial value, as Unity does.</summary>
        private static bool IsSystemObject(object value)
        {
            if (value == null || value is string || value is Delegate || value is Array)
            {
                return false;
            }
            Type type = value.GetType();
            return !type.IsValueType && !IsList(type) && type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal);
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string)
            {
                return value;
            }
            object mapped;
            if (!type.IsValueType && map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            Delegate del = value as Delegate;
            if (del != null)
            {
                // Delegates are copied here, with targets inside the hierarchy re-pointed to the
                // copies. Unity does not serialize plain delegates, so in Unity the clone keeps
                // the field's own initial value.
                return CopyDelegate(del, map);
            }
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    // Arrays of rank above one get a shallow clone here. Unity does not serialize
                    // multidimensional arrays and leaves the copy's initial value.
                    return array.Clone();
                }
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = newArray;
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return newArray;
            }
            if (IsList(type))
            {
                IList newList = (IList)Activator.CreateInstance(type);
                map[value] = newList;
                foreach (object item in (IList)value)
                {
                    newList.Add(CopyValue(item, map));
                }
                return newList;
            }
            if (type.IsValueType)
            {
                if (NeedsDeepCopy(type))
                {
                    foreach (FieldInfo field in Fields(type, false))
                    {
                        field.SetValue(value, CopyValue(field.GetValue(value), map));
                    }
                }
                return value;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal))
            {
                // A class without [Serializable] is shared by reference with the original here,
                // while Unity leaves such a field at the clone's own initial value.
                return value;
            }
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            // Putting the copy in the map makes two fields that shared one instance share one copy
            // here. Unity serializes such classes by value, so in Unity each field gets its own
            // copy.
            map[value] = copy;
            CopyFields(value, copy, Fields(type, false), map);
            return copy;
        }

        private static Delegate CopyDelegate(Delegate del, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in del.GetInvocationList())
            {
                object target;
                Delegate copy = part;
                if (part.Target is Object && map.TryGetValue(part.Target, out target))
                {
                    copy = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                }
                result = Delegate.Combine(result, copy);
            }
            return result;
        }

        private static bool NeedsDeepCopy(Type type)
        {
            bool deep;
            if (deepStructs.TryGetValue(type, out deep))
            {
                return deep;
            }
            deep = false;
            if (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal))
            {
                foreach (FieldInfo field in Fields(type, false))
                {
                    Type fieldType = field.FieldType;
                    if (fieldType.IsValueType ? !fieldType.IsPrimitive && !fieldType.IsEnum && NeedsDeepCopy(fieldType) : fieldType != typeof(string))
                    {
                        deep = true;
                    }
                }
            }
            deepStructs[type] = deep;
            return deep;
        }

        /// <summary>Instance fields of a type and its bases; for components, up to the engine's own base classes.</summary>
        private static FieldInfo[] Fields(Type type, bool isComponent)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !(isComponent && engineBases.Contains(t)); t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }
    }
}
