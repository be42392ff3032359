// Stand-in for the Java bindings of Android (Java.Lang, Java.IO, Android.Runtime): only the members
// that the Droid code uses.
namespace Java.Lang
{
    public class Object
    {
    }

    public class Thread : Object
    {
        private Thread(long id)
        {
            Id = id;
        }

        public long Id { get; }

        public static Thread CurrentThread()
        {
            return new Thread(System.Environment.CurrentManagedThreadId);
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// The stand-in keeps the ids of Resource.designer.cs as they are.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
