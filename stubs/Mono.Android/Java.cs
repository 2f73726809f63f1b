// Stand-in for the Android framework (Xamarin's Mono.Android), not the real one: the Java.* types
// and Android.Runtime attributes the app uses, on plain .NET.
using System;
using System.IO;

namespace Java.Lang
{
    /// <summary>Base of the Java-side objects; here it may wrap a .NET value (adapter items).</summary>
    public class Object
    {
        readonly object value;

        public Object() { }
        internal Object(object value) { this.value = value; }

        public override string ToString() => value != null ? value.ToString() : base.ToString();
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    /// <summary>A path, mapped to System.IO; the space figures are 0 when the path does not exist.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = Path.GetFullPath(path); }

        public string AbsolutePath { get; }
        public long UsableSpace => Space(d => d.AvailableFreeSpace);
        public long TotalSpace => Space(d => d.TotalSize);
        public long FreeSpace => Space(d => d.TotalFreeSpace);

        long Space(Func<DriveInfo, long> figure) =>
            Directory.Exists(AbsolutePath) || System.IO.File.Exists(AbsolutePath) ? figure(new DriveInfo(AbsolutePath)) : 0;

        public override string ToString() => AbsolutePath;
    }
}

namespace Java.Util.Jar
{
    // The namespace is imported by the app; nothing of it is used.
    internal static class JarNamespace { }
}

namespace Java.Interop
{
    // The namespace is imported by the app; nothing of it is used.
    internal static class InteropNamespace { }
}

namespace Android.Runtime
{
    /// <summary>Keeps members from the linker; there is no linker here, so it only marks.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute { }

    /// <summary>Names the app's generated Resource class; the stand-in finds resources through it.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}
