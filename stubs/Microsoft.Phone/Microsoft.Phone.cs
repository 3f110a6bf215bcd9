// Stand-in for the Windows Phone 7 SDK's Microsoft.Phone assembly, which no registry serves: only the members that
// My Note calls. The frame keeps the back stack; mails are printed on the console instead of being sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page { }

    public class PhoneApplicationFrame : FrameworkElement
    {
        readonly Stack<Page> pages = new Stack<Page>();

        // The current page.
        public object Content
        {
            get { return pages.Count > 0 ? pages.Peek() : null; }
        }

        public bool CanGoBack
        {
            get { return pages.Count > 1; }
        }

        // "/New.xaml" makes a new instance of the class that the view's x:Class names.
        public bool Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            string cls = (string)Application.View(app, source.OriginalString.TrimStart('/')).Attribute(Application.Xaml + "Class");
            var page = (Page)Activator.CreateInstance(app.GetType(cls));
            page.NavigationService = new NavigationService(this);
            pages.Push(page);
            // The page is loaded before Navigate returns, unlike the phone, where navigation
            // completes later.
            page.OnLoaded();
            return true;
        }

        // Loaded is raised on a page each time it becomes the current page.
        public void GoBack()
        {
            pages.Pop();
            pages.Peek().OnLoaded();
        }
    }

    public class WebBrowser : FrameworkElement
    {
        // The document it shows.
        public string Document { get; private set; }

        // A relative Uri names a file in the app's isolated storage, as on the phone.
        public void Navigate(Uri uri)
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            using (var reader = new StreamReader(isf.OpenFile(uri.OriginalString, FileMode.Open)))
                Document = reader.ReadToEnd();
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            Console.WriteLine("Mail to: " + To + "\nSubject: " + Subject + "\n" + Body);
        }
    }
}
