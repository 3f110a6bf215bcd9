/*
 * Shows the notes stored in the isolated-storage XML file as ItemViewModel rows, and routes taps
 * on them to a view page, an edit page or a popup with search, delete and replace commands. Each
 * ID element becomes a row whose LineThree holds its TID. Two placeholder rows use "-1" (search)
 * and "-2" (new) instead. State passes between pages through App's static fields: g_ID holds the
 * chosen TID, g_Tem holds a type filter set on the GetType page, and g_Flag holds a mode value
 * read on return. The last touch point decides where the popup opens and what a tap on a row does.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;
using System.Windows.Resources;

using System.Windows.Controls.Primitives;
using System.Linq;
using MAIN.include;

namespace MAIN
{
    public partial class PanoramaPage1 : PhoneApplicationPage
    {
        /// <summary>
        /// Holds the latest primary touch point from onTouch. SelectionChanged reads its position
        /// to place the popup and to pick an action.
        /// </summary>
        TouchPoint tp = new TouchPoint();
        public PanoramaPage1()
        {            
            InitializeComponent();
            Touch.FrameReported += new TouchFrameEventHandler(onTouch);
            // XMLFILE prepares the data file before the first Loaded reads it. Setting isload to 1
            // makes that first Loaded fill the list.
            xl = new XMLFILE();            
            xl.create();
            isload = 1;
        }      

        XMLFILE xl;        
        /// <summary>
        /// Stays 1 only until the list is first filled. After that, coming back to this page
        /// reloads the list only when g_Flag is above 90.
        /// </summary>
        int isload;

        void onTouch(object sender, TouchFrameEventArgs args)
        {
            tp = args.GetPrimaryTouchPoint(null);
            
            if (pop2.IsOpen == true)
            {
                // Closes the popup on a touch above both Y 300 and the popup offset plus 430. For
                // example, if the popup was opened from a tap at Y 500, its offset is -180, so
                // only a touch with Y below 250 closes it.
                if (tp.Position.Y < 300 && tp.Position.Y<(pop2.VerticalOffset + 690 - 260))
                {
                    pop2.IsOpen = false;               
                }
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires on every return to the page. g_Flag is reset to 0 here, so a value
            // above 90 triggers only one reload.
            if (isload == 1||App.g_Flag>90)
            {
                try
                {
                    if(App.g_Flag>90) {
                        // Clearing first keeps the refill from adding duplicate rows.
                        listBox1.Items.Clear();
                    }
                }
                catch { }           
                
                setdata();             
                isload = 0;
                App.g_Flag = 0;
            }         
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        void setdata()
        {
            // Counts the rows added, so an empty file can be detected below.
            int i = 0;            
            try
            {
                //使用LINQ to XML 和 LINQ to IsolatedStorageFile读取数据
                using (IsolatedStorageFile ourFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream Stream = ourFile.OpenFile("/pridavia.xml", System.IO.FileMode.OpenOrCreate);//打开文件
                    XDocument xd = XDocument.Load(Stream);//将其加载到XDocument里面                                
                    Stream.Close();//关闭文件

                    // Rows are ordered by TID as a string. Each ID's parent supplies the PID shown
                    // in LineTwo.
                    var IDs = from note in xd.Descendants("ID") orderby (string)note.Attribute("TID") select note;
                    foreach (var ID in IDs)
                    {
                        i = i + 1;
                        // LineTwo reads "PID    date". LineThree carries the TID, which getrow and
                        // removeAtTID later use as the key.
                        listBox1.Items.Add(new ItemViewModel() { Line4="Yellow",LineOne = ID.Element("title").Value, LineTwo = ID.Parent.Attribute("PID").Value + "    " + ID.Element("date").Value,
                            LineThree = (string)ID.Attribute("TID") });
                    }
                    // With no row chosen, delete and replace report that nothing is selected.
                    App.g_ID = "";
                }

                // This is reached only if loading succeeded. A throw earlier jumps to the catch
                // and leaves the list empty, without placeholders.
                if (i == 0)
                {
                    listBox1.Items.Add(new ItemViewModel() { Line4="Red",LineOne = "列表为空,点击启动搜索!!", LineTwo = "Search", LineThree = "-1" });
                    listBox1.Items.Add(new ItemViewModel() { Line4="Red", LineOne = "列表为空,点击新建!!", LineTwo = "New", LineThree = "-2" });
                    App.g_Text = "";                    
                    App.g_Title = "";
                    App.g_Type = "";
                    App.g_Tem = "";
                }
            }
            catch { }  
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
                                           
            // A non-ItemViewModel item gives null here.
            ItemViewModel viewID = listBox1.SelectedItem as ItemViewModel;
            App.g_ID = viewID.LineThree;
                                    
            
            // The search placeholder opens the popup with empty search and type fields and no type
            // filter. Its offset is the tap Y minus 680, so a tap at Y 500 gives -180. Delete and
            // replace are disabled for it.
            if (App.g_ID == "-1")
            {
                typeText.Text = "";
                searchText.Text = "";
                App.g_Tem = "";
                pop2.VerticalOffset = tp.Position.Y-680;
                pop2.HorizontalOffset = 0;
                
                try
                {
                    // Clearing the selection lets the same row raise SelectionChanged when tapped
                    // again.
                    listBox1.SelectedIndex = -1;
                }
                catch { }
                if (App.g_ID == "-1" || App.g_ID == "-2")
                {
                    deleteButton.IsEnabled = false;
                    replaceButton.IsEnabled = false;                    
                }
                else
                {
                    deleteButton.IsEnabled = true;
                    replaceButton.IsEnabled = true;
                }                
                pop2.IsOpen = true; 
            }           
            else if (App.g_ID == "-2")
            {
                // This matches new_Click: g_Flag 1 and then the New page.
                App.g_Flag = 1;
                try
                {
                    listBox1.SelectedIndex = -1;
                }
                catch { }
                NavigationService.Navigate(new Uri("/New.xaml", UriKind.Relative));
            }
            else
            {
                try
                {
                    // Copies the note's fields into App globals for the next page. A missing
                    // element throws, and the catch leaves the earlier global values in place.
                    var ID = xl.getrow(App.g_ID);
                    App.g_Title = ID.Element("title").Value;
                    App.g_Text = ID.Element("text").Value;
                    App.g_Date = ID.Element("date").Value;
                    App.g_Type = ID.Parent.Attribute("PID").Value;
                
                }
                catch { }
                try
                {
                    listBox1.SelectedIndex = -1;
                }
                catch { }
                // A tap right of X 80 and at Y 300 or lower on screen closes an open popup, or
                // otherwise opens Page1. A tap right of X 80 but above Y 300 does nothing more. A
                // tap at X 80 or less opens the popup for this note.
                if ((tp.Position.X) > 80)
                {
                    if (tp.Position.Y >= 300)
                    {
                        if (pop2.IsOpen == true)
                        {
                            pop2.IsOpen = false;
                        }
                        else
                        {
                            NavigationService.Navigate(new Uri("/Page1.xaml", UriKind.Relative));
                        }
                    }
                }
                else
                {
                    typeText.Text = "";
                    searchText.Text = "";
                    App.g_Tem = "";
                    // Uses the same placement as the search row: tap Y minus 680.
                    pop2.VerticalOffset = tp.Position.Y - 680;
                    pop2.HorizontalOffset = 0;
                    if (App.g_ID == "-2" || App.g_ID == "-1")
                    {
                        deleteButton.IsEnabled = false;
                        replaceButton.IsEnabled = false;
                    }
                    else
                    {
                        deleteButton.IsEnabled = true;
                        replaceButton.IsEnabled = true;
                    }
                    // For a real note, delete and replace end up enabled.
                    pop2.IsOpen = true;
                }
            }           
        
        }       

        private void new_Click(object sender, RoutedEventArgs e)
        {
            // g_Flag 1 tells the New page to create a note, whereas pop_replace_Click passes 2.
            App.g_Flag = 1;
            NavigationService.Navigate(new Uri("/New.xaml", UriKind.Relative));
        }

        private void backup_Click(object sender, RoutedEventArgs e)
        {
            string text;
            
            //从本地XML文件生成EMAIL内容
            using (IsolatedStorageFile ourFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Open throws if the file does not exist, and nothing here catches it.
                StreamReader sr = new StreamReader(ourFile.OpenFile("/pridavia.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read));
                text = sr.ReadToEnd();
                sr.Close();
                ourFile.Dispose();
            }
            //生成邮件框（EmailComposeTask）
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.Subject = "Hello,这是来自\"My Note\"软件备份数据的邮件!";
            // The mail body is the whole raw XML text, which GetBackup can presumably restore.
            emailComposeTask.Body = text;
            emailComposeTask.Show();
        }

        private void pop_search_Click(object sender, RoutedEventArgs e)
        {
            // An empty search text matches every title, because IndexOf of an empty string returns
            // 0.
            string _search = searchText.Text;            
            App.g_ID = "";
            pop2.IsOpen = false;
            listBox1.Items.Clear();
            try
            {
                //使用LINQ to XML 和 LINQ to IsolatedStorageFile读取数据
                using (IsolatedStorageFile ourFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream Stream = ourFile.OpenFile("/pridavia.xml", System.IO.FileMode.OpenOrCreate);//打开文件
                    XDocument xd = XDocument.Load(Stream);//将其加载到XDocument里面                                
                    Stream.Close();//关闭文件
                    IOrderedEnumerable<XElement> IDs;

                    // A non-empty g_Tem, set on the GetType page, narrows the results to notes
                    // whose parent PID equals it.
                    if (App.g_Tem != "")
                    {
                        IDs = from note in xd.Descendants("ID") where (string)(note.Parent.Attribute("PID")) == App.g_Tem && (note.Element("title").Value.IndexOf(_search) > -1) orderby (string)note.Attribute("TID") select note;
                    } 
                    else
                    {                    
                         IDs = from note in xd.Descendants("ID") where note.Element("title").Value.IndexOf(_search) > -1 orderby (string)note.Attribute("TID") select note;
                    }
                    foreach (XElement ID in IDs)
                    {
                        listBox1.Items.Add(new ItemViewModel() { Line4="Yellow",LineOne = ID.Element("title").Value, LineTwo = ID.Parent.Attribute("PID").Value + "    " + ID.Element("date").Value, LineThree = (string)ID.Attribute("TID") });
                       
                    }
                }
                // Adds the placeholders when nothing matched. If loading throws, this call is
                // skipped and the list stays cleared.
                addsearch();
            }
            catch { }
        }
       
        //补写搜索项错误的提示
        void addsearch()
        {
                // Uses the same placeholders and global reset as an empty setdata.
                if (listBox1.Items.Count == 0)
                {
                    listBox1.Items.Add(new ItemViewModel() {Line4="Red", LineOne = "列表为空,点击启动搜索!!", LineTwo = "Search", LineThree = "-1" });
                    listBox1.Items.Add(new ItemViewModel() {Line4="Red", LineOne = "列表为空,点击新建!!", LineTwo = "New", LineThree = "-2" });
                    App.g_Text = "";                     
                    App.g_Title = "";
                    App.g_Type = "";
                    App.g_Tem = "";
                }
                
            }
        private void pop_open_Click(object sender, RoutedEventArgs e)
        {
            // g_Flag 4 marks the trip to the type picker, which writes its choice into g_Tem for
            // the next search.
            App.g_Flag = 4;
            NavigationService.Navigate(new Uri("/GetType.xaml", UriKind.Relative));
        }

        private void pop_del_Click(object sender, RoutedEventArgs e)
        {
            try
            {  
            // An empty g_ID means no note row has been chosen since the last load.
            if (App.g_ID != "")
            {
                if (MessageBox.Show("是否确定要删除此记录?", "提示!!!",MessageBoxButton.OKCancel)==MessageBoxResult.OK)
                {
                    xl.removeAtTID(App.g_ID);
                    pop2.IsOpen = false;
                    try
                    {
                        listBox1.Items.Clear();
                    }
                    catch { }
                    // Reloads from the file after removal so the list matches it.
                    setdata();
                }
                
            }
            else
            {
                 MessageBox.Show("未选择任何记录!");
            }
            }
            catch
            {
                MessageBox.Show("未选择任何记录!");
            }
            // Runs after every outcome, so an emptied list still gets its placeholders.
            addsearch();            
        }

        private void pop_replace_Click(object sender, RoutedEventArgs e)
        {
            try
            {  
                if (App.g_ID != "")
                {                    
                    pop2.IsOpen = false;
                    // g_Flag 2 sends the New page in replace mode, with g_ID naming the note.
                    App.g_Flag = 2;
                    NavigationService.Navigate(new Uri("/New.xaml", UriKind.Relative));               
                }
                else
                {
                    MessageBox.Show("未选择任何记录!");
                }
            }
            catch
            {
                MessageBox.Show("未选择任何记录!");
            }
        }

        private void send_Click(object sender, RoutedEventArgs e)
        {           
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "feedback@mynote.example";
            emailComposeTask.Subject = "Hello,这是来自\"My Note\"软件使用问题反馈的邮件!";
            emailComposeTask.Show();
        }

        private void getbackup_Click(object sender, RoutedEventArgs e)
        {
            // GetBackup is a separate page.
            NavigationService.Navigate(new Uri("/GetBackup.xaml", UriKind.Relative));
        }       

        private void listBox1_GotFocus(object sender, RoutedEventArgs e)
        {
        }

       
    }
    
}
