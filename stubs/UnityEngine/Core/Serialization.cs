// Part of the engine stand-in: serialization attributes and rules, new instances for null fields, and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        /// <summary>
        /// The header text is dropped in this stub, unlike Unity, whose HeaderAttribute keeps it in
        /// its public header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is ignored in this stub, unlike Unity, whose AddComponentMenu keeps it in
        /// componentMenu and also offers an order argument.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    /// <summary>Adding the component first adds the components it names when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Only the one-type constructor exists in this stub; Unity's RequireComponent also takes
        /// two or three types, kept in m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>Unity's serialization rules: which fields are kept, new instances, deep copies.</summary>
    internal static class Serial
    {
        internal const int MaxDepth = 10;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngine(Type t) => t.Assembly == s_Engine;

        static bool IsSystem(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || n.StartsWith("Newtonsoft");
        }

        static bool IsCoreBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ValueType);

        internal static Type ElementType(Type t) =>
            t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        /// <summary>A custom [Serializable] class or struct of a script (or any class or struct of the engine).</summary>
        internal static bool IsCustom(Type t, bool engine)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || t.IsAbstract || t.IsInterface || t.IsPointer) return false;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || ElementType(t) != null) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) return false;
            if (IsEngine(t)) return true;
            if (IsSystem(t)) return engine && t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false) || (engine && t.IsValueType);
        }

        internal static bool IsSerializableType(Type t, bool engine)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializableType(e, engine);
            return IsCustom(t, engine);
        }

        /// <summary>
        /// The serialized fields, base class first: public or [SerializeField] fields of scripts, every field of engine types,
        /// never static, const, [NonSerialized] (nor readonly in scripts), and of a serializable type.
        /// </summary>
        internal static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    bool engine = IsEngine(t);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).OrderBy(f => f.MetadataToken))
                    {
                        if (f.IsNotSerialized || f.IsLiteral) continue;
                        if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                        if (IsSerializableType(f.FieldType, engine)) list.Add(f);
                    }
                }
                return s_Fields[type] = list.ToArray();
            }
        }

        /// <summary>A new instance by its parameterless constructor (field initializers run), else an uninitialized one.</summary>
        internal static object Create(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Gives every null serialized field of a custom serializable class a new instance, nested ones too.</summary>
        internal static void InitNulls(object o, int depth)
        {
            if (o == null || depth >= MaxDepth) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type ft = f.FieldType;
                if (ft.IsValueType || !IsCustom(ft, false) || IsEngine(ft)) continue;
                object v = f.GetValue(o);
                if (v == null) f.SetValue(o, v = Create(ft));
                InitNulls(v, depth + 1);
            }
        }

        /// <summary>A deep copy of a serialized value; references to objects are mapped (objects outside the map are shared).</summary>
        internal static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return v;
            Type e = ElementType(t);
            if (e != null)
            {
                var src = (IList)v;
                IList dst = t.IsArray ? Array.CreateInstance(e, src.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < src.Count; i++)
                {
                    object c = Copy(src[i], e, map, depth + 1);
                    if (t.IsArray) dst[i] = c; else dst.Add(c);
                }
                return dst;
            }
            if (t.IsValueType && (IsEngine(t) || IsSystem(t))) return v;
            if (depth >= MaxDepth) return null;
            (v as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            object n = Create(t);
            CopyFields(v, n, map, depth + 1);
            (n as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return n;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }
    }

    /// <summary>Object.Instantiate: a copy of the hierarchy with its components' serialized fields.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An object that is neither a GameObject nor a component is copied field by field
                // in this stub, so reference-type fields such as lists stay shared with the
                // original, unlike Unity, which copies the serialized data into a separate object.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_InstanceId = Object.NextId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject dst;
            EngineHost.s_AssetDepth++;
            try
            {
                dst = CloneTree(src, map);
                foreach (var kv in map)
                {
                    if (!(kv.Key is Component from)) continue;
                    var to = (Component)kv.Value;
                    (from as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                    Serial.CopyFields(from, to, map, 0);
                    if (from is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
                    (to as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                    Serial.InitNulls(to, 0);
                }
            }
            finally
            {
                EngineHost.s_AssetDepth--;
            }
            dst.name = src.name + "(Clone)";
            Transform t = dst.m_Transform;
            Vector3 wp = position ?? src.m_Transform.position;
            Quaternion wr = rotation ?? src.m_Transform.rotation;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldSpace)
                {
                    t.position = wp;
                    t.rotation = wr;
                }
            }
            else
            {
                t.m_LocalPosition = wp;
                t.m_LocalRotation = wr;
            }
            if (parent != null ? parent.m_GameObject.m_InScene : EngineHost.s_AssetDepth == 0 && !EngineHost.s_LoadingScene)
                Lifecycle.EnterScene(dst);
            else if (parent == null && EngineHost.s_LoadingScene)
                EngineHost.s_LoadingObjects.Add(dst);
            return map.TryGetValue(original, out Object result) ? result : dst;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) {
                m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer, isStatic = src.isStatic, hideFlags = src.hideFlags
            };
            map[src] = dst;
            if (src.m_Transform is RectTransform) dst.MakeRect();
            map[src.m_Transform] = dst.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)Serial.Create(c.GetType());
                n.m_GameObject = dst;
                dst.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return dst;
        }
    }
}
