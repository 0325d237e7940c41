// Stand-in for the engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJavaRunnable) on a device with no Java: calls and field reads answer default values (an
// AndroidJavaObject-typed result is a new blank object of class java.lang.Object), and nothing is logged,
// except that the device runs a runnable given to runOnUiThread and shows a toast (Toast.makeText(...).show())
// as the log line "Android toast: TEXT".
// AndroidJavaProxy.Invoke calls the proxy's C# method of that name by reflection, as the Java side would.
using System;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal object text; // a java.lang.String's value, a toast's text

        public AndroidJavaObject(string className, params object[] args) { this.className = className; if (className == "java.lang.String" && args.Length == 1) text = args[0]; }
        internal AndroidJavaObject() { className = "java.lang.Object"; }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable) ((AndroidJavaRunnable)args[0])();
            else if (methodName == "show" && className == "android.widget.Toast") Debug.Log("Android toast: " + text);
        }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (className == "android.widget.Toast" && methodName == "makeText" && args.Length == 3 && typeof(ReturnType) == typeof(AndroidJavaObject))
                return (ReturnType)(object)new AndroidJavaObject(className) { text = args[1] is AndroidJavaObject ? ((AndroidJavaObject)args[1]).text : args[1] };
            return Answer<ReturnType>();
        }
        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(); }
        public void Dispose() { }
        public override string ToString() { return className; }

        internal static T Answer<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("java.lang.Object");
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) : this(new AndroidJavaClass(javaInterface)) { }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

        // Runs the C# method of that name whose parameters take the arguments (as a Java call on the interface
        // would); its result is returned when it is an AndroidJavaObject.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo target = null;
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[i].ParameterType) != null
                                           : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (fits) { target = m; break; }
            }
            if (target == null)
                throw new Exception("No such proxy method: " + GetType().FullName + "." + methodName + " with " + args.Length + " argument(s)");
            try { return target.Invoke(this, args) as AndroidJavaObject; }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }
}
