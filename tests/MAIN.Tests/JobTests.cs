/*
 * Drives the app through the emulator as a user would, by typing into boxes, tapping buttons,
 * selecting list rows and reporting touches. It then checks the page in front, the list rows, the
 * console and the XML left in isolated storage. Start rebuilds everything a test depends on: it
 * empties and may seed the store, resets App's static fields, captures the console, queues the
 * MessageBox answers and starts the app.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Xunit;

// The tests share App's static state and one store: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MAIN.Tests
{
    // One test a job of shared/JOBS.md, through the app as the phone joins it, then the rules the jobs rest on.
    public class JobTests
    {
        /// <summary>
        /// Report's text is escaped in the XML, so it reads due &lt;b&gt;Friday&lt;/b&gt;; the view
        /// test finds it as live HTML, and the share test finds it stripped.
        /// </summary>
        const string Store = "<NOTES><TYPES PID=\"Work\"><ID TID=\"0630000000000000002\"><title>Report</title><text>due &lt;b&gt;Friday&lt;/b&gt;</text><date>2026-01-02</date></ID></TYPES>"
            + "<TYPES PID=\"Home\"><ID TID=\"0630000000000000001\"><title>Shopping</title><text>milk</text><date>2026-01-01</date></ID></TYPES></NOTES>";

        App app;
        /// <summary>
        /// Gathers all console output of a test, which is where the stubs print messages,
        /// MessageBox prompts and mails.
        /// </summary>
        readonly StringWriter console = new StringWriter();

        // Each test sets its own store (none when xml is null), then the phone starts the app.
        void Start(string xml, string answers = "")
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Every file goes, not only the store, so a backup.xml written by an earlier test
                // is gone too.
                foreach (string file in isf.GetFileNames())
                    isf.DeleteFile(file);
                if (xml != null)
                    Write("/pridavia.xml", xml);
            }
            // Sets each public static int to 0 and each other one to an empty string, the values
            // App starts with, so no flag or ID leaks from an earlier test.
            foreach (FieldInfo field in typeof(App).GetFields(BindingFlags.Public | BindingFlags.Static))
                field.SetValue(null, field.FieldType == typeof(int) ? (object)0 : "");
            Console.SetOut(console);
            // Each OK/Cancel MessageBox reads one line from here; once the answers run out,
            // ReadLine gives null, which counts as Cancel.
            Console.SetIn(new StringReader(answers));
            app = Phone.Start();
        }

        static void Write(string path, string text)
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(isf.OpenFile(path, FileMode.Create)))
                writer.Write(text);
        }

        static XDocument Saved()
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = isf.OpenFile("/pridavia.xml", FileMode.Open))
                return XDocument.Load(stream);
        }

        object Page => app.RootFrame.Content;
        /// <summary>
        /// Names are looked up on whichever page is current at the call, so button1 or listBox1 can
        /// mean another control after a navigation.
        /// </summary>
        T Find<T>(string name) => (T)((Page)Page).FindName(name);
        void Enter(string name, string text) => Find<TextBox>(name).Text = text;
        void Click(string name) => Find<Button>(name).Tap();
        /// <summary>
        /// Setting the index the list already has raises nothing, so a row that is already selected
        /// can't be opened again through Select.
        /// </summary>
        void Select(int index) => Find<ListBox>("listBox1").SelectedIndex = index;
        /// <summary>
        /// The cast throws on lists of plain strings, such as the type chooser's, so Items and
        /// Titles serve only the note list.
        /// </summary>
        ItemViewModel[] Items => Find<ListBox>("listBox1").Items.Cast<ItemViewModel>().ToArray();
        string[] Titles => Items.Select(item => item.LineOne).ToArray();

        // Opens a note of the main page's list: its right part opens Page1, its left edge the popup.
        void Open(int index, double x = 200)
        {
            // The touch goes first, since where the selection leads depends on the x of the last
            // touch; a y of 400 is low enough that the popup stays open.
            Touch.Report(x, 400);
            Select(index);
        }

        [Fact]
        public void ListShowsNotesInTidOrderAndAnEmptyStoreTheRedItems()
        {
            Start(Store);
            // Rows follow TID order, not title or type order, and LineTwo joins the type and the
            // date with four spaces.
            Assert.Equal(new[] { "Shopping", "Report" }, Titles);
            Assert.Equal("Home    2026-01-01", Items[0].LineTwo);

            // With no store, the list holds two red placeholder rows instead of notes, and the
            // second one leads to New.
            Start(null);
            Assert.Equal(new[] { "列表为空,点击启动搜索!!", "列表为空,点击新建!!" }, Titles);
            Assert.All(Items, item => Assert.Equal("Red", item.Line4));
            Select(1);
            Assert.IsType<New>(Page);
        }

        [Fact]
        public void NewNoteIsSavedAndListedLast()
        {
            Start(Store);
            Click("newButton");
            Enter("type", "Work");
            Enter("title", "Hello");
            Enter("text", "world");
            Click("ok");
            Assert.IsType<PanoramaPage1>(Page);
            Assert.Equal(new[] { "Shopping", "Report", "Hello" }, Titles);
            // Only the day is compared, since the saved date also carries the hour and minute of
            // saving.
            Assert.StartsWith("Work    " + DateTime.Now.ToString("yyyy-MM-dd"), Items[2].LineTwo);
        }

        [Fact]
        public void NewNeedsTypeAndTitleAndClearEmptiesTheBoxes()
        {
            Start(null);
            Click("newButton");
            Enter("title", "Hello");
            Click("ok");
            Enter("type", "Work");
            Enter("title", "");
            Click("ok");
            // Splitting on the message gives one piece more than the number of times it occurs, so
            // 2 means both clicks were refused.
            Assert.Equal(2, console.ToString().Split("类型和标题的内容不可为空!").Length - 1);
            Assert.IsType<New>(Page);
            // The file exists though nothing was saved, because the app makes an empty store when
            // it starts without one.
            Assert.Empty(Saved().Descendants("ID"));

            Enter("text", "world");
            Click("clear");
            Assert.All(new[] { "type", "title", "text" }, name => Assert.Equal("", Find<TextBox>(name).Text));
        }

        [Fact]
        public void ChosenTypeFillsNewsTypeBox()
        {
            Start(Store);
            Click("newButton");
            Click("button1");
            // This list holds plain type strings, so its Items are read directly rather than
            // through the Items helper.
            Assert.Equal(new object[] { "Home", "Work" }, Find<ListBox>("listBox1").Items);
            Select(1);
            Assert.IsType<New>(Page);
            Assert.Equal("Work", Find<TextBox>("type").Text);
        }

        [Fact]
        public void ViewShowsTheNoteAsHtml()
        {
            Start(Store);
            Open(1);
            string document = Find<WebBrowser>("webBrowser1").Document;
            Assert.Contains(">Report</p>", document);
            Assert.Contains("Date : 2026-01-02", document);
            Assert.Contains("<div>due <b>Friday</b></div>", document);
        }

        [Fact]
        public void EditFromPage1KeepsTheTypeAndShowsTheNewText()
        {
            Start(Store);
            Open(1);
            Click("replace");
            Assert.Equal("Report", Find<TextBox>("title").Text);
            Enter("text", "due Monday");
            Click("ok");
            Assert.Contains("<div>due Monday</div>", Find<WebBrowser>("webBrowser1").Document);
            // Back on the list, the row keeps its Work type and its date, since only the title and
            // text change.
            app.RootFrame.GoBack();
            Assert.Equal("Work    2026-01-02", Items[1].LineTwo);
            Assert.Equal("due Monday", (string)Saved().Descendants("ID").Single(id => (string)id.Element("title") == "Report").Element("text"));
        }

        [Fact]
        public void EditFromThePopupMovesTheNoteToItsNewType()
        {
            Start(Store);
            // Editing from the popup shows the type so it can be changed, while the edit from
            // Page1 keeps it.
            Open(0, 40);
            Click("replaceButton");
            Assert.Equal("Home", Find<TextBox>("type").Text);
            Enter("type", "Work");
            Click("ok");
            Assert.Equal("Work    2026-01-01", Items[0].LineTwo);
            // Re-adding appends the moved note after the one Work already held.
            Assert.Equal(new[] { "Report", "Shopping" },
                Saved().Descendants("TYPES").Single(t => (string)t.Attribute("PID") == "Work").Elements("ID").Select(id => (string)id.Element("title")));
        }

        [Fact]
        public void DeleteFromPage1AsksAndRemovesTheNote()
        {
            Start(Store, "ok\n");
            Open(0);
            Click("delete");
            Assert.Contains("是否确定要删除此记录?", console.ToString());
            Assert.IsType<PanoramaPage1>(Page);
            Assert.Equal(new[] { "Report" }, Titles);
        }

        [Fact]
        public void DeleteFromThePopupKeepsTheNoteOnCancelAndRemovesItOnOk()
        {
            Start(Store, "cancel\nok\n");
            Open(0, 40);
            Click("deleteButton");
            Assert.Equal(2, Titles.Length);
            Click("deleteButton");
            Assert.Equal(new[] { "Report" }, Titles);
            Assert.Single(Saved().Descendants("ID"));
        }

        [Fact]
        public void PopupOpensFromTheLeftEdgeAndClosesFromTheTop()
        {
            Start(Store);
            Open(0, 40);
            Assert.True(Find<Popup>("pop2").IsOpen);
            Assert.True(Find<Button>("deleteButton").IsEnabled && Find<Button>("replaceButton").IsEnabled);
            Touch.Report(100, 100);
            Assert.False(Find<Popup>("pop2").IsOpen);

            // With only placeholder rows, a touch away from the edge still opens the popup, but
            // its note buttons are disabled.
            Start(null);
            Open(0, 200);
            Assert.True(Find<Popup>("pop2").IsOpen);
            Assert.False(Find<Button>("deleteButton").IsEnabled || Find<Button>("replaceButton").IsEnabled);
        }

        [Fact]
        public void SearchListsTheNotesWhoseTitleHoldsTheWords()
        {
            Start(Store);
            Open(0, 40);
            Enter("searchText", "port");
            Click("searchButton");
            Assert.Equal(new[] { "Report" }, Titles);
            Assert.False(Find<Popup>("pop2").IsOpen);
        }

        [Fact]
        public void SearchFiltersByThePickedTypeAndShowsTheRedItemsOnNoMatch()
        {
            Start(Store);
            Open(0, 40);
            // openButton leads to the type chooser, whose row 0 is Home, so the search after it
            // keeps only Home notes.
            Click("openButton");
            Select(0);
            Assert.IsType<PanoramaPage1>(Page);
            Enter("searchText", "o");
            Click("searchButton");
            Assert.Equal(new[] { "Shopping" }, Titles);

            Open(0, 40);
            Enter("searchText", "Holiday");
            Click("searchButton");
            Assert.Equal(new[] { "-1", "-2" }, Items.Select(item => item.LineThree));
        }

        [Fact]
        public void ShareMailsTheNoteWithoutHtml()
        {
            Start(Store);
            Open(1);
            Click("new");
            // The mail stub prints the subject, then the body on the next line, so the body starts
            // with the note's text minus its b tags.
            Assert.Contains("Subject: Report\ndue Friday", console.ToString());
        }

        [Fact]
        public void BackupMailsTheWholeStore()
        {
            Start(Store);
            Click("backupButton");
            Assert.Contains("<title>Shopping</title>", console.ToString());
            Assert.Contains("<title>Report</title>", console.ToString());
        }

        [Fact]
        public void RestoreCopiesTheNamedFileOverTheStoreOrSaysTheNameIsWrong()
        {
            Start(null);
            // Written after Start, whose cleanup would otherwise delete it.
            Write("/backup.xml", Store);
            Click("getbackupButton");
            Enter("urlText", "/missing.xml");
            Click("button1");
            Assert.Contains("导入异常,请检查地址是否有误.", console.ToString());
            Assert.IsType<GetBackup>(Page);

            Enter("urlText", "/backup.xml");
            Click("button1");
            // A good import leaves GetBackup and shows the copied notes in the list.
            Assert.Equal(new[] { "Shopping", "Report" }, Titles);
        }

        [Fact]
        public void FeedbackMailGoesToTheAddressTheCodeNames()
        {
            Start(null);
            Click("sendButton");
            Assert.Contains("Mail to: feedback@mynote.example", console.ToString());
        }
    }
}
