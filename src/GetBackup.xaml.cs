/*
 * Copies a file picked by path from the application's isolated storage over /pridavia.xml, then
 * goes back to the previous page.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;

namespace MAIN
{
    public partial class GetBackup : PhoneApplicationPage
    {
        public GetBackup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the whole file named in urlText as text and rewrites /pridavia.xml with it;
        /// FileMode.Create truncates any existing copy first. A missing file or bad path throws at
        /// the open, and the catch only shows a message without navigating.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            string content;
            using(IsolatedStorageFile isf=IsolatedStorageFile.GetUserStoreForApplication())
            {
                try
                {
                    StreamReader sr = new StreamReader(isf.OpenFile(urlText.Text, FileMode.Open, FileAccess.Read));
                    content = sr.ReadToEnd();
                    sr.Close();
                    IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("/pridavia.xml", FileMode.Create, isf);
                    StreamWriter sw = new StreamWriter(isfs);
                    sw.Write(content);
                    sw.Flush();
                    isfs.Close();
                    isf.Dispose();
                    // Reached only after the copy has been written and flushed, just before going
                    // back.
                    App.g_Flag = 93;
                    NavigationService.GoBack();
                }
                catch { MessageBox.Show("导入异常,请检查地址是否有误."); }
            }
            
           
        }
    }
}
