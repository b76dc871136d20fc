// Part of the engine stand-in: JsonUtility (Unity's serialization rules) and the JSON value reader the prefab reader shares.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>The serialized fields as JSON ("" for null); null strings become "", null custom classes default objects.</summary>
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || Serial.ElementType(t) != null) return "{}";
            return Json.WriteObject(obj, 0).ToString(Formatting.None);
        }

        /// <summary>A new object from JSON (null for null or ""); keys that are missing keep the constructor's values.</summary>
        public static T FromJson<T>(string json)
        {
            object o = FromJson(json, typeof(T));
            return o == null ? default : (T)o;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (!(Json.Parse(json) is JObject jo)) throw new ArgumentException("JSON must represent an object type.");
            object o = Serial.Create(type);
            Json.ReadFields(jo, o, null, 0);
            return o;
        }
    }

    /// <summary>A reference of a prefab: "@path" below its root, or else a Resources path.</summary>
    internal interface IReferenceResolver
    {
        object Resolve(string text, Type type);
    }

    internal static class Json
    {
        internal static JToken Parse(string text)
        {
            try
            {
                using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
                JToken tok = JToken.ReadFrom(reader);
                while (reader.Read()) if (reader.TokenType != JsonToken.Comment) throw new JsonReaderException("Additional text after the value.");
                return tok;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        internal static JObject WriteObject(object o, int depth)
        {
            (o as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var jo = new JObject();
            foreach (FieldInfo f in Serial.Fields(o.GetType())) jo[f.Name] = Write(f.GetValue(o), f.FieldType, depth + 1);
            return jo;
        }

        static JToken Write(object v, Type t, int depth)
        {
            if (t == typeof(string)) return new JValue((string)v ?? "");
            if (t.IsEnum) return new JValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            if (t == typeof(char)) return new JValue((int)(char)v);
            if (t.IsPrimitive) return new JValue(v);
            if (typeof(Object).IsAssignableFrom(t)) return new JObject { ["instanceID"] = v is Object o && Object.IsAlive(o) ? o.GetInstanceID() : 0 };
            Type e = Serial.ElementType(t);
            if (e != null)
            {
                var a = new JArray();
                if (v != null) foreach (object x in (IList)v) a.Add(Write(x, e, depth + 1));
                return a;
            }
            if (depth > Serial.MaxDepth) return new JObject();
            return WriteObject(v ?? Serial.Create(t), depth);
        }

        /// <summary>Sets the serialized fields present in the JSON (or under a former name); null custom classes get instances.</summary>
        internal static void ReadFields(JObject jo, object target, IReferenceResolver refs, int depth)
        {
            foreach (FieldInfo f in Serial.Fields(target.GetType()))
            {
                JToken tok = jo[f.Name];
                if (tok == null)
                    foreach (FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                        if ((tok = jo[a.oldName]) != null) break;
                if (tok != null) f.SetValue(target, Read(tok, f.FieldType, f.GetValue(target), refs, depth + 1));
            }
            Serial.InitNulls(target, depth);
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        /// <summary>
        /// The value of the token as the type; a value of another kind leaves existing. Enums by number or name; engine structs
        /// (Vector3, Color...) and other structs also from arrays of their fields; objects through the resolver only.
        /// </summary>
        internal static object Read(JToken tok, Type t, object existing, IReferenceResolver refs, int depth)
        {
            if (tok.Type == JTokenType.Null || tok.Type == JTokenType.Undefined) return existing;
            if (t == typeof(string)) return tok.Type == JTokenType.String ? (string)tok : tok is JValue ? tok.ToString(Formatting.None) : existing;
            if (t.IsEnum)
            {
                if (tok.Type == JTokenType.Integer) return Enum.ToObject(t, (long)tok);
                if (tok.Type == JTokenType.String && Enum.TryParse(t, (string)tok, true, out object ev)) return ev;
                return existing;
            }
            if (t == typeof(bool)) return tok.Type == JTokenType.Boolean ? (bool)tok : tok.Type == JTokenType.Integer ? (long)tok != 0 : existing;
            if (t.IsPrimitive)
            {
                if (tok.Type != JTokenType.Integer && tok.Type != JTokenType.Float) return existing;
                try
                {
                    return Convert.ChangeType(((JValue)tok).Value, t, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return existing;
                }
            }
            if (typeof(Object).IsAssignableFrom(t)) return refs != null && tok.Type == JTokenType.String ? refs.Resolve((string)tok, t) : existing;
            Type e = Serial.ElementType(t);
            if (e != null)
            {
                if (!(tok is JArray arr)) return existing;
                IList list = t.IsArray ? Array.CreateInstance(e, arr.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < arr.Count; i++)
                {
                    object x = Read(arr[i], e, e.IsValueType ? Activator.CreateInstance(e) : null, refs, depth + 1);
                    if (x == null && Serial.IsCustom(e, true))
                    {
                        x = Serial.Create(e);
                        Serial.InitNulls(x, depth + 1);
                    }
                    if (t.IsArray) list[i] = x; else list.Add(x);
                }
                return list;
            }
            if (!Serial.IsCustom(t, true) || depth > Serial.MaxDepth) return existing;
            object target = existing ?? Serial.Create(t);
            if (tok is JObject o)
            {
                ReadFields(o, target, refs, depth);
                return target;
            }
            if (tok is JArray values && t.IsValueType)
            {
                FieldInfo[] fields = Serial.Fields(t);
                for (int i = 0; i < values.Count && i < fields.Length; i++)
                    fields[i].SetValue(target, Read(values[i], fields[i].FieldType, fields[i].GetValue(target), refs, depth + 1));
                return target;
            }
            return existing;
        }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>JsonUtility and prefabs also read the field's value stored under the old name.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
            this.oldName = oldName;
        }
        public string oldName { get; }
    }
}
