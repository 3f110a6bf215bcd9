// Stand-in for Silverlight's System.Windows on Windows Phone 7, which no registry serves: only the members that
// My Note calls, doing plain work (no drawing, no layout, no bindings). Emulator is the phone that drives it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        internal static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static Application Current { get; private set; }

        public FrameworkElement RootVisual { get; set; }

        public Application()
        {
            Current = this;
        }

        internal static XElement View(Assembly assembly, string resource)
        {
            using (var stream = assembly.GetManifestResourceStream(resource))
                return XElement.Load(stream);
        }

        // Reads the view, creates its named elements, registers their names on the component
        // and hooks each event attribute to the component's handler.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string uri = resourceLocator.OriginalString;
            XElement view = View(component.GetType().Assembly, uri.Substring(uri.IndexOf(";component/") + 11));
            Hook(component, view, component);
            // Only elements with x:Name are made, and no XAML attribute other than events is
            // applied, so a Text, IsEnabled or layout set in the view is lost here, unlike
            // Silverlight, which builds the whole tree with its properties.
            foreach (XElement e in view.Descendants().Where(e => e.Attribute(Xaml + "Name") != null))
            {
                var element = (FrameworkElement)Activator.CreateInstance(typeof(Application).Assembly.GetTypes()
                    .First(t => t.Name == e.Name.LocalName && typeof(FrameworkElement).IsAssignableFrom(t)));
                element.Name = (string)e.Attribute(Xaml + "Name");
                Hook(element, e, component);
                ((FrameworkElement)component).NamedElements.Add(element);
            }
        }

        static void Hook(object target, XElement e, object component)
        {
            foreach (XAttribute a in e.Attributes())
            {
                EventInfo ev = target.GetType().GetEvent(a.Name.LocalName);
                if (ev != null)
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, component, a.Value));
            }
        }
    }

    public class FrameworkElement
    {
        public string Name { get; set; }

        // The view's named elements, in view order.
        public List<FrameworkElement> NamedElements { get; } = new List<FrameworkElement>();

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            return NamedElements.FirstOrDefault(e => e.Name == name);
        }

        /// <summary>
        /// Raised at once, inside the navigation call, where Silverlight raises Loaded later, once
        /// the element has joined the visual tree.
        /// </summary>
        internal void OnLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { OK, Cancel }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "MessageBox", MessageBoxButton.OK);
        }

        // Prints the message; OKCancel takes one line of standard input: "ok" is OK, anything else or none is Cancel.
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            if (button == MessageBoxButton.OK)
            {
                Console.WriteLine(caption + ": " + messageBoxText);
                return MessageBoxResult.OK;
            }
            Console.WriteLine(caption + ": " + messageBoxText + " (ok/cancel)");
            return Console.ReadLine()?.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Controls
{
    public class Page : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }
    }

    public class Grid : FrameworkElement { }

    public class StackPanel : FrameworkElement { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Button : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;

        public event RoutedEventHandler Click;

        // The phone's tap: a disabled button takes none.
        public void Tap()
        {
            if (IsEnabled)
                Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : FrameworkElement
    {
        /// <summary>
        /// Changing Items leaves this index as it is, unlike Silverlight, which clears the
        /// selection when the selected item goes; so SelectedItem can throw here after Items
        /// shrinks.
        /// </summary>
        int selectedIndex = -1;

        public List<object> Items { get; } = new List<object>();

        public object SelectedItem
        {
            get { return selectedIndex < 0 ? null : Items[selectedIndex]; }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        // As in Silverlight, a change raises SelectionChanged at once.
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        public bool IsOpen { get; set; }
        public double VerticalOffset { get; set; }
        public double HorizontalOffset { get; set; }
    }
}

namespace System.Windows.Input
{
    public class TouchPoint
    {
        public Point Position { get; internal set; }
    }

    public class TouchFrameEventArgs : EventArgs
    {
        readonly TouchPoint point;

        internal TouchFrameEventArgs(TouchPoint point)
        {
            this.point = point;
        }

        /// <summary>
        /// relativeTo is ignored and the screen point comes back as given, while Silverlight gives
        /// the position relative to that element.
        /// </summary>
        public TouchPoint GetPrimaryTouchPoint(FrameworkElement relativeTo)
        {
            return point;
        }
    }

    public delegate void TouchFrameEventHandler(object sender, TouchFrameEventArgs e);

    public static class Touch
    {
        public static event TouchFrameEventHandler FrameReported;

        // The phone reports a touch at (x, y) on the screen.
        public static void Report(double x, double y)
        {
            FrameReported?.Invoke(null, new TouchFrameEventArgs(new TouchPoint { Position = new Point(x, y) }));
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}

// Named only in My Note's usings.
namespace System.Windows.Ink { public class Stroke { } }
namespace System.Windows.Media.Animation { public class Storyboard { } }
namespace System.Windows.Resources { public class StreamResourceInfo { } }
namespace System.Windows.Threading { public class DispatcherTimer { } }
