// Stand-in for Unity's Android Java bridge (AndroidJavaClass / AndroidJavaObject): it answers only the Java
// calls the scripts make. UnityPlayer.currentActivity; the activity's getPackageManager; the package manager's
// getLaunchIntentForPackage gives null (no other app is installed here); and the maker's
// com.draletra.plugin.AndroidGallery.SavePhoto(activity, file, title, description) copies the file into
// <persistentDataPath>/Gallery. Any other call fails as a missing Java member would.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string javaClass;

        internal AndroidJavaObject(string javaClass, bool _) { this.javaClass = javaClass; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (javaClass == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (FieldType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", false);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + javaClass + "." + fieldName);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (javaClass == "com.unity3d.player.UnityPlayerActivity" && methodName == "getPackageManager")
                return (ReturnType)(object)new AndroidJavaObject("android.content.pm.PackageManager", false);
            if (javaClass == "android.content.pm.PackageManager" && methodName == "getLaunchIntentForPackage" && args.Length == 1 && args[0] is string)
                return default;
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + javaClass + "." + methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (javaClass == "com.draletra.plugin.AndroidGallery" && methodName == "SavePhoto" && args.Length == 4 && args[1] is string file)
            {
                string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
                Directory.CreateDirectory(gallery);
                string name = Path.GetFileName(file);
                File.Copy(file, Path.Combine(gallery, name), true);
                Engine.Log("file: saved to gallery " + name);
                return;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + javaClass + "." + methodName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}
