// Stand-in for Xamarin.Android's runtime types, attributes and small platform enums.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef,
        TransferGlobalRef
    }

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
}

namespace Java.Lang
{
    public interface ICharSequence
    {
    }

    public class String : ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return _value;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>
    /// The attributes of one layout element, by local name (namespaces are not told apart).
    /// </summary>
    public class LayoutAttributeSet : IAttributeSet
    {
        private readonly Dictionary<string, string> _values;

        public LayoutAttributeSet(Dictionary<string, string> values)
        {
            _values = values;
        }

        public string GetAttributeValue(string namespaceUri, string name)
        {
            return _values.TryGetValue(name, out var value) ? value : null;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        /// <summary>
        /// These numbers differ from Android's screen orientation constants, where unspecified is
        /// -1, landscape 0 and portrait 1.
        /// </summary>
        Unspecified,
        Portrait,
        Landscape
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }
}

namespace Android.App
{
    using Android.Content.PM;
    using Android.Views;

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }
}
