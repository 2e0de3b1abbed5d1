// Stand-in for Unity's serialization: which fields Unity serializes, Instantiate's deep clone, and the fill of a loaded scene's references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Unity's rule: public or [SerializeField] instance fields, not const, readonly or [NonSerialized], base classes included.</summary>
        /// <summary>The engine's own components keep their state in their own fields, all of which a clone copies.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true) || t.Assembly == typeof(Object).Assembly)));
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        internal static bool IsArt(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t)
            && !typeof(ScriptableObject).IsAssignableFrom(t) && !typeof(TextAsset).IsAssignableFrom(t) && t != typeof(Object);

        internal static Object Placeholder(Type t, string name)
        {
            if (t.IsAbstract) return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        // ---- the fill of a scene whose references are all set ----

        internal static void Fill(Component c) => FillObject(c, c.GetType(), c.gameObject, 0);
        /// <summary>Fields a prefab sets to null on purpose (a reference it leaves unset); the fill passes them by.</summary>
        internal static readonly HashSet<(object, string)> KeepNull = new HashSet<(object, string)>();

        static void FillObject(object target, Type type, GameObject owner, int depth)
        {
            // Nesting is filled no deeper than six levels here. Unity's serializer stops at a
            // depth of ten.
            if (depth > 6) return;
            foreach (var f in Fields(type))
                if (f.DeclaringType.Assembly != typeof(Object).Assembly && f.GetValue(target) == null && !f.FieldType.IsValueType && !KeepNull.Contains((target, f.Name)))
                {
                    var value = Make(f.FieldType, f.Name, owner, depth);
                    if (value != null) f.SetValue(target, value);
                }
        }

        static object Make(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            // A Dictionary field is made empty here. Unity does not serialize dictionaries, so it
            // would leave such a field null.
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>))) return Activator.CreateInstance(t);
            // An unset GameObject or component reference gets a new child object, or an existing
            // component, assigned to it. In Unity an unassigned reference stays null.
            if (t == typeof(GameObject)) return owner == null ? null : Child(owner, name);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (owner == null || t.IsAbstract) return null;
                if (t.Assembly != typeof(Object).Assembly)
                {
                    var existing = !owner.IsLive ? owner.transform.root.gameObject.GetComponentInChildren(t, true) // a prefab's references stay inside it
                        : EngineHost.FindObjects(t, true).FirstOrDefault() ?? EngineHost.behaviours.FirstOrDefault(b => t.IsInstanceOfType(b) && !b.destroyed && EngineHost.IsPending(b));
                    if (existing != null) return existing;
                }
                var child = Child(owner, name);
                if (typeof(UI.Selectable).IsAssignableFrom(t)) child.AddComponent<UI.Image>(); // a UI control's object holds its image
                return typeof(Transform).IsAssignableFrom(t) ? child.transform : child.AddComponent(t);
            }
            // An unset ScriptableObject reference gets a fresh instance here. Unity leaves it
            // null.
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                var so = ScriptableObject.CreateInstance(t);
                so.name = name;
                FillObject(so, t, null, depth + 1);
                return so;
            }
            if (IsArt(t)) return Placeholder(t, name);
            if (IsSerializableClass(t))
            {
                var o = Activator.CreateInstance(t, true);
                FillObject(o, t, owner, depth + 1);
                return o;
            }
            return null;
        }

        static GameObject Child(GameObject owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, so.GetType(), new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                // The shallow copy keeps the original's name. Unity appends "(Clone)" to the name
                // of every object it instantiates.
                var clone = (Object)RuntimeHelpersClone(original);
                return clone;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineHost.BeginDeferred(false);
            GameObject result;
            try
            {
                result = CloneTree(source, map, true);
                result.name = source.name + "(Clone)";
                if (parent != null) result.transform.SetParent(parent, false);
                if (position.HasValue) result.transform.position = position.Value;
                if (rotation.HasValue) result.transform.rotation = rotation.Value;
                if (parent != null && worldPositionStays && !position.HasValue)
                {
                    result.transform.position = source.transform.position;
                    result.transform.rotation = source.transform.rotation;
                }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, pair.Value, from.GetType(), map);
                        foreach (var f in Fields(from.GetType())) if (KeepNull.Contains((from, f.Name))) KeepNull.Add((pair.Value, f.Name)); // a clone keeps the references its original leaves unset
                    }
            }
            finally { EngineHost.EndDeferred(); }
            return original is GameObject ? result : (Object)map[original];
        }

        static object RuntimeHelpersClone(object o) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, bool root)
        {
            var go = new GameObject(source.name, root ? EngineHost.TargetScene : null);
            map[source] = go;
            map[source.transform] = go.transform;
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActiveSilently(source.activeSelf);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            var rt = (RectTransform)go.transform;
            var srt = (RectTransform)source.transform;
            rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot; rt.sizeDelta = srt.sizeDelta;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = go.AddComponent(c.GetType());
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).EnabledSilently(b.enabled);
            }
            foreach (var child in source.transform.children.ToList())
                CloneTree(child.gameObject, map, false).transform.SetParent(go.transform, false);
            return go;
        }

        internal static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            foreach (var f in Fields(type)) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) newList.Add(CloneValue(item, map));
                    return newList;
                case IDictionary dict when v.GetType().IsGenericType:
                    var newDict = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in dict) newDict[e.Key] = CloneValue(e.Value, map);
                    return newDict;
            }
            var t = v.GetType();
            // An object of a non-serializable class is shared by the clone. Unity does not
            // serialize such a field, so a clone would not get the original's object.
            if (t.IsValueType || !IsSerializableClass(t)) return v;
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, t, map);
            return copy;
        }
    }
}
