// Stand-in for Unity's serialization rules and the Instantiate copy they drive: not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies objects for Instantiate by reflection, field by field, rather than through Unity's
    /// native serialized clone. Build first makes every GameObject and blank component of the copy
    /// and maps each original to its copy. Only then does CopyFields fill each component, choosing
    /// fields with Of, which caches them per type. Because all copies already exist at that point,
    /// CopyValue can turn any reference inside the hierarchy into its copy, whatever the order the
    /// components are filled in.
    /// </summary>
    internal static class SerializedFields
    {
        static readonly Assembly standIn = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        // Returned by CopyValue for a value that is not copied (the new instance keeps its own).
        static readonly object skip = new object();

        // The serialized fields of a type, base classes first. Game types follow Unity's rule
        // (public or [SerializeField], not static/const/readonly/[NonSerialized], of a serializable type);
        // the stand-in's own types keep all their instance fields but the [NonSerialized] engine state.
        public static FieldInfo[] Of(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> found = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (t.Assembly == standIn)
                    {
                        found.Add(field);
                        continue;
                    }
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (IsSerializable(field.FieldType, true))
                    {
                        found.Add(field);
                    }
                }
            }
            fields = found.ToArray();
            cache[type] = fields;
            return fields;
        }

        // Unity's serializable field types: plain values, Objects, the engine's structs,
        // [Serializable] game classes, and one-dimensional arrays or Lists of those.
        static bool IsSerializable(Type type, bool collectionAllowed)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type) || type.Assembly == standIn)
            {
                return true;
            }
            if (type.IsArray)
            {
                return collectionAllowed && type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), false);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return collectionAllowed && IsSerializable(type.GetGenericArguments()[0], false);
            }
            if (type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type) || type.Namespace?.StartsWith("System") == true)
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        // Instantiate: GameObjects and components copy the whole hierarchy; other Objects copy their fields.
        internal static Object Instantiate(Object original, Transform parent, Vector3? position)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copies[original] = copy;
                CopyFields(original, copy, copies);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            // The copy stays inactive until every field is set, so no message runs before.
            GameObject root = new GameObject(source.name + "(Clone)", false);
            Build(source, root, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, copies);
                }
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
            }
            else if (parent == null)
            {
                root.transform.position = source.transform.position;
            }
            root.activeSelfFlag = source.activeSelf;
            Engine.Refresh(root);
            return copies[original];
        }

        // Makes the copy's components (fresh instances, initializers run) and children, without fields yet.
        static void Build(GameObject source, GameObject copy, Dictionary<Object, Object> copies)
        {
            copies[source] = copy;
            copy.tag = source.tag;
            if (source.transform is RectTransform)
            {
                copy.AddComponent(typeof(RectTransform));
            }
            foreach (Component component in source.components)
            {
                if (component.destroyed)
                {
                    continue;
                }
                if (component is Transform)
                {
                    copies[component] = copy.transform;
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                copies[component] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.gameObject.destroyed)
                {
                    continue;
                }
                GameObject childCopy = new GameObject(child.gameObject.name, child.gameObject.activeSelf);
                Engine.roots.Remove(childCopy);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
                Build(child.gameObject, childCopy, copies);
            }
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> copies)
        {
            CopyFields(source, target, copies, 0);
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> copies, int depth)
        {
            foreach (FieldInfo field in Of(source.GetType()))
            {
                object value = CopyValue(field.GetValue(source), copies, depth);
                if (value != skip)
                {
                    field.SetValue(target, value);
                }
            }
        }

        // Deep copy of one serialized value; Objects inside the copied hierarchy become their copies.
        static object CopyValue(object value, Dictionary<Object, Object> copies, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object unityObject)
            {
                return copies.TryGetValue(unityObject, out Object copy) ? copy : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (depth > 10)
            {
                return skip;
            }
            if (type.IsValueType && (type.Assembly == standIn || type.Namespace?.StartsWith("System") == true))
            {
                return value;
            }
            if (value is Array array)
            {
                if (array.Rank != 1)
                {
                    return array.Clone();
                }
                Array made = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = CopyValue(array.GetValue(i), copies, depth + 1);
                    made.SetValue(item == skip ? null : item, i);
                }
                return made;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList made = (IList)Activator.CreateInstance(type);
                foreach (object element in list)
                {
                    object item = CopyValue(element, copies, depth + 1);
                    if (item != skip)
                    {
                        made.Add(item);
                    }
                }
                return made;
            }
            if (type.Namespace?.StartsWith("System") == true || typeof(Delegate).IsAssignableFrom(type))
            {
                // Not serialized by Unity (delegates, sets, ...): the new instance keeps its own.
                return skip;
            }
            if (type.Assembly == standIn || type.IsDefined(typeof(SerializableAttribute), false))
            {
                object made = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                    ? RuntimeHelpers.GetUninitializedObject(type)
                    : Activator.CreateInstance(type, true);
                CopyFields(value, made, copies, depth + 1);
                return made;
            }
            return skip;
        }
    }
}
