// Stand-in for UnityEngine.JsonUtility.ToJson: writes an object's
// serialized fields the way Unity does: compact, base class fields first, in declaration order;
// public fields, not static, const, readonly or [NonSerialized];
// bools as true/false, enums as their number, floats like 1.5 (a whole float as 1.0), a null
// string as "", nested [Serializable] objects (a null one written with its default fields),
// arrays and lists as JSON arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj);
            return sb.ToString();
        }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo field in SerializedFields(obj.GetType()))
            {
                if (!first) { sb.Append(','); }
                first = false;
                WriteString(sb, field.Name);
                sb.Append(':');
                WriteValue(sb, field.FieldType, field.GetValue(obj));
            }
            sb.Append('}');
        }

        static List<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) { continue; }
                    // Every non-public field is skipped here, so private fields marked
                    // [SerializeField] are left out, whereas Unity's JsonUtility writes them.
                    if (!f.IsPublic) { continue; }
                    if (!IsSerializable(f.FieldType)) { continue; }
                    fields.Add(f);
                }
            }
            return fields;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) { return true; }
            // Because this recurses on the element type, arrays of arrays and lists of lists pass
            // here, whereas Unity does not serialize jagged arrays or nested lists.
            if (t.IsArray) { return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType()); }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { return IsSerializable(t.GetGenericArguments()[0]); }
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void WriteValue(StringBuilder sb, Type type, object value)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            }
            else if (type == typeof(float))
            {
                WriteNumber(sb, ((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                WriteNumber(sb, ((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type.IsPrimitive)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                sb.Append('[');
                if (value != null)
                {
                    bool first = true;
                    foreach (object item in (IEnumerable)value)
                    {
                        if (!first) { sb.Append(','); }
                        first = false;
                        WriteValue(sb, element, item);
                    }
                }
                sb.Append(']');
            }
            else
            {
                // Nesting has no depth limit here, whereas Unity stops serializing nested classes
                // at a fixed depth limit and warns.
                WriteObject(sb, value ?? Activator.CreateInstance(type));
            }
        }

        static void WriteNumber(StringBuilder sb, string number)
        {
            sb.Append(number);
            if (number.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0)
            {
                sb.Append(".0");
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
