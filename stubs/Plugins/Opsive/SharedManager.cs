// Stand-in for Opsive's third-person controller SharedManager: binds SharedProperty/SharedMethod fields (m_X) to the SharedProperty_X / SharedMethod_X members of an object's components and registered owners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class SharedProperty<T>
    {
        internal object owner;
        internal PropertyInfo property;
        public T Get() => (T)property.GetValue(owner);
        public void Set(T value) => property.SetValue(owner, value);
    }

    public class SharedMethod<R>
    {
        internal Func<R> method;
        public SharedMethod(Func<R> method) { this.method = method; }
        public R Invoke() => method();
    }

    public class SharedMethod<T, R>
    {
        internal Func<T, R> method;
        public SharedMethod(Func<T, R> method) { this.method = method; }
        public R Invoke(T arg) => method(arg);
    }

    public static class SharedManager
    {
        public static List<object> ownerList = new List<object>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Register(object owner) { if (!ownerList.Contains(owner)) ownerList.Add(owner); }

        /// <summary>A member of the type or of a base type, private ones included.</summary>
        static MemberInfo Member(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
                if (type.GetMember(name, All | BindingFlags.DeclaredOnly).FirstOrDefault() is MemberInfo m) return m;
            return null;
        }

        public static void InitializeSharedFields(GameObject source, object target)
        {
            if (source == null) return;
            var owners = ownerList.Where(o => o is Component c && c != null && c.gameObject == source).Concat(source.GetComponents<Component>()).Distinct().ToList();
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var field in type.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    if (!field.FieldType.IsGenericType || !field.Name.StartsWith("m_")) continue;
                    var generic = field.FieldType.GetGenericTypeDefinition();
                    var name = field.Name.Substring(2);
                    foreach (var owner in owners)
                    {
                        object value = null;
                        if (generic == typeof(SharedProperty<>) && Member(owner.GetType(), "SharedProperty_" + name) is PropertyInfo p)
                        {
                            value = Activator.CreateInstance(field.FieldType);
                            field.FieldType.GetField("owner", All).SetValue(value, owner);
                            field.FieldType.GetField("property", All).SetValue(value, p);
                        }
                        else if ((generic == typeof(SharedMethod<>) || generic == typeof(SharedMethod<,>)) && Member(owner.GetType(), "SharedMethod_" + name) is MethodInfo m)
                            value = Activator.CreateInstance(field.FieldType, m.CreateDelegate(field.FieldType.GetConstructors()[0].GetParameters()[0].ParameterType, owner));
                        if (value == null) continue;
                        field.SetValue(target, value);
                        break;
                    }
                }
        }
    }
}
