/*
 * Catches exceptions that reach the UI dispatcher unhandled and shows the failing method's name
 * and the message in a Yes/No box asking whether to keep running.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Memotterun
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // TargetSite can be null for some exceptions; the method name is then left blank.
            string errorMember = e.Exception.TargetSite?.Name;
            string errorMessage = e.Exception.Message;
            string inMessage = string.Format(@"例外が{0}で発生。プログラムを継続しますか？
エラーメッセージ：{1}", errorMember, errorMessage);

            if (MessageBox.Show(inMessage, "DispatcherUnhandledException",
                                MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // Only Yes sets Handled. With No the exception keeps propagating and WPF's default
                // handling takes over, which ends the application.
                e.Handled = true;
            }
        }
    }
}
