/*
 * Logs in to the trading back end with the configured server before the main window, and so every
 * page, is created.
 */
using System.Windows;
using COM.Model;

namespace EntrustAll.Start
{
    /// <summary>
    /// 启动：登录交易后台（地址见 Config/Settings.xml 的 T2Server），载入账户与商品，打开主窗口
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            GlobalData.Login(EirtConfig.T2Server);
            new MainWindow().Show();
        }
    }
}
