/*
 * Runs the main window of a three-tab memo tool: tabs 0 and 1 each show a list of title/memo rows,
 * and tab 2 is a plain text editor. Every menu handler and command branches on SelTab and passes
 * the work to MemoData, MemoDataSelect or MRTab3, while file paths and unsaved-change flags live
 * in static MRData fields that all of them share. SttUp must run after View is assigned: it sets
 * the working folder, loads the file and voice lists, then opens a file given on the command line
 * or restores the last session from settings. MWClose reverses this on closing, asking about
 * unsaved tabs and writing the session back. Commands are built lazily as RelayCommand objects
 * whose can-execute lambdas apply the same per-tab rules.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using System.Text;
using System.Collections.ObjectModel;
using System.Management;
using System.Threading;
using System.Diagnostics;

namespace Memotterun
{
    class MemotterunMain : INotifyPropertyChanged, IView
    {
        /// <summary>
        /// One cached args object serves every SelTab notification, so the setter does not allocate
        /// a new one each time the tab changes.
        /// </summary>
        private static readonly PropertyChangedEventArgs SelTabPropertyChangedEventArgs = new PropertyChangedEventArgs("SelTab");
        /// <summary>
        /// Index of the active tab. The setter, the handlers and the commands react only to 0, 1
        /// and 2, so any other value makes most actions do nothing.
        /// </summary>
        private int _selTab;

        /// <summary>
        /// Backing fields for the commands. Each getter creates its RelayCommand on first access
        /// and returns that same instance afterward, so bindings and can-execute queries always
        /// work against one object per command.
        /// </summary>
        private ICommand _textClip;
        private ICommand _textSpeak;
        private ICommand _verInfo;
        private ICommand _pKT;
        private ICommand _LVaddRow;
        private ICommand _LVdelRow;
        private ICommand _LVreplRow;
        private ICommand _LVupRow;
        private ICommand _LVdwnRow;
        private ICommand _LVSLCTUPRow;
        private ICommand _LVSLCTDWNRow;

        private MRTab1 MRT1 = new MRTab1();
        private MRTab2 MRT2 = new MRTab2();
        /// <summary>
        /// MRT3 handles loading, saving, clearing and Save As for the tab 2 text; the handlers
        /// below call it whenever SelTab is 2.
        /// </summary>
        private MRTab3 MRT3 = new MRTab3();

        /// <summary>
        /// Both objects come from the GetInstance property of their type, so the row collections
        /// edited here are whatever those properties hand out, not copies made by this class.
        /// </summary>
        private MemoData MData = MemoData.GetInstance;
        private MemoDataSelect MDataSel = MemoDataSelect.GetInstance;
        /// <summary>
        /// Speech in TextSpeak goes through this MRSpeech object created here, while SttUp loads
        /// the voice list through MRSpeech.GetInstance.
        /// </summary>
        private MRSpeech MRS = new MRSpeech();

        public MemotterunMain()
        {
        }

        /// <summary>
        /// Only forwards to SttUp. View must already be set, because the start-up code reads and
        /// focuses its controls.
        /// </summary>
        public void MWLoad()
        {
            //------------- Start-up time Function -----------
            SttUp();

        }

        /// <summary>
        /// Every handler and command reads and writes controls through this window. Until it is
        /// assigned, any of them that touches View would throw.
        /// </summary>
        public MainWindow View { get; set; }

        //-------------------------- Form Loaded ------------------
        public void SttUp()
        {
            //------------------ CurrentDirectory Setup -----------------
            string[] CmdArgs = Environment.GetCommandLineArgs();
            // Element 0 of the command-line arguments is the program path, so CurDir becomes the
            // executable's folder no matter which folder the process was started from.
            MRData.CurDir = Path.GetDirectoryName(CmdArgs[0]);

            // The MemoFiles subfolder is created before the file list is read, so later file
            // handling can assume it exists.
            if (!Directory.Exists(MRData.CurDir + "\\MemoFiles"))
            {
                Directory.CreateDirectory(MRData.CurDir + "\\MemoFiles");
            }

            // After this, relative paths used anywhere in the process resolve against the
            // executable folder.
            Directory.SetCurrentDirectory(MRData.CurDir);

            //------------------ Data FilesName Load & List Setup ---------------------------
            MRFilesList.GetInstance.GetFiles();
            //------------- Voice Name Load & setup ---------------------
            MRSpeech.GetInstance.GetVoices();

            View.UCT1.CBOX01.Focus();
            //----------------- Open File Setup ---------------

            string FileS = "";

            // A second argument means a file was passed at launch. In that case the saved session
            // is not restored at all, because the settings branch is the else arm.
            if (CmdArgs.Length > 1)
            {
                FileS = Environment.GetCommandLineArgs()[1];

                // A path that does not exist is ignored silently, and the window starts empty
                // without restoring the session.
                if (File.Exists(FileS))
                {
                    FileInfo fn = new FileInfo(FileS);
                    // The extension check is exact and case-sensitive. "a.mtrn" loads as list data
                    // in tab 0, while "a.MTRN" or "a.txt" falls through to the text editor path.
                    if (fn.Extension == ".mtrn")
                    {
                        // FileDirT1 is assigned before AddFile and MDFileLoad run, so it already
                        // holds the new path during both calls.
                        MRData.FileDirT1 = FileS;

                        MRFilesList.GetInstance.AddFile();
                        MData.MDFileLoad(MRData.FileDirT1);
                    }
                    else
                    {
                        // Any other existing file is loaded as text into tab 2, that tab is
                        // selected, and the cursor is placed in its text box.
                        MRData.FileDirT3 = FileS;
                        MRT3.FileLoad(MRData.FileDirT3);
                        View.MWT3.IsSelected = true;

                        View.UCT3.TBOX06.Focus();
                        MRT3.TextModify();
                    }
                }
            }
            else
            {
                //-------------- Text File Load Setup -----------------

                if (Properties.Settings.Default.Check1)
                {
                    // Restoring happens only when Check1 was saved as true. MWClose stores the
                    // NxtSetChk state in Check1, so unchecking it turns off the next restore.
                    View.NxtSetChk.IsChecked = true;

                    // Each saved path is reopened only if the file still exists. A missing file
                    // leaves that tab empty and shows no message.
                    if (File.Exists(Properties.Settings.Default.FilePathUC1))
                    {
                        MData.MDFileLoad(Properties.Settings.Default.FilePathUC1);

                        // The saved row index is applied after the load, so that the list already
                        // holds the items it selects.
                        MRData.LV1SelectLine = Properties.Settings.Default.SelectLineLV1;
                        View.UCT1.LV01.SelectedIndex = MRData.LV1SelectLine;

                        // The flag is cleared after the load and the selection, so a freshly
                        // restored list does not trigger the unsaved-changes prompt in MWClose.
                        MRData.Tab1LV01Modify = false;
                    }

                    if (File.Exists(Properties.Settings.Default.FilePathUC2))
                    {
                        // The tab 1 list is restored the same way as tab 0: load, reselect the
                        // saved row, focus the list, then clear its modified flag.
                        MDataSel.MDSFileLoad(Properties.Settings.Default.FilePathUC2);

                        MRData.LV2SelectLine = Properties.Settings.Default.SelectLineLV2;
                        View.UCT2.LV02.SelectedIndex = MRData.LV2SelectLine;

                        View.UCT2.LV02.Focus();

                        MRData.Tab2LV02Modify = false;
                    }

                    //--------------- Encoding Selected ---------------
                    View.UCT3.CBOX05.SelectedIndex = Properties.Settings.Default.Enc;

                    // The encoding combo box for tab 2 has just been restored from settings, so
                    // that choice is already set when this text load runs.
                    if (File.Exists(Properties.Settings.Default.FilePathUC3))
                    {
                        MRT3.FileLoad(Properties.Settings.Default.FilePathUC3);

                        // This clears the tab 2 modified flag after loading, for the same reason
                        // as the tab 0 list.
                        MRData.Tab3TB6Modify = false;
                    }

                    //--------------- Voice Selected ---------------
                    View.UCT1.CBOX02.SelectedIndex = Properties.Settings.Default.VoiceUC1;
                    // Voice indices were saved from SelectedIndex in MWClose, so -1 comes back as
                    // "no voice selected". That keeps TextSpeak disabled for that tab until a
                    // voice is picked.
                    View.UCT2.CBOX04.SelectedIndex = Properties.Settings.Default.VoiceUC2;
                    View.UCT3.CBOX06.SelectedIndex = Properties.Settings.Default.VoiceUC3;

                    // Speech Volume, Rate Pre-select
                    View.CBox_Vol.SelectedIndex = Properties.Settings.Default.Volume;
                    View.CBox_Rate.SelectedIndex = Properties.Settings.Default.Rate;

                    // The saved tab index picks which tab header gets focus, followed by that
                    // tab's main control. A value outside 0 to 2 leaves focus wherever the earlier
                    // steps put it.
                    switch (Properties.Settings.Default.SelTab)
                    {
                        case 2:
                            View.MWT3.Focus();

                            View.UCT3.TBOX06.Focus();

                            break;
                        case 1:
                            View.MWT2.Focus();

                            View.UCT2.LV02.Focus();

                            break;
                        case 0:
                            View.MWT1.Focus();

                            View.UCT1.LV01.Focus();
                            break;
                    }
                }
            }
        }

        //------------------ AddPropertyChanged (Xaml)--------------------------
        public event PropertyChangedEventHandler PropertyChanged;

        //--------------------------- Tab Select state ----------
        public int SelTab
        {
            // Returns the stored index. The UI is refreshed only in the setter.
            get { return _selTab; }
            set
            {
                // Setting the same value again returns early, so the menu, the title and
                // PropertyChanged are not refreshed twice.
                if (_selTab == value) return;
                _selTab = value;

                // The list tabs (0 and 1) show and enable the row menu. Tab 2 hides and disables
                // it, because row commands do not apply to free text.
                if(SelTab == 0)
                {
                    View.LV0Menu.IsEnabled = true;
                    View.LV0Menu.Visibility = Visibility.Visible;
                    // The title becomes the loaded file name followed by the app name, or the bare
                    // app name when no name is set. For example, FileNameT1 "work.mtrn" gives
                    // "work.mtrn - " followed by the app name.
                    View.Title = MRData.FileNameT1 != "" ? MRData.FileNameT1 + " - めもってるん" : "めもってるん";
                }

                if (SelTab == 1)
                {
                    View.LV0Menu.IsEnabled = true;
                    View.LV0Menu.Visibility = Visibility.Visible;
                    View.Title = MRData.FileNameT2 != "" ? MRData.FileNameT2 + " - めもってるん" : "めもってるん";
                }

                if (SelTab == 2)
                {
                    View.LV0Menu.IsEnabled = false;
                    View.LV0Menu.Visibility = Visibility.Collapsed;
                    View.Title = MRData.FileNameT3 != "" ? MRData.FileNameT3 + " - めもってるん" : "めもってるん";
                }

                // Listeners are notified only after the menu and title are updated, so bindings
                // that react see the final window state.
                PropertyChanged?.Invoke(this, SelTabPropertyChangedEventArgs);
            }
        }

        //-------------------------New Menu ------------------------------
        public void New(Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // New clears only the active tab. For the list tabs, unsaved changes first prompt for
            // confirmation, and answering No leaves everything unchanged.
            if (SelTab == 0)
            {
                if (MRData.Tab1LV01Modify == true)
                {
                    {
                        // The quoted file name line is added only when a path is known. An
                        // untitled list shows just the warning and the question.
                        string msg = (MRData.FileDirT1 != "" ? "「" + Path.GetFileName(MRData.FileDirT1) + "」\n" : string.Empty) + "データは変更されていますが、未保存状態です。\n"
                            + "表示されているデータを消去してもよろしいですか？";
                        string cap = "Memotterun Data - Clear";
                        MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                }

                // The null-conditional call skips a collection that was never created. Otherwise,
                // clearing the collection also empties any ListView bound to it.
                MData.MemoItems?.Clear();

                //---------------------Column Width Auto Adjust Start-----------------------------  
                MData.AdjustLv1Columns();
                //---------------------Column Width Auto Adjust End-----------------------------  

                MRData.Tab1LV01Modify = false;
                // Index -1 clears the combo box selection, so nothing stays selected for the
                // emptied list.
                View.UCT1.CBOX01.SelectedIndex = -1;

                // An empty path is the "no file" marker: CanSave then disables Save for this tab,
                // and MWClose shows no file name in its prompt.
                MRData.FileDirT1 = "";
                View.Title = "めもってるん";
            }

            // Tab 1 follows the same confirm, clear, reset-flag and reset-path steps as tab 0,
            // using the MemoDataSelect list.
            if (SelTab == 1)
            {
                if (MRData.Tab2LV02Modify == true)
                {
                    {
                        string msg = (MRData.FileDirT2 != "" ? "「" + Path.GetFileName(MRData.FileDirT2) + "」\n" : string.Empty) + "データは変更されていますが、未保存状態です。\n"
                            + "表示されているデータを消去してもよろしいですか？";
                        string cap = "Memotterun Data - Clear";
                        MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                }

                // As with tab 0, this clears the tab 1 rows through the null-conditional call,
                // which also empties its bound list view.
                MDataSel.GrepMemoItems?.Clear();

                //---------------------Column Width Auto Adjust Start-----------------------------  
                MDataSel.AdjustLv2Columns();
                //---------------------Column Width Auto Adjust End-----------------------------  

                MRData.FileDirT2 = "";
                MRData.Tab2LV02Modify = false;

                MRData.FileDirT2 = "";
                View.Title = "めもってるん";
            }

            if (SelTab == 2)
            {
                // Tab 2 clearing is left entirely to MRT3.TextClr. No unsaved prompt is shown at
                // this level.
                MRT3.TextClr();
            }


        }

        /// <summary>
        /// New is always enabled; the unsaved check happens only when it runs.
        /// </summary>
        public void CanNew(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        //-------------------------Open Menu ------------------------------
        public void Open(Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // --------- tab1 Open
            if (SelTab == 0)
            {
                // Before another file replaces the list, the same unsaved-data confirmation as New
                // is shown; answering No skips the open dialog completely.
                if (MRData.Tab1LV01Modify == true)
                {
                    {
                        string msg = (MRData.FileDirT1 != "" ? "「" + Path.GetFileName(MRData.FileDirT1) + "」\n" : string.Empty) + "データは変更されていますが、未保存状態です。\n"
                        + "表示されているデータを消去してもよろしいですか？";
                        string cap = "Memotterun Data - Clear";
                        MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);


                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                }

                // MDFileOpen does the file choice and loading for tab 0, so this handler only
                // guards against losing unsaved edits.
                MData.MDFileOpen();

            }

            // --------- tab2 Open
            if (SelTab == 1)
            {
                // Tab 1 gets the same confirmation before MDSFileOpen replaces its rows.
                if (MRData.Tab2LV02Modify == true)
                {
                    {
                        string msg = (MRData.FileDirT2 != "" ? "「" + Path.GetFileName(MRData.FileDirT2) + "」\n" : string.Empty) + "データは変更されていますが、未保存状態です。\n"
                        + "表示されているデータを消去してもよろしいですか？";
                        string cap = "Memotterun Data - Clear";
                        MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);


                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                }

                MDataSel.MDSFileOpen();

            }

            // --------- tab3 Open
            if (SelTab == 2)
            {
                // The text tab opens without a prompt here. Any check on unsaved text is left to
                // MRT3.TextFileOpen.
                MRT3.TextFileOpen();

            }

        }

        /// <summary>
        /// Open is always enabled, whichever tab is active.
        /// </summary>
        public void CanOpen(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

        }

        //-------------------------Save Menu ------------------------------
        public void Save(Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            //------------- M Items tab Save 
            if (SelTab == 0)
            {
                // Each tab saves to its own current path. Through the command, CanSave enables
                // this only when that path is non-empty and the tab has content.
                MData.MDFileSave(MRData.FileDirT1);
            }
            //------------- Grep Items tab Save 
            if (SelTab == 1)
            {
                MDataSel.MDSFileSave(MRData.FileDirT2);
            }
            //------------- memo tab Save 
            if (SelTab == 2)
            {
                MRT3.TextFileSave(MRData.FileDirT3);
            }
        }

        /// <summary>
        /// Starting at false means a SelTab outside 0 to 2 leaves Save disabled. Each branch also
        /// shows or hides the FileSave menu item whenever WPF asks for the can-execute state again.
        /// </summary>
        public void CanSave(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (SelTab == 0)
            {
                // Save needs both content and a known path. For example, three rows with FileDirT1
                // "" give disabled and hidden, so a list that was never saved has to go through
                // Save As first.
                e.CanExecute = (View.UCT1.LV01.Items.Count == 0) || (MRData.FileDirT1 == "") ? false : true;
                View.FileSave.Visibility = (View.UCT1.LV01.Items.Count == 0) || (MRData.FileDirT1 == "") ? Visibility.Collapsed : Visibility.Visible;

                return;
            }

            if (SelTab == 1)
            {
                // Tab 1 uses the same rule: it needs rows in LV02 and a non-empty FileDirT2.
                e.CanExecute = (View.UCT2.LV02.Items.Count == 0) || (MRData.FileDirT2 == "") ? false : true;
                View.FileSave.Visibility = (View.UCT2.LV02.Items.Count == 0) || (MRData.FileDirT2 == "") ? Visibility.Collapsed : Visibility.Visible;

                return;
            }

            if (SelTab == 2)
            {
                // For tab 2, content means non-empty text in TBOX06, plus a known FileDirT3.
                e.CanExecute = (View.UCT3.TBOX06.Text == "") || (MRData.FileDirT3 == "") ? false : true;
                View.FileSave.Visibility = (View.UCT3.TBOX06.Text == "") || (MRData.FileDirT3 == "") ? Visibility.Collapsed : Visibility.Visible;

                return;
            }
        }

        //-------------------------SaveAs Menu ------------------------------
        public void SaveAs(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {

            // Save As sends the active tab to its own dialog-based save. The default case ignores
            // an out-of-range tab index.
            switch (SelTab)
            {
                case 0:
                    MData.MDFileSaveAs();
                    break;
                case 1:
                    MDataSel.MDSFileSaveAs();
                    break;
                case 2:
                    MRT3.TxtFileSaveAs();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unlike CanSave, this starts at true, so an out-of-range SelTab leaves Save As enabled.
        /// Each known tab requires content: rows for the lists, non-empty text for tab 2.
        /// </summary>
        public void CanSaveAs(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

            if (SelTab == 0)
            {
                e.CanExecute = (View.UCT1.LV01.Items.Count == 0) ? false : true;
                return;
            }

            if (SelTab == 1)
            {
                e.CanExecute = (View.UCT2.LV02.Items.Count == 0) ? false : true;
                return;
            }

            if (SelTab == 2)
            {
                e.CanExecute = (View.UCT3.TBOX06.Text == "") ? false : true;
                return;
            }
        }

        //---------------------------------------  Exit ----------------------------------
        public void Close(Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Exit closes the window rather than ending the process directly, so the window's
            // normal closing sequence still takes place.
            View.MWindow.Close();
        }

        public void CanClose(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        //----------------------------- Clipboad CoPy --------------
        public ICommand TextClip
        {
            get
            {
                // The first access creates the command and caches it in the field; later accesses
                // return the cached instance.
                return _textClip ?? (_textClip = new RelayCommand(() =>
                    {
                        if (SelTab == 0)
                        {
                            // With nothing selected, the whole text is selected and then copied,
                            // so the full text stays highlighted afterward. An existing partial
                            // selection is copied as it is.
                            if (View.UCT1.TBOX02.SelectionLength == 0)
                            {
                                View.UCT1.TBOX02.SelectAll();
                            }

                            View.UCT1.TBOX02.Copy();
                        }

                        if (SelTab == 1)
                        {
                            if (View.UCT2.TBOX05.SelectionLength == 0)
                            {
                                View.UCT2.TBOX05.SelectAll();
                            }

                            View.UCT2.TBOX05.Copy();
                        }

                        if (SelTab == 2)
                        {
                            if (View.UCT3.TBOX06.SelectionLength == 0)
                            {
                                View.UCT3.TBOX06.SelectAll();
                            }

                            View.UCT3.TBOX06.Copy();
                        }
                    }, () =>
                    {
                        // Copy is enabled only when the active tab's memo text box holds text.
                        if (SelTab == 0) return !string.IsNullOrEmpty(View.UCT1.TBOX02.Text);
                        if (SelTab == 1) return !string.IsNullOrEmpty(View.UCT2.TBOX05.Text);
                        if (SelTab == 2) return !string.IsNullOrEmpty(View.UCT3.TBOX06.Text);

                        return false;
                    }
                ));
            }
        }

        //-------------------------------------- Speech  --------------------------------
        public ICommand TextSpeak
        {
            get
            {
                return _textSpeak ?? (_textSpeak = new RelayCommand(() =>
                {

                    if (SelTab == 0)
                    {
                        // Only the selected part is spoken when there is a selection; otherwise
                        // the whole memo text is spoken.
                        string chr = View.UCT1.TBOX02.Text;

                        if (View.UCT1.TBOX02.SelectedText != "")
                        {
                            chr = View.UCT1.TBOX02.SelectedText;
                        }
                        // The voice is passed as the combo box's display text, not its index, so
                        // MRS.TextSpeak receives a voice name string.
                        string SM = View.UCT1.CBOX02.Text;         // Select Voice
                        MRS.TextSpeak(chr, SM);

                        // Focus goes back to the memo text box after TextSpeak returns, so the
                        // text box is ready again for the user.
                        View.UCT1.TBOX02.Focus();
                    }

                    if (SelTab == 1)
                    {
                        // Tab 1 uses its own memo text box and voice combo box, with the same rule
                        // that a selection takes precedence.
                        string chr = View.UCT2.TBOX05.Text;

                        if (View.UCT2.TBOX05.SelectedText != "")
                        {
                            chr = View.UCT2.TBOX05.SelectedText;
                        }
                        string SM = View.UCT2.CBOX04.Text;         // Select Voice
                        MRS.TextSpeak(chr, SM);

                        View.UCT2.TBOX05.Focus();
                    }

                    if (SelTab == 2)
                    {
                        // Tab 2 speaks the editor text, or its selection, with the voice chosen in
                        // CBOX06.
                        string chr = View.UCT3.TBOX06.Text;

                        if (View.UCT3.TBOX06.SelectedText != "")
                        {
                            chr = View.UCT3.TBOX06.SelectedText;
                        }
                        string SM = View.UCT3.CBOX06.Text;         // Select Voice
                        MRS.TextSpeak(chr, SM);

                        View.UCT3.TBOX06.Focus();
                    }

                }, () =>
                {
                    // Speaking requires both text and a selected voice. SelectedIndex -1, for
                    // example after restoring a voice index saved as -1, keeps the command
                    // disabled.
                    if (SelTab == 0) return !string.IsNullOrEmpty(View.UCT1.TBOX02.Text) && View.UCT1.CBOX02.SelectedIndex > -1;
                    if (SelTab == 1) return !string.IsNullOrEmpty(View.UCT2.TBOX05.Text) && View.UCT2.CBOX04.SelectedIndex > -1;
                    if (SelTab == 2) return !string.IsNullOrEmpty(View.UCT3.TBOX06.Text) && View.UCT3.CBOX06.SelectedIndex > -1;

                    return false;
                }
                ));
            }
        }

        //-------------------------- Help  ------------ 

        public void Help(Object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The help page path is built from the executable folder. A missing file gets a
            // message instead of a launch attempt.
            if (File.Exists(MRData.CurDir + "\\help\\index.html"))
            {
                try
                {
                    // Process.Start with a document path hands it to the shell, which opens it in
                    // the program associated with .html files.
                    Process.Start(MRData.CurDir + "\\help\\index.html");
                }
                catch (Exception c)
                {
                    // A launch failure, such as having no associated program, is shown as a
                    // message instead of escaping the handler.
                    MessageBox.Show(c.Message, "HELP Files - Open", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            else
            {
                MessageBox.Show("[help]ファイルが見つかりません。\n再インストールしてください。", "HELP", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        //-------------------------- Version  ------------ 

        public ICommand VerInfo
        {
            get
            {
                return _verInfo ?? (_verInfo = new RelayCommand(() =>
                {
                    // Shows the report built by info() with the version caption. The command is
                    // always enabled.
                    MessageBox.Show(info(), "めもってるん - Version");
                }, () =>
                {
                    return true;
                }
                ));
            }
        }

        /// <summary>
        /// Builds a multi-line text report of the app version and executable path, OS caption and
        /// bitness, process bitness, culture, machine and user name, runtime version, and PC, CPU
        /// and memory details. The hardware details come from WMI classes queried through
        /// System.Management.
        /// </summary>
        static string info()
        {
            StringBuilder sb = new StringBuilder();

            Assembly ThisApp = Assembly.GetExecutingAssembly();

            //------ Get Version Start
            sb.Append("「めもってるん」" + Environment.NewLine
            + "Version : " + ThisApp.GetName().Version + Environment.NewLine + "\r\n");

            sb.Append("実行ファイル : " + ThisApp.Location + Environment.NewLine + Environment.NewLine);
            //------ Get Version End

            //------ 物理メモリ容量取得開始 ------*/

            string chr = "";
            // MemSize stays 0 if the OS query returns no instance, and the report then ends with
            // 0.00GB.
            double MemSize = 0;

            using (ManagementClass cls = new ManagementClass("Win32_OperatingSystem"))
            {
                using (ManagementObjectCollection moc = cls.GetInstances())
                {
                    foreach (ManagementObject mo in moc)
                    {
                        // TotalVisibleMemorySize is in kilobytes. If several instances came back,
                        // the last one wins, and the value is converted to GB at the end: 16777216
                        // KB / 1024 / 1024 = 16.00GB.
                        MemSize = Convert.ToDouble(mo["TotalVisibleMemorySize"]);
                        chr = "OS : " + mo["Caption"];
                    }
                }
            }
            sb.Append(chr + " / ");

            // This reports the bitness of the operating system. The next check reports the bitness
            // of this process, so a 32-bit process on a 64-bit OS shows both facts.
            if (Environment.Is64BitOperatingSystem == true)
            {
                sb.Append("64bit OS / ");
            }
            else
            {
                sb.Append("32bit OS / ");
            }

            if (Environment.Is64BitProcess == true)
            {
                sb.Append("64bit プロセス" + Environment.NewLine);
            }
            else
            {
                sb.Append("32bit プロセス" + Environment.NewLine);
            }

            sb.Append("言語（カルチャ情報） : " + Thread.CurrentThread.CurrentCulture.DisplayName + Environment.NewLine);
            sb.Append("コンピューター名 : " + Environment.MachineName + Environment.NewLine);
            sb.Append("ログオンしている人のユーザー名 : " + Environment.UserName + Environment.NewLine);

            sb.Append(".NET Framework（現在）: " + Environment.Version + Environment.NewLine);

            /*------------- PC情報取得開始 -------------------*/

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystemProduct "))
            {
                using (ManagementObjectCollection moc = searcher.Get())
                {
                    foreach (ManagementObject mo in moc)
                    {
                        // Each Win32_ComputerSystemProduct instance adds one line with its vendor,
                        // model name and identifying number.
                        sb.Append("PC : " + mo["Vendor"].ToString() + " / " + mo["Name"].ToString() + " / " + mo["IdentifyingNumber"].ToString() + "\r\n");
                    }
                }
            }
            /*---------- CPU情報取得開始 -------------*/

            using (ManagementClass item_CPU = new ManagementClass("Win32_Processor"))
            {
                using (ManagementObjectCollection mo_CPU = item_CPU.GetInstances())
                {
                    foreach (ManagementObject mo in mo_CPU)
                    {
                        // One line is added for each Win32_Processor instance, so a machine with
                        // two processor packages lists two CPU lines.
                        sb.Append("CPU : " + mo["Name"].ToString() + "\r\n");
                    }
                }
            }

            // データサイズGB換算
            sb.Append("物理メモリ合計 : " + (MemSize / 1024 / 1024).ToString("0.00") + "GB");

            return sb.ToString();
        }

        //---------------------------------- Pocket Directory ----------
        public ICommand PKT
        {
            get
            {
                // Opens the Pocket folder under the executable folder in the shell, creating it
                // first if it is missing.
                return _pKT ?? (_pKT = new RelayCommand(() =>
                {
                    //------ Directory Check
                    if (!Directory.Exists(MRData.CurDir + "\\Pocket"))
                    {
                        // A failure to create the folder is reported, but opening is still
                        // attempted afterward, which can show a second error message.
                        try
                        {
                            Directory.CreateDirectory(MRData.CurDir + "\\Pocket");
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message, "Pocket - Create Directory", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }

                    try
                    {
                        // Passing a folder path to Process.Start opens it in the shell's file
                        // browser.
                        Process.Start(MRData.CurDir + "\\Pocket");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "Pocket - Open", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }, () =>
                {
                    return true;
                }
                ));
            }
        }

        //-------------------------------- ListView Rows Add -[Items]----------------------- 
        public ICommand LVAddRow
        {
            get
            {
                return _LVaddRow ?? (_LVaddRow = new RelayCommand(() =>
                {
                    // Adding takes the title and memo text boxes of the active list tab. A row is
                    // appended only when hasSameText finds no clash with an existing title or
                    // memo.
                    if (SelTab == 0)
                    {
                        string ttl = View.UCT1.TBOX01.Text;
                        string mm = View.UCT1.TBOX02.Text;
                        if (hasSameText(ttl, mm, MData.MemoItems))
                        {
                            MData.MemoItems.Add(new MemoItem(){TITLE = ttl, MEMO = mm});

                            // The ListView is bound to the collection only if it has no source
                            // yet, for example when nothing was loaded before the first add.
                            if (View.UCT1.LV01.ItemsSource == null)
                            {
                                View.UCT1.LV01.ItemsSource = MData.MemoItems;
                            }

                            // Add appends to the end, so the last item is the new row. It is
                            // selected and scrolled into view.
                            View.UCT1.LV01.SelectedItem = View.UCT1.LV01.Items[View.UCT1.LV01.Items.Count - 1];
                            View.UCT1.LV01.ScrollIntoView(View.UCT1.LV01.SelectedItem);

                            // Save As is enabled directly on the menu item, alongside the
                            // command's own can-execute state.
                            if (View.FileSaveAs.IsEnabled == false)
                            {
                                View.FileSaveAs.IsEnabled = true; // コレはEnableの変更
                            }

                            // The columns are resized to fit the new content, and the list is then
                            // marked as unsaved.
                            MData.AdjustLv1Columns();
                            MRData.Tab1LV01Modify = true;
                        }
                    }

                    if (SelTab == 1)
                    {
                        string ttl = View.UCT2.TBOX04.Text;
                        string mm = View.UCT2.TBOX05.Text;

                        // Tab 1 applies the same duplicate rule, but only against its own
                        // collection, so a row can exist in both lists.
                        if (hasSameText(ttl, mm, MDataSel.GrepMemoItems))
                        {
                            MDataSel.GrepMemoItems.Add(new MemoItem(){TITLE = ttl, MEMO = mm});

                            if (View.UCT2.LV02.ItemsSource == null)
                            {
                                View.UCT2.LV02.ItemsSource = MDataSel.GrepMemoItems;
                            }
                            View.UCT2.LV02.SelectedItem = View.UCT2.LV02.Items[View.UCT2.LV02.Items.Count - 1];
                            View.UCT2.LV02.ScrollIntoView(View.UCT2.LV02.SelectedItem);

                            if (View.FileSaveAs.IsEnabled == false)
                            {
                                View.FileSaveAs.IsEnabled = true; // コレはEnableの変更
                            }

                            MDataSel.AdjustLv2Columns();
                            MRData.Tab2LV02Modify = true;
                        }
                    }
                }, () =>
                {
                    // The non-short-circuit & evaluates both checks, but the result matches &&:
                    // both title and memo must be non-empty. Tab 2 always returns false.
                    if (SelTab == 0) return !string.IsNullOrEmpty(View.UCT1.TBOX01.Text) & !string.IsNullOrEmpty(View.UCT1.TBOX02.Text);
                    if (SelTab == 1) return !string.IsNullOrEmpty(View.UCT2.TBOX04.Text) & !string.IsNullOrEmpty(View.UCT2.TBOX05.Text);

                    return false;
                }
                ));
            }
        }

        // :: return false : 同じ値があればfalse
        private bool hasSameText(string ttl, string mm, ObservableCollection<MemoItem> Items)
        {
            // The loop stops at the first conflicting item, shows one message and returns false.
            // With existing rows (A, x) and (B, y), adding (A, z) reports the title, (C, y)
            // reports the memo, and (C, z) passes. An empty collection always returns true.
            foreach (MemoItem itm in Items)
            {
                // A matching headline and memo, a matching headline alone, or a matching memo
                // alone blocks the add.
                if (ttl == itm.TITLE && mm == itm.MEMO)
                {
                    {
                        string msg = "“見出し”と“メモ”の項目は既に存在します。";
                        string cap = "TEXT";
                        MessageBox.Show(msg, cap, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                        return false;
                    }
                }
                else if (ttl == itm.TITLE)
                {
                    {
                        string msg = "“見出し”の項目は既に存在します。";
                        string cap = "TEXT";
                        MessageBox.Show(msg, cap, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                        return false;
                    }
                }
                else if (mm == itm.MEMO)
                {
                    {
                        string msg = "“メモ”の項目は既に存在します。";
                        string cap = "TEXT";
                        MessageBox.Show(msg, cap, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                        return false;
                    }
                }
            }

            return true;
        }

        //-------------------------------- ListView Rows Delete -[Items]----------------------- 
        public ICommand LVDelRow
        {
            get
            {
                return _LVdelRow ?? (_LVdelRow = new RelayCommand(() =>
                {
                    if (SelTab == 0)
                    {

                        // The confirmation shows a one-based row number: SelectedIndex 0 appears
                        // as row 1.
                        string msg = "「行番号 : " + (View.UCT1.LV01.SelectedIndex + 1).ToString() + " 」\n削除します。  ";
                        string cap = "Confirm : Delete - Text Data";
                        MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }


                        // The row is removed by the list view's selected index, which assumes the
                        // view shows the collection in its own order. Afterward, the modified flag
                        // stays set unless the list is now empty and has no file path. So emptying
                        // a list that was never saved counts as unchanged, while emptying one
                        // loaded from a file still counts as modified.
                        MData.MemoItems.RemoveAt(View.UCT1.LV01.SelectedIndex);

                        // Save As is disabled once the last row is gone, matching the add path
                        // that enables it.
                        if (View.UCT1.LV01.Items.Count < 1)
                        {
                            View.FileSaveAs.IsEnabled = false;
                        }

                        //---------------------Column Width Auto Adjust Start-----------------------------  
                        MData.AdjustLv1Columns();
                        //---------------------Column Width Auto Adjust End-----------------------------  

                        MRData.Tab1LV01Modify = (View.UCT1.LV01.Items.Count == 0) && (MRData.FileDirT1 == "") ? false : true;
                    }

                    if (SelTab == 1)
                    {
                        string msg = "「行番号 : " + (View.UCT2.LV02.SelectedIndex + 1).ToString() + " 」\n削除します。  ";
                        string cap = "Confirm : Delete - Text Data";
                        MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }

                        // Tab 1 deletion follows the same confirmation, removal and flag rule,
                        // using FileDirT2.
                        MDataSel.GrepMemoItems.RemoveAt(View.UCT2.LV02.SelectedIndex);

                        if (View.UCT2.LV02.Items.Count < 1)
                        {
                            View.FileSaveAs.IsEnabled = false;
                        }

                        //---------------------Column Width Auto Adjust Start-----------------------------  
                        MDataSel.AdjustLv2Columns();
                        //---------------------Column Width Auto Adjust End-----------------------------  

                        MRData.Tab2LV02Modify = (View.UCT2.LV02.Items.Count == 0) && (MRData.FileDirT2 == "") ? false : true;
                    }
                }, () =>
                {
                    // Delete is available only when a row is selected; -1 means no selection.
                    if (SelTab == 0) return View.UCT1.LV01.SelectedIndex > -1;
                    if (SelTab == 1) return View.UCT2.LV02.SelectedIndex > -1;

                    return false;
                }
                ));
            }
        }

        //--------------------------- ListView Rows Replace -[Items]-----------------------------  
        public ICommand LVReplRow
        {
            get
            {
                return _LVreplRow ?? (_LVreplRow = new RelayCommand(() =>
                {
                    if (SelTab == 0)
                    {
                        // Replace overwrites the selected row with whatever is in the two text
                        // boxes. Unlike add, it runs no duplicate check and does not require
                        // non-empty text.
                        int ScLine = View.UCT1.LV01.SelectedIndex;

                        // Assigning through the indexer swaps in a new object at that position, so
                        // the same index is selected again right after.
                        MData.MemoItems[ScLine] = new MemoItem(){TITLE = View.UCT1.TBOX01.Text, MEMO = View.UCT1.TBOX02.Text};

                        View.UCT1.LV01.SelectedIndex = ScLine;

                        //---------------------Column Width Auto Adjust Start-----------------------------  
                        MData.AdjustLv1Columns();
                        //---------------------Column Width Auto Adjust End-----------------------------  

                        MRData.Tab1LV01Modify = true;
                    }

                    if (SelTab == 1)
                    {
                        int ScLine = View.UCT2.LV02.SelectedIndex;

                        MDataSel.GrepMemoItems[ScLine] = new MemoItem(){TITLE = View.UCT2.TBOX04.Text, MEMO = View.UCT2.TBOX05.Text};

                        View.UCT2.LV02.SelectedIndex = ScLine;

                        //---------------------Column Width Auto Adjust Start-----------------------------  
                        MDataSel.AdjustLv2Columns();
                        //---------------------Column Width Auto Adjust End-----------------------------

                        MRData.Tab2LV02Modify = true;
                    }
                }, () =>
                {
                    // Replace needs a selected row. Its can-execute does not look at the text
                    // boxes.
                    if (SelTab == 0) return View.UCT1.LV01.SelectedIndex > -1;
                    if (SelTab == 1) return View.UCT2.LV02.SelectedIndex > -1;

                    return false;
                }
                ));
            }
        }

        //-------------------------------- ListView Rows UP -[Items]----------------------- 
        public ICommand LVUPRow
        {
            get
            {
                return _LVupRow ?? (_LVupRow = new RelayCommand(() =>
                {
                    if (SelTab == 0)
                    {

                        int ScLine = View.UCT1.LV01.SelectedIndex;

                        // The top row cannot move up. This repeats the can-execute rule in case
                        // the action runs anyway.
                        if (ScLine == 0)
                        {
                            return;
                        }
                        // Move keeps the same item object. For example, with ScLine 3 the row
                        // moves to index 2, and the selection follows it to index 2.
                        MData.MemoItems.Move(ScLine, ScLine - 1);

                        View.UCT1.LV01.SelectedIndex = ScLine - 1;
                        View.UCT1.LV01.ScrollIntoView(View.UCT1.LV01.SelectedItem);

                        MRData.Tab1LV01Modify = true;
                    }

                    // ---------------- tab2
                    if (SelTab == 1)
                    {

                        int ScLine = View.UCT2.LV02.SelectedIndex;

                        if (ScLine == 0)
                        {
                            return;
                        }
                        // Tab 1 reorders its own collection in the same way and marks itself as
                        // modified.
                        MDataSel.GrepMemoItems.Move(ScLine, ScLine - 1);

                        View.UCT2.LV02.SelectedIndex = ScLine - 1;
                        View.UCT2.LV02.ScrollIntoView(View.UCT2.LV02.SelectedItem);

                        MRData.Tab2LV02Modify = true;
                    }
                }, () =>
                {
                    // Move up is enabled only for a selected row below the top, so index 0 and -1
                    // both disable it.
                    if (SelTab == 0) return View.UCT1.LV01.SelectedIndex > 0;
                    if (SelTab == 1) return View.UCT2.LV02.SelectedIndex > 0;

                    return false;
                }
                ));
            }
        }

        //-------------------------------- ListView Rows DOWN -[Items]----------------------- 
        public ICommand LVDWNRow
        {
            get
            {
                return _LVdwnRow ?? (_LVdwnRow = new RelayCommand(() =>
                {
                    if (SelTab == 0)
                    {
                        int ScLine = View.UCT1.LV01.SelectedIndex;

                        // The last row cannot move down. Its index is Items.Count - 1.
                        if (ScLine == View.UCT1.LV01.Items.Count - 1)
                        {
                            return;
                        }
                        // For example, with 5 rows and ScLine 2, the row moves to index 3 and the
                        // selection follows it.
                        MData.MemoItems.Move(ScLine, ScLine + 1);

                        View.UCT1.LV01.SelectedIndex = ScLine + 1;
                        View.UCT1.LV01.ScrollIntoView(View.UCT1.LV01.SelectedItem);

                        MRData.Tab1LV01Modify = true;
                    }

                    if (SelTab == 1)
                    {
                        int ScLine = View.UCT2.LV02.SelectedIndex;

                        if (ScLine == View.UCT2.LV02.Items.Count - 1)
                        {
                            return;
                        }
                        MDataSel.GrepMemoItems.Move(ScLine, ScLine + 1);

                        View.UCT2.LV02.SelectedIndex = ScLine + 1;
                        View.UCT2.LV02.ScrollIntoView(View.UCT2.LV02.SelectedItem);

                        MRData.Tab2LV02Modify = true;
                    }
                }, () =>
                {
                    // A row must be selected and must not be last. With 5 rows, index 4 gives
                    // false, index -1 gives false, and index 0 to 3 give true.
                    if (SelTab == 0) return (View.UCT1.LV01.SelectedIndex < View.UCT1.LV01.Items.Count - 1) && (View.UCT1.LV01.SelectedIndex != -1);
                    if (SelTab == 1) return (View.UCT2.LV02.SelectedIndex < View.UCT2.LV02.Items.Count - 1) && (View.UCT2.LV02.SelectedIndex != -1);

                    return false;
                }
                ));
            }
        }
        /// <summary>
        /// Moves only the selection up one row. The data and the modified flag are left alone.
        /// </summary>
        public ICommand LVSLCTUPRow
        {
            get
            {
                return _LVSLCTUPRow ?? (_LVSLCTUPRow = new RelayCommand(() =>
                {
                    if (SelTab == 0)
                    {
                        int ScLine = View.UCT1.LV01.SelectedIndex;

                        if (ScLine == 0)
                        {
                            return;
                        }

                        View.UCT1.LV01.SelectedIndex = ScLine - 1;
                    }
                    if (SelTab == 1)
                    {
                        int ScLine = View.UCT2.LV02.SelectedIndex;

                        if (ScLine == 0)
                        {
                            return;
                        }

                        View.UCT2.LV02.SelectedIndex = ScLine - 1;
                    }
                }, () =>
                {
                    // The top row or no selection disables this command, the same rule as moving a
                    // row up.
                    if (SelTab == 0) return View.UCT1.LV01.SelectedIndex > 0;
                    if (SelTab == 1) return View.UCT2.LV02.SelectedIndex > 0;

                    return false;
                }
                ));
            }
        }

        //-------------------------------- ListView Select DOWN -[Items]----------------------- 
        public ICommand LVSLCTDWNRow
        {
            get
            {
                // Moves only the selection down one row, stopping at the last row. The data is not
                // touched.
                return _LVSLCTDWNRow ?? (_LVSLCTDWNRow = new RelayCommand(() =>
                {
                    if (SelTab == 0)
                    {
                        int ScLine = View.UCT1.LV01.SelectedIndex;

                        if (ScLine == View.UCT1.LV01.Items.Count - 1)
                        {
                            return;
                        }

                        View.UCT1.LV01.SelectedIndex = ScLine + 1;
                    }

                    if (SelTab == 1)
                    {
                        int ScLine = View.UCT2.LV02.SelectedIndex;

                        if (ScLine == View.UCT2.LV02.Items.Count - 1)
                        {
                            return;
                        }

                        View.UCT2.LV02.SelectedIndex = ScLine + 1;
                    }
                }, () =>
                {
                    // With 3 rows, index 2 or -1 disables the command, and index 0 or 1 enables
                    // it.
                    if (SelTab == 0) return (View.UCT1.LV01.SelectedIndex < View.UCT1.LV01.Items.Count - 1) && (View.UCT1.LV01.SelectedIndex != -1);
                    if (SelTab == 1) return (View.UCT2.LV02.SelectedIndex < View.UCT2.LV02.Items.Count - 1) && (View.UCT2.LV02.SelectedIndex != -1);

                    return false;
                }
                ));
            }
        }

        //--------------------- Main Window Close (Deactivate)--------------------------------
        public void MWClose(object sender, CancelEventArgs e)
        {
            // When the tab 2 text box accepts focus, focus then moves to the tab 2 header, so
            // keyboard focus is off the text box before the unsaved checks run.
            if (View.UCT3.TBOX06.Focus())
            {
                View.MWT3.Focus();
            }

            // The three unsaved checks run in tab order. Yes moves on to the next check; No, which
            // is also the default button, cancels closing, focuses the tab in question and skips
            // saving settings.
            if (MRData.Tab1LV01Modify == true)
            {
                {
                    // Path.GetFileName of an empty path is empty, so a list with no file shows no
                    // name after the label.
                    string msg = "一覧表示 : " + Path.GetFileName(MRData.FileDirT1)
                        + "\nテキストは変更されていますが、未保存状態です。\n"
                        + "このまま終了してもよろしいですか？";

                    string cap = "Modify - 一覧表示";

                    MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);

                    if (result == MessageBoxResult.No)
                    {
                        View.MWT1.Focus();

                        e.Cancel = true; //Closingをキャンセルして、ウィンドウを閉じるのを止める
                        return;
                    }
                }
            }

            if (MRData.Tab2LV02Modify == true)
            {
                {
                    string msg = "検索 : " + Path.GetFileName(MRData.FileDirT2)
                        + "\nテキストは変更されていますが、未保存状態です。\n"
                        + "このまま終了してもよろしいですか？";

                    string cap = "Modify -  検索 ";

                    MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);

                    if (result == MessageBoxResult.No)
                    {
                        View.MWT2.Focus();

                        e.Cancel = true; //Closingをキャンセルして、ウィンドウを閉じるのを止める
                        return;
                    }
                }
            }

            if (MRData.Tab3TB6Modify == true)
            {
                {
                    // The text tab check uses its own modified flag and path, and it is the last
                    // chance to cancel before settings are written.
                    string msg = "メモ : " + Path.GetFileName(MRData.FileDirT3)
                        + "\nテキストは変更されていますが、未保存状態です。\n"
                        + "このまま終了してもよろしいですか？";

                    string cap = "Modify -  メモ ";

                    MessageBoxResult result = MessageBox.Show(msg, cap, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);

                    if (result == MessageBoxResult.No)
                    {
                        View.MWT3.Focus();

                        e.Cancel = true; //Closingをキャンセルして、ウィンドウを閉じるのを止める
                        return;
                    }
                }
            }

            //------------------------- Property.Settings.Default.Save; 

            //------- FilePath  ------
            Properties.Settings.Default.Check1 = View.NxtSetChk.IsChecked;
            // Settings are written only when closing was not cancelled. SttUp reads them on the
            // next start, and only when Check1 is true.
            Properties.Settings.Default.SelTab = SelTab;

            // The current path of each tab is saved as-is, including empty strings. SttUp's
            // File.Exists checks then skip the empty ones.
            Properties.Settings.Default.FilePathUC1 = MRData.FileDirT1;
            Properties.Settings.Default.FilePathUC2 = MRData.FileDirT2;
            Properties.Settings.Default.FilePathUC3 = MRData.FileDirT3;

            //-------------------- ListView Select Rows setting ------------
            Properties.Settings.Default.SelectLineLV1 = View.UCT1.LV01.SelectedIndex;
            // SelectedIndex -1 (no selection) is saved too, and it is applied again as no
            // selection on the next restore.
            Properties.Settings.Default.SelectLineLV2 = View.UCT2.LV02.SelectedIndex;

            // Speech Voice selection
            Properties.Settings.Default.VoiceUC1 = View.UCT1.CBOX02.SelectedIndex;
            // The voice indices are saved per tab, so each tab gets its own voice back on the next
            // start.
            Properties.Settings.Default.VoiceUC2 = View.UCT2.CBOX04.SelectedIndex;
            Properties.Settings.Default.VoiceUC3 = View.UCT3.CBOX06.SelectedIndex;
            //--------------- Encoding Selected ---------------
            Properties.Settings.Default.Enc = View.UCT3.CBOX05.SelectedIndex;

            // Speech Volume, Rate Pre-select
            Properties.Settings.Default.Volume = View.CBox_Vol.SelectedIndex;
            // The volume and rate choices are stored as combo box indices and reselected by index
            // in SttUp.
            Properties.Settings.Default.Rate = View.CBox_Rate.SelectedIndex;

            // Persists every setting assigned above. Without this call, the assignments would last
            // only until the process exits.
            Properties.Settings.Default.Save();
            //----------------------

        }

    }
}
