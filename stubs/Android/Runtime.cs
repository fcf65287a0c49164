// Stand-in for Mono.Android's Android.Runtime, Android.OS, Android.Util, Java.Lang and Java.IO.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    /// <summary>
    /// This Bundle holds only strings, unlike Android's, which also stores ints, booleans,
    /// parcelables and more.
    /// </summary>
    public class Bundle
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public void PutString(string key, string value) => strings[key] = value;

        public string GetString(string key) => strings.TryGetValue(key, out var value) ? value : null;
    }

    public static class Environment
    {
    }
}

namespace Android.Util
{
    public static class Log
    {
    }
}

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        internal readonly string Path;

        public File(string path)
        {
            Path = path;
        }
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        public abstract void Write(byte[] buffer, int offset, int count);
        public abstract void Flush();
        public abstract void Close();
    }

    public class FileOutputStream : OutputStream
    {
        private readonly FileStream stream;

        public FileOutputStream(string path)
        {
            stream = new FileStream(path, FileMode.Create);
        }

        public override void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
        public override void Flush() => stream.Flush();
        public override void Close() => stream.Dispose();
    }
}
