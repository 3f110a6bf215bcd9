/*
 * Edits a record through type, title and text boxes, either creating it or changing an existing
 * one depending on App.g_Flag (1 for new, 2 for edit). Values travel between pages through App
 * statics: edit mode reads g_Type, g_Title, g_Text and g_ID, and the type box round-trips through
 * g_Tem when the user opens GetType.xaml. On confirm the page writes through XMLFILE, sets a
 * result code in App.g_Flag and navigates back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using MAIN.include;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.Net.NetworkInformation;
using System.Windows.Threading;



namespace MAIN
{
    public partial class New : PhoneApplicationPage
    {

        /// <summary>
        /// Stays 1 until the first Loaded run; Loaded fires again on returning from GetType.xaml,
        /// and this guard keeps that return from resetting the boxes.
        /// </summary>
        private int isload = 1;
        
        XMLFILE xf;
        public New()
        {
            xf = new XMLFILE();
            InitializeComponent();
        }
        private void clear_Click(object sender, RoutedEventArgs e)
        {
            type.Text = "";
            title.Text ="";
            text.Text ="";
        }


        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if(isload == 1)
                {
                    if (App.g_Flag == 2)
                    {
                        type.Text = App.g_Type;
                        title.Text = App.g_Title;
                        text.Text = App.g_Text;
                        ApplicationTitle.Text = "修改记录";
                        // Seeds g_Tem with the stored type so the assignment after this block
                        // keeps it in the box.
                        App.g_Tem = App.g_Type;
                    }
                    else
                    {
                        type.Text = "";
                        title.Text  = "";
                        text.Text = "";
                        ApplicationTitle.Text = "新建记录";
                    }
                    isload = 0;
                }
                // Runs on every load, so whatever g_Tem holds on return from GetType.xaml replaces
                // the box; in new mode this also overrides the blank set above.
                type.Text = App.g_Tem;
            }
            catch { }
            
        }

        /// <summary>
        /// Type and title must be non-empty while text may be empty; a g_Flag other than 1 or 2
        /// makes this handler do nothing.
        /// </summary>
        private void ok_Click(object sender, RoutedEventArgs e)
        {
            if (App.g_Flag == 1)
            {
                if (type.Text.Length > 0 && title.Text.Length > 0)
                {
                    try
                    {
                        xf.add(type.Text, title.Text, text.Text, "");
                        // If add throws, the catch leaves the page open with g_Flag still 1.
                        App.g_Flag = 91;
                        NavigationService.GoBack();
                    }
                    catch { }
                }
                else { MessageBox.Show("类型和标题的内容不可为空!"); }
            }
            else if (App.g_Flag == 2)
            {
                if (type.Text.Length > 0 && title.Text.Length > 0)
                {
                    // Set before the write, so the page returns with 92 even if the replace
                    // throws.
                    App.g_Flag = 92;
                    try
                    {
                        App.g_Title = title.Text;
                        App.g_Text = text.Text;
                        // An unchanged type uses the three-argument overload; a changed one passes
                        // the new type as a fourth argument.
                        if (type.Text == App.g_Type)
                        {
                            xf.replaceAtTID(App.g_ID, App.g_Title, App.g_Text);
                        }
                        else 
                        {
                            xf.replaceAtTID(App.g_ID, App.g_Title, App.g_Text, type.Text); 
                        }
                        
                        App.g_Type = type.Text;
                    }
                    catch { }

                    NavigationService.GoBack();
                }
                else { MessageBox.Show("类型和标题的内容不可为空!"); }
            }
            
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            App.g_Tem = type.Text;
            NavigationService.Navigate(new Uri("/GetType.xaml", UriKind.Relative));
        }
    }
}
