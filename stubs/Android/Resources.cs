// Stand-in for Android's resource system: ids from the app's Resource class, strings from
// Resources/values/strings.xml and layouts from Resources/layout/*.axml beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content.Res
{
    public static class ResourceTable
    {
        private static Type _resource;
        private static Dictionary<string, string> _strings;

        /// <summary>
        /// The application assembly: the one whose ResourceDesignerAttribute says IsApplication.
        /// </summary>
        public static Assembly AppAssembly { get; private set; }

        public static void Load(Assembly appAssembly)
        {
            var designer = appAssembly.GetCustomAttribute<ResourceDesignerAttribute>();
            AppAssembly = appAssembly;
            _resource = appAssembly.GetType(designer.FullName, true);
            _strings = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "values", "strings.xml"))
                .Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value.Replace("\\'", "'"));
        }

        public static int Id(string kind, string name)
        {
            var field = _resource.GetNestedType(kind)?.GetField(name);
            if (field == null)
                throw new InvalidOperationException("Resource." + kind + "." + name + " is missing");
            return (int)field.GetValue(null);
        }

        public static string Name(string kind, int id)
        {
            return _resource.GetNestedType(kind)?.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
        }

        public static string GetString(int id)
        {
            // An id with no string name fails here with a .NET exception, where Android's
            // GetString throws Resources.NotFoundException.
            return _strings[Name("String", id)];
        }

        /// <summary>
        /// "@string/Name" gives that string, "@+id/Name" or "@layout/Name" that id; anything else
        /// is literal text.
        /// </summary>
        public static string Text(string value)
        {
            return value != null && value.StartsWith("@string/") ? _strings[value.Substring(8)] : value;
        }

        public static int Reference(string value)
        {
            var parts = value.TrimStart('@', '+').Split('/');
            var kind = parts[0] == "id" ? "Id" : char.ToUpperInvariant(parts[0][0]) + parts[0].Substring(1);
            return Id(kind, parts[1]);
        }

        public static XElement Layout(int layoutId)
        {
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", Name("Layout", layoutId) + ".axml")).Root;
        }
    }
}
