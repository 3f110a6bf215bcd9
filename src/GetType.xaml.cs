/*
 * Lists the PID attribute of every TYPES element in the isolated-storage XML file, and when one is
 * tapped stores that string in App.g_Tem and navigates back. The main page's search then keeps
 * only notes whose parent element has that PID.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Xml.Linq;
using System.IO.IsolatedStorage;
using System.IO;

namespace MAIN
{
    public partial class GetType : PhoneApplicationPage
    {
        public GetType()
        {
            InitializeComponent();
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list holds plain PID strings, so ToString on the selected item returns the PID
            // itself.
            App.g_Tem = listBox1.SelectedItem.ToString();
            NavigationService.GoBack();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing, empty or malformed file makes Load throw, and the empty catch then leaves
            // the list with no entries.
            try
            {
                //使用LINQ to XML 和 LINQ to IsolatedStorageFile读取数据
                using (IsolatedStorageFile ourFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream Stream = ourFile.OpenFile("/pridavia.xml", System.IO.FileMode.OpenOrCreate);//打开文件
                    XDocument xd = XDocument.Load(Stream);//将其加载到XDocument里面                                
                    Stream.Close();//关闭文件

                    // PIDs are ordered as strings, so "10" sorts before "9".
                    var IDs = from note in xd.Descendants("TYPES") orderby (string)note.Attribute("PID") select note;
                    foreach (var ID in IDs)
                    {                   
                        listBox1.Items.Add(ID.Attribute("PID").Value);                    
                    }

                    Stream.Close();
                    ourFile.Dispose();
                }
            }
            catch { }  
        }
    }
}
