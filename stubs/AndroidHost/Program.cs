// The terminal device, a stand-in for an Android phone: it launches the app's MainLauncher
// activity, then takes one action a line from standard input (tap, type, item, hold, menu, tab,
// back, wait, quit) and prints the top screen as text after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.Views;
using ViewPagerIndicator;

namespace AndroidHost
{
    public static class Program
    {
        private static ContextMenu _menu;

        public static int Main()
        {
            var app = Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(Load)
                .First(a => a?.GetCustomAttribute<ResourceDesignerAttribute>()?.IsApplication == true);
            ResourceTable.Load(app);
            try
            {
                var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                ActivityStack.Start((Activity)Activator.CreateInstance(launcher));
                Print();
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit" && ActivityStack.Top != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    Console.WriteLine("> " + line);
                    Act(line.Trim().Split(' '), line);
                    Print();
                }
                while (ActivityStack.Top != null)
                    ActivityStack.Top.Finish();
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("crash: " + e);
                return 1;
            }
        }

        private static Assembly Load(string path)
        {
            try
            {
                return Assembly.LoadFrom(path);
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }

        private static void Act(string[] words, string line)
        {
            switch (words[0])
            {
                case "tap":
                    FindEnabled(words[1])?.PerformClick();
                    break;
                case "type":
                    if (FindEnabled(words[1]) is EditText edit)
                    {
                        edit.RequestFocus();
                        // The words after the id replace the field's whole text in one assignment,
                        // while a keyboard on a device enters characters one at a time and raises
                        // a change for each.
                        edit.Text = string.Join(" ", line.Trim().Split(' ').Skip(2));
                    }
                    break;
                case "item":
                    var position = int.Parse(words[2]);
                    var list = FindEnabled(words[1]);
                    if (list is MvxListView listView)
                        listView.PerformItemClick(position);
                    else if (list is MvxSpinner spinner)
                        spinner.PerformItemSelect(position);
                    break;
                case "hold":
                    var held = Find(words[1]) as AdapterView;
                    if (held?.ContextMenuOwner == null)
                    {
                        Console.WriteLine("nothing happens");
                        return;
                    }
                    _menu = new ContextMenu();
                    held.ContextMenuOwner.OnCreateContextMenu(_menu, held, new AdapterView.AdapterContextMenuInfo(int.Parse(words[2])));
                    for (int i = 0; i < _menu.Items.Count; i++)
                        Console.WriteLine("menu " + (i + 1) + ": " + _menu.Items[i].TitleFormatted);
                    break;
                case "menu":
                    var item = _menu?.Items.ElementAtOrDefault(int.Parse(words[1]) - 1);
                    _menu = null;
                    if (item != null)
                        ActivityStack.Top.DispatchContextItemSelected(item);
                    break;
                case "tab":
                    var pager = Shown(ActivityStack.Top.ContentView).OfType<ViewPager>().FirstOrDefault();
                    if (pager != null)
                        pager.CurrentItem = int.Parse(words[1]);
                    break;
                case "back":
                    // The back action calls Finish on the top activity directly, so any
                    // OnBackPressed override in that activity never runs, while an Android back
                    // key goes through OnBackPressed first.
                    ActivityStack.Top.Finish();
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                default:
                    Console.WriteLine("unknown action: " + words[0]);
                    break;
            }
        }

        /// <summary>
        /// The shown view with that id; "Id@2" is the second one.
        /// </summary>
        private static View Find(string name)
        {
            var parts = name.Split('@');
            var index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
            var view = Shown(ActivityStack.Top.ContentView).Where(v => v.Id != 0 && ResourceTable.Name("Id", v.Id) == parts[0]).ElementAtOrDefault(index);
            if (view == null)
                Console.WriteLine("no view " + name + " on this screen");
            return view;
        }

        /// <summary>
        /// The shown view with that id when it takes a user's action; a disabled one refuses.
        /// </summary>
        private static View FindEnabled(string name)
        {
            var view = Find(name);
            if (view != null && !view.Enabled)
            {
                Console.WriteLine("refused: " + name + " is disabled");
                return null;
            }
            return view;
        }

        /// <summary>
        /// The visible views, of a pager only its current page.
        /// </summary>
        private static IEnumerable<View> Shown(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            var children = view is ViewPager pager ? new[] { pager.CurrentPage } : view is ViewGroup group ? group.Children.ToArray() : new View[0];
            foreach (var child in children)
                foreach (var shown in Shown(child))
                    yield return shown;
        }

        private static void Print()
        {
            var top = ActivityStack.Top;
            if (top == null)
            {
                Console.WriteLine("== (no activity)");
                return;
            }
            var title = (top as AppCompatActivity)?.SupportActionBar?.Title;
            Console.WriteLine("== " + top.GetType().Name + (title != null ? ": " + title : ""));
            Print(top.ContentView, 1);
            Console.WriteLine();
        }

        private static void Print(View view, int depth)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            var text = Describe(view);
            if (text != null)
                Console.WriteLine(new string(' ', depth * 2) + text);
            if (view is ViewPager pager)
                Print(pager.CurrentPage, depth);
            else if (view is AdapterView || view is MvxLinearLayout)
            {
                var rows = (ViewGroup)view;
                for (int i = 0; i < rows.ChildCount; i++)
                    Console.WriteLine(new string(' ', depth * 2 + 2) + i + ": " + RowText(rows.GetChildAt(i)));
            }
            else if (view is ViewGroup group)
                foreach (var child in group.Children)
                    Print(child, text != null ? depth + 1 : depth);
        }

        private static string Describe(View view)
        {
            var parts = new List<string>();
            if (view.Id != 0)
                parts.Add(ResourceTable.Name("Id", view.Id));
            if (view is TabPageIndicator indicator && indicator.Pager?.Adapter != null)
                parts.Add("tabs: " + string.Join(" ", Enumerable.Range(0, indicator.Pager.Adapter.Count)
                    .Select(i => i == indicator.Pager.CurrentItem ? "[" + indicator.Pager.Adapter.GetPageTitle(i) + "]" : indicator.Pager.Adapter.GetPageTitle(i))));
            else if (view is CompoundButton check)
                parts.Add((check.Checked ? "[x] " : "[ ] ") + check.Text);
            else if (view is TextView textView)
                parts.Add("\"" + textView.Text + "\"");
            else if (view is ImageView image && image.DrawableName != null)
                parts.Add("image " + image.DrawableName);
            else if (view is MvxSpinner spinner)
            {
                var selected = spinner.ItemsSource?.Cast<object>().ToList().IndexOf(spinner.SelectedItem) ?? -1;
                parts.Add("selected: " + (selected >= 0 && selected < spinner.ChildCount ? RowText(spinner.GetChildAt(selected)) : "none"));
            }
            if (parts.Count == 0 && (view is ViewGroup || view is Android.Support.V7.Widget.Toolbar))
                return null;
            parts.Insert(view.Id != 0 ? 1 : 0, view.GetType().Name);
            if (!view.Enabled)
                parts.Add("(disabled)");
            parts.AddRange(view.GetDrawableState().Where(s => s != 0).Select(s => "{" + ResourceTable.Name("Attribute", s) + "}"));
            return string.Join(" ", parts);
        }

        private static string RowText(View row)
        {
            return string.Join(" | ", Shown(row).Select(v => v is CompoundButton c ? (c.Checked ? "[x]" : "[ ]") + c.Text : (v as TextView)?.Text)
                .Where(t => !string.IsNullOrEmpty(t)));
        }
    }
}
