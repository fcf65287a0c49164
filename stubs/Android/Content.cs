// Stand-in for Mono.Android's Android.Content, Android.Content.PM, Android.Content.Res, Android.Net and
// Android.Graphics: the members the app calls.
using System;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        /// <summary>
        /// In this stub the context is its own application context, unlike Android, where an
        /// activity returns the separate application-wide context.
        /// </summary>
        public virtual Context ApplicationContext => this;

        public string PackageName => Host.PackageName;

        public Res.AssetManager Assets { get; } = new Res.AssetManager();

        public void StartActivity(Type type)
        {
            Host.StartActivity(type);
        }

        // a VIEW intent goes to the viewer app, which gets the file behind the content uri
        public void StartActivity(Intent intent)
        {
            // This stub throws InvalidOperationException for anything but a VIEW intent with data;
            // Android throws ActivityNotFoundException only when no installed app handles the
            // intent.
            if (intent.Action != Intent.ActionView || intent.Data == null)
                throw new InvalidOperationException("No Activity found to handle " + intent.Action);
            // the viewer app starts after the caller's handler returns
            string file = intent.Data.File;
            Host.Post(() => Host.Happened.Add($"viewer: {intent.Type} {intent.Data} -> {file} ({new FileInfo(file).Length} bytes)"));
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        internal readonly string Action;
        internal Android.Net.Uri Data;
        internal string Type;
        internal ActivityFlags Flags;

        public Intent(string action)
        {
            Action = action;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs()
        {
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        public Stream Open(string fileName)
        {
            return File.OpenRead(Host.AppFile(Path.Combine("Assets", fileName)));
        }
    }
}

namespace Android.Net
{
    // a content:// uri that FileProvider gives for a file
    public class Uri : Java.Lang.Object
    {
        private readonly string uri;
        internal readonly string File;

        internal Uri(string uri, string file)
        {
            this.uri = uri;
            File = file;
        }

        public override string ToString() => uri;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;

        private Color(int argb)
        {
            this.argb = argb;
        }

        public static Color White => new Color(unchecked((int)0xffffffff));

        public static Color ParseColor(string colorString)
        {
            // This stub reads only hex and always forces alpha to ff, unlike Android, which keeps
            // the alpha of #AARRGGBB and also accepts color names.
            return new Color(unchecked((int)(0xff000000 | Convert.ToUInt32(colorString.TrimStart('#'), 16))));
        }
    }
}
