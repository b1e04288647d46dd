/*
 * Wires the window to the shared view models from the container and keeps the password box and the
 * login form in step. It forwards every system device-change message as a USBDeviceListening
 * message. Closing is intercepted: unless a shutdown was requested, the close is cancelled and the
 * main view model's exit command runs instead. Only a ShutDownApplication message carrying true
 * lets a later close through.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.ViewModel;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Interop;

namespace PrilaTec
{
    /// <summary>
    /// The main window: the panels, the login panel and the messages. It turns USB device changes
    /// into scans and answers the program's shut down and PDF messages.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private readonly MainViewModel main;
        private readonly LoginPanelViewModel loginPanel;
        private bool isShutDown = false;

        public MainWindow()
        {
            InitializeComponent();
            main = SimpleIoc.Default.GetInstance<MainViewModel>();
            loginPanel = SimpleIoc.Default.GetInstance<LoginPanelViewModel>();
            DataContext = main;
            LoginPanel.DataContext = loginPanel;
            // A PasswordBox's Password is not a bindable property, so it is set by hand from the
            // loaded user, with null turned into an empty string.
            PasswordInput.Password = loginPanel.Login.Password ?? string.Empty;

            // Dispatcher.Invoke runs the shutdown on the window's thread, whichever thread sent
            // the message.
            Messenger.Default.Register<bool>(this, MessengeTokens.ShutDownApplication, (isShutDown) => Dispatcher.Invoke(() => ShutDown(isShutDown)));
            Messenger.Default.Register<string>(this, MessengeTokens.ShowPDFWindow, (path) =>
            {
                // A failed help download leaves no file to open.
                if (File.Exists(path)) Process.Start(path);
            });
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window handle exists only from this point, so the hook for raw system messages
            // is added here rather than in the constructor.
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DEVICECHANGE)
            {
                // Only the fact of a change is sent; which device changed and what kind of change
                // it was are not passed on.
                Messenger.Default.Send<bool>(true, MessengeTokens.USBDeviceListening);
            }
            // Returning zero without setting handled leaves the message to the window's normal
            // processing.
            return IntPtr.Zero;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!isShutDown)
            {
                e.Cancel = true;
                main.ExistCmd.Execute(null);
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// True ends the program, false minimises the window.
        /// </summary>
        private void ShutDown(bool isShutDown)
        {
            if (isShutDown)
            {
                // Set before Shutdown so that OnClosing, reached again as the application closes
                // its windows, no longer cancels the close.
                this.isShutDown = true;
                Application.Current.Shutdown();
            }
            else
            {
                WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Copies each edit back to the form, the other half of the manual sync set up in the
        /// constructor.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            loginPanel.Login.Password = PasswordInput.Password;
        }
    }
}
