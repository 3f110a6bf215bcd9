/*
 * Builds the single frame that pages are shown in and makes it the root visual; the static fields
 * outlive any page, and tests reset them to 0 or empty between runs.
 */
using System.Windows;
using Microsoft.Phone.Controls;

namespace MAIN
{
    public partial class App : Application
    {
        //页面之间共享的状态: g_Flag 1 新建, 2 修改, 4 按类型搜索, 大于 90 返回时重新载入列表
        public static int g_Flag = 0;
        public static string g_ID = "";
        public static string g_Tem = "";
        public static string g_Text = "";
        public static string g_Title = "";
        public static string g_Type = "";
        public static string g_Date = "";

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }
    }
}
