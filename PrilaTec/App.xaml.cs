using GalaSoft.MvvmLight.Ioc;
using PrilaTec.Base;
using PrilaTec.BLL.DB;
using PrilaTec.ViewModel;
using System;
using System.Reflection;
using System.Windows;

namespace PrilaTec
{
    /// <summary>
    /// The program's start: its folder, version and database, the shared view models and the main
    /// window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            StatusDictionary.CURRVERSION = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            DBInitBLL.InitManagerDB("db/manager.sql");

            SimpleIoc.Default.Register<MainViewModel>(true);
            SimpleIoc.Default.Register<LoginPanelViewModel>(true);
            new MainWindow().Show();
        }
    }
}
