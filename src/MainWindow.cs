/*
 * Sets up the main window: a MemotterunMain becomes its data context and gets a reference back to
 * the window. Each of the three tab controls gets its own tab data object, with the speech voice
 * list shared by three combo boxes. Standard commands and the Loaded and Closing events are routed
 * to MemotterunMain. The two tab-control handlers remember which element last had keyboard focus
 * inside each tab and put focus back there when that tab is selected again.
 */
using System;
using System.Security;
using System.Runtime.ExceptionServices;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32.SafeHandles;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Xml.Serialization;

#nullable enable

namespace Memotterun
{
    public partial class MainWindow : Window
    {
        private readonly Dictionary<TabItem, IInputElement> dic = new();

        public MainWindow() : base()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because setup uses the named elements UCT1, UCT2
            // and UCT3.
            MemotterunStt();
        }

        private void MemotterunStt()
        {
            MemotterunMain MM = new();
            DataContext = MM;
            ((IView)DataContext).View = this;

            UCT1.DataContext = new MRTab1();
            MRSpeech MRS = MRSpeech.GetInstance;
            UCT1.CBOX01.ItemsSource = MRFilesList.GetInstance.FilesList;
            UCT1.CBOX02.ItemsSource = MRS.VList;
            
            UCT2.DataContext = new MRTab2();
            UCT2.CBOX04.ItemsSource = MRS.VList;
            
            UCT3.DataContext = new MRTab3();
            UCT3.CBOX06.ItemsSource = MRS.VList;
            
            CommandBindings.Add(new CommandBinding(ApplicationCommands.New, MM.New));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, MM.Open, MM.CanOpen));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, MM.Save, MM.CanSave));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SaveAs, MM.SaveAs, MM.CanSaveAs));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, MM.Close, MM.CanClose));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, MM.Help));
            // Loading is deferred until the window is shown and laid out.
            Loaded += (s, e) => MM.MWLoad();
            Closing += MM.MWClose;
        }

        void TabCtrl_PreviewGotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            var tc = (System.Windows.Controls.TabControl)sender;
            // Focus moving onto a tab header is not recorded; only focus on content inside the
            // selected tab is.
            var ti = e.NewFocus as TabItem;
            if (ti == null) {
                ti = tc.SelectedItem as TabItem;
                // The first focus seen in a tab adds an entry, and later ones overwrite it.
                if (!dic.ContainsKey(ti)) {
                    dic.Add(ti, e.NewFocus);
                    return;
                }
                dic[ti] = e.NewFocus;
            }
        }

        void TabCtrl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var ti = e.AddedItems.Count > 0 ? e.AddedItems[0] as TabItem : null;
            if (ti != null && dic.ContainsKey(ti))
            {
                var ie = dic[ti];
                Action action = () => ie.Focus();
                // Queued on the dispatcher so focus is set after the tab switch has finished,
                // rather than during it.
                Dispatcher.BeginInvoke(action);
                e.Handled = true;
            }
        }
    }
}
