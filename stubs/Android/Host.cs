// Stand-in for the Android OS's side of the app: the running activities, the app's resources, dialogs,
// what the user is shown, and the device's main loop. Only the device program (stubs/Device) reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;

namespace Android.Runtime
{
    internal static class Host
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";
        internal const int HomeId = 16908332;

        internal static List<Activity> Activities = new List<Activity>();
        internal static List<AlertDialog> Dialogs = new List<AlertDialog>();
        internal static List<string> Happened = new List<string>();
        internal static string Loading;
        internal static bool NetworkOn = true;
        internal static bool Closed;

        private static Type resource;
        private static string appDirectory;

        internal static Activity Current => Activities.LastOrDefault();

        // the app's Resource class, found through its ResourceDesigner attribute
        internal static Type Resource
        {
            get
            {
                if (resource == null)
                {
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        var designer = assembly.GetCustomAttribute<ResourceDesignerAttribute>();
                        if (designer != null && designer.IsApplication)
                        {
                            resource = assembly.GetType(designer.FullName, true);
                            appDirectory = Path.GetDirectoryName(assembly.Location);
                        }
                    }
                    if (resource == null)
                        throw new InvalidOperationException("no assembly carries the app's ResourceDesigner attribute");
                }
                return resource;
            }
        }

        internal static string AppFile(string path)
        {
            _ = Resource;
            return Path.Combine(appDirectory, path);
        }

        internal static int Id(string kind, string name)
        {
            var field = Resource.GetNestedType(kind)?.GetField(name);
            if (field == null)
                throw new InvalidOperationException($"Resource.{kind} has no {name}");
            return (int)field.GetValue(null);
        }

        internal static string Name(string kind, int id)
        {
            if (kind == "Id" && id == HomeId)
                return "home";
            var field = Resource.GetNestedType(kind)?.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id);
            if (field == null)
                throw new InvalidOperationException($"Resource.{kind} has no value 0x{id:x}");
            return field.Name;
        }

        // "@+id/name", "@drawable/name" ... as the int of Resource.Id, Resource.Drawable ...
        internal static int Reference(string value)
        {
            string[] parts = value.TrimStart('@', '+').Split('/');
            return Id(char.ToUpperInvariant(parts[0][0]) + parts[0].Substring(1), parts[1]);
        }

        internal static XElement Xml(string kind, int id)
        {
            return XElement.Load(AppFile(Path.Combine("Resources", kind, Name(char.ToUpperInvariant(kind[0]) + kind.Substring(1), id) + (kind == "layout" ? ".axml" : ".xml"))));
        }

        internal static XElement Manifest => XElement.Load(AppFile(Path.Combine("Properties", "AndroidManifest.xml")));

        internal static string PackageName => (string)Manifest.Attribute("package");

        // the FileProvider's roots: authority, then (name, folder) of each path in its xml/file_paths resource
        internal static (string Authority, List<(string Name, string Folder)> Roots) Provider
        {
            get
            {
                var provider = Manifest.Descendants("provider").First();
                var paths = provider.Elements("meta-data").First().Attribute(AndroidNs + "resource").Value.Split('/')[1];
                var roots = XElement.Load(AppFile(Path.Combine("Resources", "xml", paths + ".xml"))).Elements().Select(e =>
                    ((string)e.Attribute("name"), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), (string)e.Attribute("path") ?? ""))).ToList();
                return ((string)provider.Attribute(AndroidNs + "authorities"), roots);
            }
        }

        internal static void Post(Action action)
        {
            (SynchronizationContext.Current ?? new SynchronizationContext()).Post(_ => action(), null);
        }

        internal static void StartActivity(Type type)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            Activities.Add(activity);
            activity.PerformCreate();
        }

        internal static void Finish(Activity activity)
        {
            Activities.Remove(activity);
            Closed = Activities.Count == 0;
        }
    }
}
