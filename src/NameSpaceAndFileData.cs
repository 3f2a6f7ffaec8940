/*
 * Holds the application-wide state and the first tab's view model. MRData keeps static file paths,
 * derived file names, unsaved-change flags and the memo folder constants that the load, save and
 * search code reads and writes. MRSpeech lists the installed speech voices and reads text aloud,
 * disabling the speak buttons on all three tabs until speech ends. MRTab1 is bound to the first
 * tab: its combo box property and drop handler load a file through the MemoData singleton after
 * checking Tab1LV01Modify, and its lazily created commands add, delete, replace and move rows in
 * MData.MemoItems, keep LV01's selection in step and set the modified flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Memotterun;

namespace Memotterun
{
    /// <summary>
    /// Global Data Class
    /// </summary>
    static class MRData
    {
        // ****************************************************
        //                      Constant
        // ****************************************************
        public const string MEMOFolder      = "\\MemoFiles";     // MEMO Folder
        /// <summary>
        /// MEMOFolder starts with a backslash so it can be appended to CurDir, while this plain
        /// name is used as a path relative to the current directory.
        /// </summary>
        public const string MEMOFolderName  = "MemoFiles";       // MEMO Folder Name
        public const string MEMOExtension   = ".mtrn";          // MEMO File 拡張子

        // ****************************************************
        //                      Property
        // ****************************************************
        static private string _fileDirT1 = "";          // メモファイルパス
        /// <summary>
        /// The backing path fields start empty, and an empty path is what the code checks for to
        /// mean no file is open in that tab.
        /// </summary>
        static private string _fileDirT2 = "";          // XMLファイルパス
        static private string _fileDirT3 = "";

        // ****************************************************
        //                      Field
        // ****************************************************
        static public string CurDir            = "";    //アプリケーション実行フォルダ
        /// <summary>
        /// These names are set whenever the matching FileDir property changes, but as public fields
        /// they can also be assigned directly, which does not update the path.
        /// </summary>
        static public string FileNameT1  = "";    //メモファイル名
        static public string FileNameT2  = "";    //XMLファイル名
        static public string FileNameT3  = "";
        /// <summary>
        /// The modified flags drive the unsaved-data prompts; for example, Tab1LV01Modify is set by
        /// each row command on the first tab and checked before a new file replaces the list.
        /// </summary>
        static public bool   Tab1LV01Modify    = false;  //メモデータ修正フラグ
        static public bool   Tab2LV02Modify    = false;  //XMLデータ修正フラグ
        static public bool   Tab3TB6Modify     = false;
        /// <summary>
        /// As with a ListView's SelectedIndex, -1 means no row.
        /// </summary>
        static public int    LV1SelectLine     = -1;     //最終移動行（Tab1，メモ）
        static public int    LV2SelectLine     = -1;     //最終移動行（Tab2，フレーム）

        // ****************************************************
        //                      Static property
        // ****************************************************
        /// <summary>
        /// メモファイルパス
        /// </summary>
        static public string FileDirT1
        {
            get 
            {
                return _fileDirT1;
            }
            set
            {
                // The file name is recomputed only when the path actually changes; assigning an
                // empty path gives an empty name, since Path.GetFileName returns the empty string
                // for it.
                if(_fileDirT1 != value)
                {
                    _fileDirT1 = value;
                    FileNameT1 = Path.GetFileName(value);
                }
            }
        }

        /// <summary>
        /// XMLファイルパス
        /// </summary>
        static public string FileDirT2
        {
            get 
            {
                return _fileDirT2;
            }
            set
            {
                // Loading, search failures and Save As all go through this setter, so FileNameT2
                // stays in step with the path whenever it is changed this way.
                if(_fileDirT2 != value)
                {
                    _fileDirT2 = value;
                    FileNameT2 = Path.GetFileName(value);
                }
            }
        }

        static public string FileDirT3
        {
            get 
            {
                return _fileDirT3;
            }
            set
            {
                if(_fileDirT3 != value)
                {
                    // Same rule as the other two paths: the third tab's name follows its path only
                    // through this setter.
                    _fileDirT3 = value;
                    FileNameT3 = Path.GetFileName(value);
                }
            }
        }
    }

    /// <summary>
    /// Speech Class　（Speech API 用等）
    /// </summary>
    public class MRSpeech
    {
        //******************************************************
        //Speech Class
        //******************************************************
        #region Private Fields, Public Property
        MainWindow MW = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Inside this namespace VoiceInfo names the local class below, not
        /// System.Speech.Synthesis.VoiceInfo, because types in the enclosing namespace take
        /// precedence over those brought in by using directives.
        /// </summary>
        public List<VoiceInfo> VList { get; private set; } = new List<VoiceInfo>();
        /// <summary>
        /// Unlike MemoDataSelect this class has a public constructor, so besides this shared
        /// instance other code can create its own.
        /// </summary>
        private static readonly MRSpeech _instance = new MRSpeech();
        public static MRSpeech GetInstance
        {
            get { return _instance; }
        }
        #endregion //Private Fields, Public Property

        #region Method
        /// <summary>
        /// 読会ツール　インストール済 音声リストの作成
        /// </summary>
        public void GetVoices()
        {
            using (SpeechSynthesizer speaker = new SpeechSynthesizer())
            {
                // Each installed voice is copied into a plain VoiceInfo row, with Gender turned
                // into its enum name; the list is not cleared first, so each call appends the full
                // set again.
                foreach (InstalledVoice voice in speaker.GetInstalledVoices())
                {
                    VList.Add(new VoiceInfo
                    {
                        Name        = voice.VoiceInfo.Name,
                        Description = voice.VoiceInfo.Description,
                        Gender      = voice.VoiceInfo.Gender.ToString()
                    });
                }
            }
        }

        /// <summary>
        /// 音声読み上げ
        /// </summary>
        /// <param name="txt">読み上げ文字</param>
        /// <param name="VN">読み上げ機能選択</param>
        public void TextSpeak(string txt, string VN)
        {
            // All three speak buttons stay disabled from here until the SpeakCompleted handler
            // below runs.
            MW.UCT1.SpkBtn1.IsEnabled = false;
            MW.UCT2.SpkBtn2.IsEnabled = false;
            MW.UCT3.SpkBtn3.IsEnabled = false;

            // A new synthesizer is made for each call and is disposed only in the completion
            // handler, because SpeakAsync returns before the speech ends.
            SpeechSynthesizer synthesizer = new SpeechSynthesizer();
            synthesizer.SelectVoice(VN);                                        // 読上げ音声選択   
            // The rate and volume come from the combo box text; text that is not a number makes
            // Convert.ToInt32 throw, and SpeechSynthesizer accepts a rate from -10 to 10 and a
            // volume from 0 to 100. These lines run before the try block.
            synthesizer.Rate   = Convert.ToInt32(MW.MWindow.CBox_Rate.Text);    // 話す速度設定　　　　
            synthesizer.Volume = Convert.ToInt32(MW.MWindow.CBox_Vol.Text);     // 音量設定　　　　
            try
            {
                synthesizer.SpeakAsync(txt);
            }
            catch (Exception mstr)
            {
                MessageBox.Show(mstr.Message, "Speak - Text", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            // When speech finishes, the handler releases the synthesizer and turns the speak
            // buttons on again.
            synthesizer.SpeakCompleted += (s, arg) =>
            {
                synthesizer.Dispose();
                MW.UCT1.SpkBtn1.IsEnabled = true;
                MW.UCT2.SpkBtn2.IsEnabled = true;
                MW.UCT3.SpkBtn3.IsEnabled = true;
            };
        }
        #endregion //Method
    }

    /// <summary>
    /// SystemVoices（機能選択） 読み上げListView用クラス
    /// </summary>
    public class VoiceInfo
    {
        /// <summary>
        /// These rows hold copies of a voice's name, description and gender text as strings.
        /// </summary>
        public string Name { get; set; }
        public string Description { get; set; }
        public string Gender { get; set; }
    }

    /// <summary>
    /// Memotterun Tab1 用
    /// </summary>
    class MRTab1 : INotifyPropertyChanged
    {
        //******************************************************
        //Tab1用
        //******************************************************
        #region Private Fields
        private string _cbox1SelItem;
        private ICommand _LVaddRow1;
        private ICommand _LVdelRow1;
        private ICommand _LVreplRow1;
        private ICommand _LVupRow1;
        private ICommand _LVdwnRow1;
        private ICommand _textClip1;
        private ICommand _BTNSPK1;

        MainWindow MW = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// MData supplies the first tab's MemoItems list, MDFileLoad and AdjustLv1Columns, which
        /// every command below works with.
        /// </summary>
        MemoData MData = MemoData.GetInstance;
        /// <summary>
        /// TextSpeak needs only the voice name passed in, so this separate instance does not rely
        /// on any voice list.
        /// </summary>
        MRSpeech MRS = new MRSpeech();

        #endregion //Private Fields

        #region Event
        /// <summary>
        /// プロパティ変更の通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event args are built once and reused, because every notification from this class is
        /// for CBox1SelItem.
        /// </summary>
        static readonly PropertyChangedEventArgs CBox1SelItemPropertyChangedEventArgs = new PropertyChangedEventArgs("CBox1SelItem");
        #endregion // Event

        #region Public Property
        /// <summary>
        /// Combobox 表示文字列プロパティ
        /// </summary>
        public string CBox1SelItem
        {
            get 
            {
                return _cbox1SelItem;
            }
            set 
            {
                // With unsaved edits the user must confirm before another file replaces the list.
                if (MRData.Tab1LV01Modify)
                {
                    string s_text = (MRData.FileDirT1 == "") ? string.Empty : "「" + Path.GetFileName(MRData.FileDirT1) + "」\n";
                    MessageBoxResult result = MessageBox.Show(s_text +
                                        "データは変更されていますが、未保存状態です。\n表示されているデータを消去してもよろしいですか？", "Memotterun Data - Clear",
                                        MessageBoxButton.YesNo, MessageBoxImage.Information);
                    if (result == MessageBoxResult.No)
                    {
                        // Answering No keeps the old value in the field and posts a change notice
                        // at ContextIdle, so that once the binding has finished pushing the new
                        // choice, the combo box reads the old value back and shows it again.
                        Application.Current.Dispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                PropertyChanged?.Invoke(this, CBox1SelItemPropertyChangedEventArgs);
                            }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
                        return;
                    }
                }
                // A null value, or the value already shown, loads nothing; for example, answering
                // Yes and then picking the same file leaves the list as it is.
                if (this._cbox1SelItem != value && value != null)
                {
                    this._cbox1SelItem = value;
                    MData.MDFileLoad(this._cbox1SelItem);
                    PropertyChanged?.Invoke(this, CBox1SelItemPropertyChangedEventArgs);
                }
            }
        }
        #endregion // Public Property

        #region Method
        /// <summary>
        /// Drag and Drop　File
        /// </summary>
        public void AddDragAndDropsFiles(List<string> fileList)
        {
            // The same unsaved-changes prompt as the combo box guards dropped files.
            if (MRData.Tab1LV01Modify)
            {
                string s_text = (MRData.FileDirT1 == "") ? string.Empty : "「" + Path.GetFileName(MRData.FileDirT1) + "」\n";
                MessageBoxResult result = MessageBox.Show(s_text +
                                    "データは変更されていますが、未保存状態です。\n表示されているデータを消去してもよろしいですか？", "Memotterun Data - Clear",
                                    MessageBoxButton.YesNo, MessageBoxImage.Information);
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }
            // Only the first dropped path is loaded and the rest are ignored; an empty list would
            // throw on this index.
            MData.MDFileLoad(fileList[0]);
        }

        /// <summary>
        /// ListViewへの追加RelayCommand
        /// </summary>
        public ICommand LVAddRow1
        {
            get
            {
                // The command is created on first read and cached in its field, so bindings always
                // get the same object; the other commands below follow the same pattern.
                return this._LVaddRow1 ??
                    (this._LVaddRow1 = new RelayCommand(
                        () =>
                        {
                            string s_title = MW.UCT1.TBOX01.Text;
                            string s_memo  = MW.UCT1.TBOX02.Text;
                            // The row is added only when no existing row shares its title or its
                            // memo.
                            if (hasSameText(s_title, s_memo, MData.MemoItems))
                            {
                                // データの追加
                                MData.MemoItems.Add(new MemoItem { TITLE = s_title, MEMO = s_memo });
                                // ItemsSource is bound only when still unset, so an existing
                                // binding to MData.MemoItems is reused and the new row appears
                                // through collection notification.
                                if (MW.UCT1.LV01.ItemsSource == null)
                                {
                                    MW.UCT1.LV01.ItemsSource = MData.MemoItems;
                                }
                                // 最終行の選択と表示
                                MW.UCT1.LV01.SelectedItem = MW.UCT1.LV01.Items[MW.UCT1.LV01.Items.Count - 1];
                                MW.UCT1.LV01.ScrollIntoView(MW.UCT1.LV01.SelectedItem);
                                // FileSaveAs 使用
                                if (!MW.FileSaveAs.IsEnabled)
                                {
                                    MW.FileSaveAs.IsEnabled = true;
                                }
                                // 列幅の自動調整
                                MData.AdjustLv1Columns();
                                // 修正フラグ
                                MRData.Tab1LV01Modify = true;
                            }
                        },
                        () => !string.IsNullOrEmpty(MW.UCT1.TBOX01.Text) & !string.IsNullOrEmpty(MW.UCT1.TBOX02.Text)));
            }
        }
        /// <summary>
        /// Rejects a row whose title, memo, or both match an existing one.
        /// </summary>
        private bool hasSameText(string ttl, string mm, ObservableCollection<MemoItem> Items)
        {
            // True means the row is new; an empty list gives true, and the scan stops at the first
            // row that matches, e.g. with existing ("A", "x"), adding ("A", "y") shows the title
            // message and returns false.
            foreach (MemoItem item in Items)
            {
                if (ttl == item.TITLE && mm == item.MEMO)
                {
                    MessageBox.Show("“見出し”と“メモ”の項目は既に存在します。", "TEXT", MessageBoxButton.OK, MessageBoxImage.Information);
                    return false;
                }
                if (ttl == item.TITLE)
                {
                    MessageBox.Show("“見出し”の項目は既に存在します。", "TEXT", MessageBoxButton.OK, MessageBoxImage.Information);
                    return false;
                }
                if (mm == item.MEMO)
                {
                    MessageBox.Show("“メモ”の項目は既に存在します。", "TEXT", MessageBoxButton.OK, MessageBoxImage.Information);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ListViewからの削除RelayCommand
        /// </summary>
        public ICommand LVDelRow1
        {
            get
            {
                return this._LVdelRow1 ??
                    (this._LVdelRow1 = new RelayCommand(
                        () =>
                        {
                            // The dialog shows the row number counting from 1, while RemoveAt uses
                            // the zero-based SelectedIndex.
                            int i = MW.UCT1.LV01.SelectedIndex + 1;
                            MessageBoxResult result = MessageBox.Show("「行番号 : " + i.ToString() + " 」\n削除します。  ", 
                                "Confirm : Delete - Text Data", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                            if(result == MessageBoxResult.Cancel)
                                return;
                            // データの削除
                            MData.MemoItems.RemoveAt(MW.UCT1.LV01.SelectedIndex);
                            // ListViewの行数が１行でフレームヘッダーがない場合，delete 不可能
                            if (MW.UCT1.LV01.Items.Count < 1)
                                MW.FileSaveAs.IsEnabled = false;
                            // 列幅の自動調整
                            MData.AdjustLv1Columns();
                            // 修正フラグ
                            MRData.Tab1LV01Modify = (MW.UCT1.LV01.Items.Count== 0 && MRData.FileDirT1 == "") ? false : true;
                        },
                        () => (MW.UCT1.LV01.SelectedIndex > -1)));
            }
        }

        /// <summary>
        /// ListViewの置換RelayCommand
        /// </summary>
        public ICommand LVReplRow1
        {
            get
            {
                return this._LVreplRow1 ??
                    (this._LVreplRow1 = new RelayCommand(
                        () =>
                        {
                            int si = MW.UCT1.LV01.SelectedIndex;
                            // データの置換
                            MData.MemoItems[si] = new MemoItem { TITLE = MW.UCT1.TBOX01.Text, MEMO = MW.UCT1.TBOX02.Text };
                            MW.UCT1.LV01.SelectedIndex = si;

                            // 列幅の自動調整
                            MData.AdjustLv1Columns();
                            // 修正フラグ
                            MRData.Tab1LV01Modify = true;
                        },
                        () => MW.UCT1.LV01.SelectedIndex > -1));
            }
        }

        /// <summary>
        /// ListViewの上移動RelayCommand
        /// </summary>
        public ICommand LVUPRow1
        {
            get
            {
                return this._LVupRow1 ??
                    (this._LVupRow1 = new RelayCommand(
                        () =>
                        {
                            int i = MW.UCT1.LV01.SelectedIndex;
                            if (i == 0)
                                return;
                            // Move keeps the same object and raises a move notification, so
                            // selection is reapplied by the new index; the i == 0 guard repeats
                            // what CanExecute already enforces.
                            MData.MemoItems.Move(i, i - 1);
                            MW.UCT1.LV01.SelectedIndex = i - 1;
                            MW.UCT1.LV01.ScrollIntoView(MW.UCT1.LV01.SelectedItem);
                            MRData.Tab1LV01Modify = true;
                        },
                        () => MW.UCT1.LV01.SelectedIndex > 0));
            }
        }

        /// <summary>
        /// ListViewの下移動RelayCommand
        /// </summary>
        public ICommand LVDWNRow1
        {
            get
            {
                return this._LVdwnRow1 ??
                    (this._LVdwnRow1 = new RelayCommand(
                        () =>
                        {
                            int i = MW.UCT1.LV01.SelectedIndex;
                            // At the last row the command returns, and CanExecute also disables it
                            // there and when nothing is selected.
                            if (i == MW.UCT1.LV01.Items.Count -1)
                                return;
                            MData.MemoItems.Move(i, i + 1);
                            MW.UCT1.LV01.SelectedIndex = i + 1;
                            MW.UCT1.LV01.ScrollIntoView(MW.UCT1.LV01.SelectedItem);
                            MRData.Tab1LV01Modify = true;
                        },
                        () => MW.UCT1.LV01.SelectedIndex < MW.UCT1.LV01.Items.Count - 1 && MW.UCT1.LV01.SelectedIndex != -1));
            }
        }

        /// <summary>
        /// Memo 右クリックCOPY
        /// </summary>
        public ICommand TextClip1
        {
            get
            {
                return this._textClip1 ??
                    (this._textClip1 = new RelayCommand<UCTab1>(
                        (param) =>
                        {
                            if (param.TBOX02.SelectedText == "")
                            {
                                param.TBOX02.SelectAll();
                            }
                            param.TBOX02.Copy();
                            param.TBOX02.Focus();
                        },
                        (param) => !string.IsNullOrEmpty(param.TBOX02.Text)));
            }
        }

        /// <summary>
        /// MemoデータReadアウトRelayCommand
        /// </summary>
        public ICommand BTNSPK1
        {
            get
            {
                return this._BTNSPK1 ??
                    (this._BTNSPK1 = new RelayCommand(
                        () =>
                        {
                            string txt = MW.UCT1.TBOX02.Text;
                            // Only the selected text is spoken when there is a selection;
                            // otherwise the whole memo is.
                            if (MW.UCT1.TBOX02.SelectedText != "")
                            {
                                txt = MW.UCT1.TBOX02.SelectedText;
                            }
                            // The voice name is the combo box text, which TextSpeak passes to
                            // SelectVoice, and CanExecute requires both memo text and a selected
                            // voice.
                            string findName = MW.UCT1.CBOX02.Text;
                            MRS.TextSpeak(txt, findName);
                            MW.UCT1.TBOX02.Focus();
                        },
                        () => !string.IsNullOrEmpty(MW.UCT1.TBOX02.Text) && MW.UCT1.CBOX02.SelectedIndex > -1));
            }
        }
        #endregion //Method
    }
}
