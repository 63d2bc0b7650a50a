using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SelleDor.Unity
{
    public static class JSON
    {
        public static T FromJson<T>(string json)
        {
            return (T)Parse(json);
        }

        public static object Parse(string json)
        {
            if (json == null)
            {
                return null;
            }
            object result;
            if (!new Parser(json).ParseDocument(out result))
            {
                return null;
            }
            return result;
        }

        public static string ToJson(object obj)
        {
            StringBuilder builder = new StringBuilder();
            WriteValue(builder, obj);
            return builder.ToString();
        }

        private static void WriteValue(StringBuilder builder, object value)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string)
            {
                WriteString(builder, (string)value);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is Enum)
            {
                WriteString(builder, value.ToString());
            }
            else if (value is sbyte || value is byte || value is short || value is ushort
                     || value is int || value is uint || value is long || value is ulong || value is decimal)
            {
                builder.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
            }
            else if (value is float)
            {
                WriteFloatingPoint(builder, (float)value, ((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                WriteFloatingPoint(builder, (double)value, ((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                WriteObject(builder, (IDictionary)value);
            }
            else if (value is IEnumerable)
            {
                WriteArray(builder, (IEnumerable)value);
            }
            else
            {
                WriteString(builder, value.ToString());
            }
        }

        private static void WriteFloatingPoint(StringBuilder builder, double value, string text)
        {
            // JSON에는 NaN, Infinity 표기가 없으므로 null로 쓴다.
            builder.Append(double.IsNaN(value) || double.IsInfinity(value) ? "null" : text);
        }

        private static void WriteObject(StringBuilder builder, IDictionary dictionary)
        {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in dictionary)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                WriteString(builder, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                builder.Append(':');
                WriteValue(builder, entry.Value);
            }
            builder.Append('}');
        }

        private static void WriteArray(StringBuilder builder, IEnumerable array)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in array)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                WriteValue(builder, item);
            }
            builder.Append(']');
        }

        private static void WriteString(StringBuilder builder, string value)
        {
            builder.Append('"');
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\b':
                        builder.Append("\\b");
                        break;
                    case '\f':
                        builder.Append("\\f");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        /// <summary>
        /// 재귀 하강 방식의 JSON 파서.
        /// 잘못된 입력에는 예외 대신 false를 돌려준다.
        /// </summary>
        private sealed class Parser
        {
            private readonly string json;

            private int index;

            public Parser(string json)
            {
                this.json = json;
            }

            public bool ParseDocument(out object value)
            {
                SkipWhitespace();
                if (!ParseValue(out value))
                {
                    return false;
                }
                SkipWhitespace();
                return index == json.Length;
            }

            private bool ParseValue(out object value)
            {
                value = null;
                if (index >= json.Length)
                {
                    return false;
                }
                switch (json[index])
                {
                    case '{':
                        return ParseObject(out value);
                    case '[':
                        return ParseArray(out value);
                    case '"':
                        string text;
                        if (!ParseString(out text))
                        {
                            return false;
                        }
                        value = text;
                        return true;
                    case 't':
                        value = true;
                        return ParseLiteral("true");
                    case 'f':
                        value = false;
                        return ParseLiteral("false");
                    case 'n':
                        return ParseLiteral("null");
                    default:
                        return ParseNumber(out value);
                }
            }

            private bool ParseObject(out object value)
            {
                value = null;
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                index++;
                SkipWhitespace();
                if (index < json.Length && json[index] == '}')
                {
                    index++;
                    value = dictionary;
                    return true;
                }
                while (true)
                {
                    string key;
                    object item;
                    if (index >= json.Length || json[index] != '"' || !ParseString(out key))
                    {
                        return false;
                    }
                    SkipWhitespace();
                    if (index >= json.Length || json[index] != ':')
                    {
                        return false;
                    }
                    index++;
                    SkipWhitespace();
                    if (!ParseValue(out item))
                    {
                        return false;
                    }
                    dictionary[key] = item;
                    SkipWhitespace();
                    if (index >= json.Length)
                    {
                        return false;
                    }
                    if (json[index] == '}')
                    {
                        index++;
                        value = dictionary;
                        return true;
                    }
                    if (json[index] != ',')
                    {
                        return false;
                    }
                    index++;
                    SkipWhitespace();
                }
            }

            private bool ParseArray(out object value)
            {
                value = null;
                List<object> list = new List<object>();
                index++;
                SkipWhitespace();
                if (index < json.Length && json[index] == ']')
                {
                    index++;
                    value = list;
                    return true;
                }
                while (true)
                {
                    object item;
                    if (!ParseValue(out item))
                    {
                        return false;
                    }
                    list.Add(item);
                    SkipWhitespace();
                    if (index >= json.Length)
                    {
                        return false;
                    }
                    if (json[index] == ']')
                    {
                        index++;
                        value = list;
                        return true;
                    }
                    if (json[index] != ',')
                    {
                        return false;
                    }
                    index++;
                    SkipWhitespace();
                }
            }

            private bool ParseString(out string value)
            {
                value = null;
                StringBuilder builder = new StringBuilder();
                index++;
                while (index < json.Length)
                {
                    char c = json[index++];
                    if (c == '"')
                    {
                        value = builder.ToString();
                        return true;
                    }
                    if (c < ' ')
                    {
                        return false;
                    }
                    if (c != '\\')
                    {
                        builder.Append(c);
                        continue;
                    }
                    if (index >= json.Length)
                    {
                        return false;
                    }
                    c = json[index++];
                    switch (c)
                    {
                        case '"':
                        case '\\':
                        case '/':
                            builder.Append(c);
                            break;
                        case 'b':
                            builder.Append('\b');
                            break;
                        case 'f':
                            builder.Append('\f');
                            break;
                        case 'n':
                            builder.Append('\n');
                            break;
                        case 'r':
                            builder.Append('\r');
                            break;
                        case 't':
                            builder.Append('\t');
                            break;
                        case 'u':
                            int code;
                            if (index + 4 > json.Length
                                || !int.TryParse(json.Substring(index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            {
                                return false;
                            }
                            builder.Append((char)code);
                            index += 4;
                            break;
                        default:
                            return false;
                    }
                }
                return false;
            }

            private bool ParseNumber(out object value)
            {
                value = null;
                int start = index;
                bool integer = true;
                if (index < json.Length && json[index] == '-')
                {
                    index++;
                }
                if (index < json.Length && json[index] == '0')
                {
                    index++;
                }
                else if (SkipDigits() == 0)
                {
                    return false;
                }
                if (index < json.Length && json[index] == '.')
                {
                    integer = false;
                    index++;
                    if (SkipDigits() == 0)
                    {
                        return false;
                    }
                }
                if (index < json.Length && (json[index] == 'e' || json[index] == 'E'))
                {
                    integer = false;
                    index++;
                    if (index < json.Length && (json[index] == '+' || json[index] == '-'))
                    {
                        index++;
                    }
                    if (SkipDigits() == 0)
                    {
                        return false;
                    }
                }
                string text = json.Substring(start, index - start);
                long longValue;
                if (integer && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out longValue))
                {
                    value = longValue;
                    return true;
                }
                double doubleValue;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                {
                    return false;
                }
                value = doubleValue;
                return true;
            }

            private int SkipDigits()
            {
                int start = index;
                while (index < json.Length && json[index] >= '0' && json[index] <= '9')
                {
                    index++;
                }
                return index - start;
            }

            private bool ParseLiteral(string literal)
            {
                if (string.CompareOrdinal(json, index, literal, 0, literal.Length) != 0)
                {
                    return false;
                }
                index += literal.Length;
                return true;
            }

            private void SkipWhitespace()
            {
                while (index < json.Length)
                {
                    char c = json[index];
                    if (c != ' ' && c != '\t' && c != '\n' && c != '\r')
                    {
                        return;
                    }
                    index++;
                }
            }
        }
    }
}
