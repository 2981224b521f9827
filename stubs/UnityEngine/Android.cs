// Stand-in for the game engine's AndroidJavaClass and AndroidJavaObject (UnityEngine): each call is printed, as a device would carry it out.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string description;

        internal AndroidJavaObject(string description, bool quiet)
        {
            this.description = description;
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            description = "new " + className + "(" + Describe(args) + ")";
            EngineHost.Print("android: " + description);
        }

        public void Call(string methodName, params object[] args)
        {
            EngineHost.Print("android: " + description + "." + methodName + "(" + Describe(args) + ")");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Result<T>(description + "." + methodName + "(" + Describe(args) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(description + "." + fieldName);
        }

        private static T Result<T>(string what)
        {
            EngineHost.Print("android: " + what);
            // Gives default(T), such as 0, false or null, for anything but an AndroidJavaObject,
            // whereas Unity returns the Java method's or field's real value.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(what, true) : default(T);
        }

        private static string Describe(object[] args)
        {
            return string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.description : a?.ToString()));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}
