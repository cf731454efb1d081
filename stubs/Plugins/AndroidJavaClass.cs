// Stand-in for Unity's Android JNI bridge (UnityEngine.AndroidJavaClass): answers the one static
// field the game reads, the Android API level android.os.Build$VERSION.SDK_INT, as a fixed 29.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        const int SdkInt = 29;
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "android.os.Build$VERSION" && fieldName == "SDK_INT")
            {
                return (T)(object)SdkInt;
            }
            throw new InvalidOperationException("no static field " + fieldName + " in " + className);
        }

        public void Dispose()
        {
        }
    }
}
