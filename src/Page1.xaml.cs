/*
 * Shows one record as a generated HTML page and offers editing, emailing and deleting it. On load
 * it assembles markup from App.g_Title, g_Date and g_Text, writes it to /pridavia.htm in isolated
 * storage and points webBrowser1 at that file. Edit hands over to New.xaml with g_Flag set to 2,
 * email strips markup with NoHTML before filling a draft, and delete removes the record by
 * App.g_ID after confirmation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.IO;
using MAIN.include;
using System.Text.RegularExpressions;
using System.Windows.Resources;
using System.Net.NetworkInformation;
using System.Windows.Threading;
using Microsoft.Phone.Tasks;



namespace MAIN
{
    public partial class Page1 : PhoneApplicationPage
    {
    
        public Page1()
        {
            InitializeComponent();
        }        

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            string str = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\"><HTML lang=zh xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"zh\"><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=unicode\" /></head><body>";
            str += "<p style=\"font-size:56px;font-weight:bold; width:100%; padding:10px; margin:0; background-color:#CCCCCC;\">";
            try
            {
                // Title and text are inserted without escaping, so markup stored in them is
                // rendered by the browser control.
                str = str + App.g_Title + "</p>";
                
                str = str + "<p style=\"color:#999999;font-size:36px; border-bottom:1px solid #666666;\">Date : " + App.g_Date + "</p>";
                str = str + "<div>" + App.g_Text + "</div></body></html>";

                IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
                if (isf.FileExists("/pridavia.htm"))
                {
                    isf.DeleteFile("/pridavia.htm");
                }

                IsolatedStorageFileStream isfs = new IsolatedStorageFileStream("/pridavia.htm", FileMode.Create, isf);
                StreamWriter sw = new StreamWriter(isfs);
                sw.Write(str);
                sw.Flush();
                isfs.Close();

                isf.Dispose();
                // A relative Uri in the phone WebBrowser control resolves against isolated
                // storage, which is why the page is written there first.
                webBrowser1.Navigate(new Uri("/pridavia.htm", UriKind.Relative));
            }
            catch { MessageBox.Show("载入异常!"); }
        }
        
        private void replace_Click(object sender, RoutedEventArgs e)
        {
            // 2 makes New.xaml fill its boxes from the App statics in edit mode.
            App.g_Flag = 2;
            NavigationService.Navigate(new Uri("/New.xaml", UriKind.Relative));
        }
        
        private void new_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the system email composer prefilled with plain-text title and body; any
                // exception is swallowed.
                EmailComposeTask task = new EmailComposeTask();
                task.Subject = NoHTML(App.g_Title);
                task.Body = NoHTML(App.g_Text);
                task.Show();
            }
            catch { }
        }

        /// <summary>
        /// Converts stored HTML to plain text in a fixed order: scripts, then tags, then line
        /// breaks with their trailing whitespace, comment markers, named and numeric entities, and
        /// finally stray brackets and CRLF pairs. Example: "&lt;b&gt;A&amp;amp;B&lt;/b&gt;\r\n  x"
        /// loses its tags, then "\r\n  " matches the line-break rule, and &amp;amp; becomes &amp;,
        /// giving "A&amp;Bx".
        /// </summary>
        public string NoHTML(string Htmlstring)
        {
            //删除脚本 
            Htmlstring = Regex.Replace(Htmlstring, @"<script[^>]*?>.*?</script>", "", RegexOptions.IgnoreCase);
            //删除HTML 
            Htmlstring = Regex.Replace(Htmlstring, @"<(.[^>]*)>", "", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"([\r\n])[\s]+", "", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"-->", "", RegexOptions.IgnoreCase);
            // Without RegexOptions.Singleline the dot stops at a newline, so an unclosed comment
            // is dropped only up to the end of its line.
            Htmlstring = Regex.Replace(Htmlstring, @"<!--.*", "", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(quot|#34);", "\"", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(amp|#38);", "&", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(lt|#60);", "<", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(gt|#62);", ">", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(nbsp|#160);", " ", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(iexcl|#161);", "\xa1", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(cent|#162);", "\xa2", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(pound|#163);", "\xa3", RegexOptions.IgnoreCase);
            Htmlstring = Regex.Replace(Htmlstring, @"&(copy|#169);", "\xa9", RegexOptions.IgnoreCase);
            // Numeric entities not decoded by the rules above are removed rather than converted.
            Htmlstring = Regex.Replace(Htmlstring, @"&#(\d+);", "", RegexOptions.IgnoreCase);
            Htmlstring = Htmlstring.Replace("<", "");
            Htmlstring = Htmlstring.Replace(">", "");
            Htmlstring = Htmlstring.Replace("\r\n", "");
            return Htmlstring;
        }

        private void delete_Click(object sender, RoutedEventArgs e)
        {
            // Only OK proceeds; Cancel leaves the record and the page as they are.
            if (MessageBox.Show("是否确定要删除此记录?", "提示!!!", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Set before the removal, then the page goes back.
                App.g_Flag = 93;
                XMLFILE xf = new XMLFILE();
                xf.removeAtTID(App.g_ID);
                NavigationService.GoBack();
            }
        }
    }
}
