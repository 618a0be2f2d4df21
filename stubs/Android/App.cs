// Stand-in for Android's Context, Activity, the support libraries' AppCompatActivity, Fragment,
// FragmentManager and FragmentPagerAdapter, and the device's stack of activities.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public class Context
    {
        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public Context ApplicationContext => Application.Context;

        public string GetString(int resId)
        {
            return ResourceTable.GetString(resId);
        }
    }
}

namespace Android.App
{
    using Android.Content;

    public class Application : Context
    {
        public static Context Context { get; } = new Application();

        /// <summary>
        /// The app's files folder: $ANDROID_FILES_DIR, else "files" beside the program.
        /// </summary>
        public static string FilesPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("ANDROID_FILES_DIR");
                path = string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "files") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public class Activity : Context
    {
        public View ContentView { get; private set; }

        public virtual void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.Inflate(layoutResID, null));
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return ContentView?.FindViewById<T>(id);
        }

        public void Finish()
        {
            ActivityStack.Finish(this);
        }

        /// <summary>
        /// Offers the chosen context menu item to the activity's fragments in turn, until one
        /// takes it.
        /// </summary>
        public bool DispatchContextItemSelected(IMenuItem item)
        {
            return this is Android.Support.V4.App.FragmentActivity host
                && host.SupportFragmentManager.Fragments.ToList().Any(f => f.OnContextItemSelected(item));
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public void PerformCreate()
        {
            OnCreate(null);
        }

        public virtual void PerformDestroy()
        {
            OnDestroy();
        }
    }

    /// <summary>
    /// The device's back stack: the last activity is the one on screen.
    /// </summary>
    public static class ActivityStack
    {
        public static List<Activity> Activities { get; } = new List<Activity>();

        public static Activity Top => Activities.LastOrDefault();

        /// <summary>
        /// Creates the activity on top and shows its views; one marked NoHistory that was on top
        /// before leaves the stack.
        /// </summary>
        public static void Start(Activity activity)
        {
            var previous = Top;
            Activities.Add(activity);
            activity.PerformCreate();
            activity.ContentView?.DispatchAttachedToWindow();
            if (previous != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                previous.Finish();
        }

        public static void Finish(Activity activity)
        {
            if (Activities.Remove(activity))
                activity.PerformDestroy();
        }
    }
}

namespace Android.Support.V4.App
{
    using Android.Content;
    using Android.Support.V4.View;

    public class FragmentActivity : Activity
    {
        public FragmentManager SupportFragmentManager { get; }

        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public override void PerformDestroy()
        {
            base.PerformDestroy();
            foreach (var fragment in SupportFragmentManager.Fragments)
                fragment.PerformDestroy();
        }
    }

    public class FragmentManager
    {
        public FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        public FragmentActivity Activity { get; }
        public List<Fragment> Fragments { get; } = new List<Fragment>();
    }

    public class Fragment : IContextMenuOwner
    {
        public FragmentActivity Activity { get; private set; }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public void RegisterForContextMenu(Android.Views.View view)
        {
            view.ContextMenuOwner = this;
        }

        public virtual void OnCreateContextMenu(IContextMenu menu, Android.Views.View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item)
        {
            return false;
        }

        public string GetText(int resId)
        {
            return Activity.GetString(resId);
        }

        /// <summary>
        /// Adds the fragment to the manager's activity and makes its view in the container.
        /// </summary>
        public void PerformCreateView(FragmentManager manager, ViewGroup container)
        {
            Activity = manager.Activity;
            manager.Fragments.Add(this);
            var view = OnCreateView(Activity.LayoutInflater, container, null);
            if (view != null)
                container.AddView(view);
        }

        public virtual void PerformDestroy()
        {
        }
    }

    /// <summary>
    /// Each page is a fragment, made once by GetItem.
    /// </summary>
    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            _fragmentManager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            fragment.PerformCreateView(_fragmentManager, container);
            return fragment;
        }
    }
}

namespace Android.Support.V7.App
{
    using Android.Support.V4.App;
    using Android.Support.V7.Widget;

    public class ActionBar
    {
        private readonly Toolbar _toolbar;

        public ActionBar(Toolbar toolbar)
        {
            _toolbar = toolbar;
        }

        public string Title
        {
            get { return _toolbar.Title; }
            set { _toolbar.Title = value; }
        }
    }

    public class AppCompatActivity : FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Toolbar toolbar)
        {
            SupportActionBar = new ActionBar(toolbar);
        }
    }
}
