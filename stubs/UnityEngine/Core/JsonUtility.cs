// Stand-in for UnityEngine.JsonUtility: maps JSON to an object's serialized fields (public or
// [SerializeField]; nested [Serializable] classes and structs, arrays, lists, enums as numbers)
// and back. Parsing is LitJson's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using LitJson;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return Read(JsonMapper.ToObject(json), type, null);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            ReadFields(JsonMapper.ToObject(json), objectToOverwrite);
        }

        static void ReadFields(JsonData data, object target)
        {
            if (!data.IsObject) return;
            var keys = ((IDictionary)data).Keys.Cast<string>().ToList();
            foreach (var f in Object.SerializedFields(target.GetType()))
                if (keys.Contains(f.Name)) f.SetValue(target, Read(data[f.Name], f.FieldType, f.GetValue(target)));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object Read(JsonData d, Type t, object existing)
        {
            if (d == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return d.IsString ? (string)d : d.ToString();
            if (t == typeof(bool)) return d.IsBoolean ? (bool)d : Convert.ToDouble(Number(d)) != 0;
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(Number(d)));
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(Number(d), t, CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                var a = Array.CreateInstance(t.GetElementType(), d.IsArray ? d.Count : 0);
                for (int i = 0; i < a.Length; i++) a.SetValue(Read(d[i], t.GetElementType(), null), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                if (d.IsArray) for (int i = 0; i < d.Count; i++) l.Add(Read(d[i], t.GetGenericArguments()[0], null));
                return l;
            }
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            object o = existing ?? Activator.CreateInstance(t, true);
            ReadFields(d, o);
            return o;
        }

        static object Number(JsonData d)
        {
            if (d.IsInt) return (int)d;
            if (d.IsLong) return (long)d;
            if (d.IsDouble) return (double)d;
            if (d.IsString) return double.Parse((string)d, CultureInfo.InvariantCulture);
            return 0;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            Write(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v, bool pretty, int depth)
        {
            switch (v)
            {
                case null: sb.Append("null"); return;
                case string s: sb.Append('"').Append(Escape(s)).Append('"'); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case Enum e: sb.Append(Convert.ToInt64(e)); return;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double dd: sb.Append(dd.ToString("R", CultureInfo.InvariantCulture)); return;
                case Object uo when depth > 0: sb.Append("{\"instanceID\":").Append(uo.GetInstanceID()).Append('}'); return;
            }
            Type t = v.GetType();
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            string nl = pretty ? "\n" + new string(' ', 4 * (depth + 1)) : "";
            string end = pretty ? "\n" + new string(' ', 4 * depth) : "";
            // A top-level array or list becomes a JSON array in this stub; Unity writes {} for
            // one.
            if (v is IList list)
            {
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    sb.Append(i > 0 ? "," : "").Append(nl);
                    Write(sb, list[i], pretty, depth + 1);
                }
                sb.Append(list.Count > 0 ? end : "").Append(']');
                return;
            }
            (v as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            sb.Append('{');
            bool first = true;
            foreach (var f in Object.SerializedFields(t))
            {
                sb.Append(first ? "" : ",").Append(nl).Append('"').Append(f.Name).Append(pretty ? "\": " : "\":");
                Write(sb, f.GetValue(v), pretty, depth + 1);
                first = false;
            }
            sb.Append(first ? "" : end).Append('}');
        }

        static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\t') sb.Append("\\t");
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
