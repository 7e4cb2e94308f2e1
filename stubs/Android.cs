// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject): there is no device, so each
// call and each static field read is logged with its class, member and arguments.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        string className;

        public AndroidJavaObject(string className) => this.className = className;

        public void Call(string methodName, params object[] args) => Debug.Log(className + "." + methodName + "(" + string.Join(", ", args) + ")");

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log(className + "." + fieldName);
            return (T)(typeof(T) == typeof(string) ? (object)(className + "." + fieldName) : new AndroidJavaObject(className + "." + fieldName));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
