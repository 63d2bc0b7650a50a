// Stand-ins for java.lang.String and java.lang.reflect.Array: what PPPlugController.javaArrayFromCS builds a Java
// string array with. A Java String crosses the bridge as a C# string, so an array of java.lang.String is a string[].
namespace java.lang
{
    public class String
    {
        readonly string value;

        /// <summary>
        /// Null is accepted here, unlike Java's String(String) constructor, which throws
        /// NullPointerException.
        /// </summary>
        public String(string value) { this.value = value; }

        public override string ToString() { return value; }
    }
}

namespace java.lang.reflect
{
    public class Array
    {
        public static object newInstance(object componentClass, int length)
        {
            global::System.Type type = (global::System.Type)componentClass;
            return global::System.Array.CreateInstance(type == typeof(global::java.lang.String) ? typeof(string) : type, length);
        }

        public static void set(object array, int index, object value)
        {
            ((global::System.Array)array).SetValue(value is global::java.lang.String ? value.ToString() : value, index);
        }
    }
}
