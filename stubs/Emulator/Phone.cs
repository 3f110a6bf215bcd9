// Stand-in for the Windows Phone 7 phone, which can't be had here: it starts My Note as the phone does, then takes
// typed taps from standard input, one a line, and prints the screen after each (see README).
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using MAIN;

public static class Phone
{
    // Creates App and navigates its RootFrame to the NavigationPage of WMAppManifest.xml's DefaultTask.
    public static App Start()
    {
        var app = new App();
        XElement manifest;
        using (var stream = typeof(Phone).Assembly.GetManifestResourceStream("WMAppManifest.xml"))
            manifest = XElement.Load(stream);
        string page = (string)manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
        app.RootFrame.Navigate(new Uri("/" + page, UriKind.Relative));
        return app;
    }

    static void Main()
    {
        App app = Start();
        Show(app.RootFrame);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] word = line.Split(' ', 3);
            object target = word.Length > 1 ? ((Page)app.RootFrame.Content).FindName(word[1]) : null;
            double x, y;
            int index;
            // A type line sets the whole Text at once, where the phone's keyboard enters it one
            // key at a time.
            if (word[0] == "type" && target is TextBox box)
                box.Text = word.Length > 2 ? word[2] : "";
            else if (word[0] == "click" && target is Button button)
                button.Tap();
            else if (word[0] == "tap" && word.Length == 3 && double.TryParse(word[1], out x) && double.TryParse(word[2], out y))
                Touch.Report(x, y);
            else if (word[0] == "select" && target is ListBox list && word.Length == 3
                && int.TryParse(word[2], out index) && index >= 0 && index < list.Items.Count)
                list.SelectedIndex = index;
            else if (line == "back")
            {
                if (!app.RootFrame.CanGoBack)
                    return;
                app.RootFrame.GoBack();
            }
            else
            {
                Console.WriteLine("unknown command or name: " + line);
                continue;
            }
            Show(app.RootFrame);
        }
    }

    // The current page's class, then each named control in view order.
    static void Show(PhoneApplicationFrame frame)
    {
        var page = (Page)frame.Content;
        Console.WriteLine("== " + page.GetType().FullName);
        foreach (FrameworkElement e in page.NamedElements)
        {
            if (e is TextBox box)
                Console.WriteLine(e.Name + ": " + box.Text);
            else if (e is TextBlock block)
                Console.WriteLine(e.Name + ": " + block.Text);
            else if (e is Button button)
                Console.WriteLine("[" + e.Name + "]" + (button.IsEnabled ? "" : " (disabled)"));
            else if (e is Popup popup)
                Console.WriteLine(e.Name + ": " + (popup.IsOpen ? "open" : "closed"));
            else if (e is WebBrowser browser)
                Console.WriteLine(e.Name + ": " + browser.Document);
            else if (e is ListBox list)
            {
                Console.WriteLine(e.Name + ":");
                for (int i = 0; i < list.Items.Count; i++)
                {
                    var item = list.Items[i] as ItemViewModel;
                    Console.WriteLine("  " + i + " " + (item == null ? list.Items[i]
                        : item.LineOne + " | " + item.LineTwo + " | " + item.LineThree + " | " + item.Line4));
                }
            }
        }
        Console.WriteLine();
    }
}
