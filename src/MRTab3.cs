/*
 * Backs the third tab, a plain-text editor: opening, saving and clearing a text file shown in
 * MW.UCT3.TBOX06, copying its text and reading it aloud. The InputText setter raises the shared
 * flag MRData.Tab3TB6Modify whenever its value changes. TextModify clears that flag and pushes
 * TBOX06's bound Text to its source, so only later edits count. CheckModify runs before each
 * action that replaces the text and asks for confirmation while changes are unsaved.
 * MRData.FileDirT3 holds the current file's path, and the window title shows its name.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;

using Microsoft.Win32;
using System.Text;
using System.Windows.Automation.Peers;

namespace Memotterun
{
    internal class MRTab3 : INotifyPropertyChanged
    {
        private readonly MainWindow MW = (MainWindow)Application.Current.MainWindow;

        private ICommand _textClip3;
        private ICommand _BTNSPK3;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// One cached instance is reused for every InputText notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs InputTextPropertyChangedEventArgs = new PropertyChangedEventArgs("InputText");

        /// <summary>
        /// Static, so the held text is shared by all MRTab3 instances.
        /// </summary>
        private static string _inputText;  // テキストライターの内容一時保存用

        private readonly MRSpeech MRS = new MRSpeech();

        public MRTab3() { }

        public string InputText
        {
            get => _inputText;
            set
            {
                // An unchanged value returns early, so pushing identical text does not mark the
                // text as modified.
                if (_inputText == value)
                {
                    return;
                }
                _inputText = value;
                MRData.Tab3TB6Modify = true;
                PropertyChanged?.Invoke(this, InputTextPropertyChangedEventArgs);
            }
        }

        public void TextModify()
        {
            // The flag is cleared before UpdateSource. If the pushed text differs from _inputText,
            // the setter raises it again, so only text already matching _inputText is left
            // unmodified.
            MRData.Tab3TB6Modify = false;
            BindingExpression bindingExpression = MW.UCT3.TBOX06.GetBindingExpression(TextBox.TextProperty);
            bindingExpression?.UpdateSource();
        }

        public void TextFileOpen()
        {
            if (CheckModify())
            {
                return;
            }

            // The dialog starts in MemoFiles under MRData.CurDir when no file is open, and
            // otherwise in the open file's folder.
            OpenFileDialog StOpenFile = new OpenFileDialog
            {
                Title = "ファイルを開く",
                DefaultExt = ".txt",
                Filter = "テキスト ファイル |*.txt|" + "All Files |*.*",
                InitialDirectory = MRData.FileDirT3 == "" ? MRData.CurDir + "\\MemoFiles" : Path.GetDirectoryName(MRData.FileDirT3)
            };
            bool? result = StOpenFile.ShowDialog();

            if (result == true)
            {
                FileLoad(StOpenFile.FileName);
            }
            else
            {
                _inputText = "";
            }
        }

        public void FileLoad(string FPath)
        {
            MW.UCT3.TBOX06.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            MW.UCT3.TBOX06.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            MW.UCT3.TBOX06.Clear();
            MW.UCT3.TBOX06.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            MW.UCT3.TBOX06.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;

            try
            {
                // The encoding is the name shown in CBOX05, and an unknown name makes GetEncoding
                // throw into the same catch as a read failure. _inputText gets the same text, so
                // TextModify's push below changes nothing.
                _inputText = MW.UCT3.TBOX06.Text = System.IO.File.ReadAllText(FPath, Encoding.GetEncoding(MW.UCT3.CBOX05.SelectionBoxItem.ToString()));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "TextFile - Read", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // A failed read leaves the cleared box tied to no file, as after TextClr.
                _inputText = string.Empty;
                TextModify();
                MRData.FileDirT3 = "";
                MW.Title = "めもってるん";
                return;
            }
            Keyboard.ClearFocus();

            MRData.FileDirT3 = FPath;
            // The title is built only after FileDirT3 holds the new path.
            MW.Title = MRData.FileNameT3 + " - めもってるん";
            // This runs after _inputText matches the box, so a freshly loaded file starts
            // unmodified.
            TextModify();
            MW.UCT3.TBOX06.Focus();
        }

        public void TxtFileSaveAs()
        {
            SaveFileDialog StSaveFile = new SaveFileDialog();
            StSaveFile.Title = "ファイルを保存";

            // The filter and suggested name follow the open file, e.g. an open notes.log offers
            // *.log and notes.log in its folder. With no file, *.txt and a default .txt name in
            // MemoFiles are offered.
            string ExtName = MRData.FileDirT3 == "" ? ".txt" : Path.GetExtension(MRData.FileDirT3);
            StSaveFile.Filter = "テキスト ファイル |*" + ExtName + "|" +
                                "All Files |*.*";

            StSaveFile.InitialDirectory = MRData.FileDirT3 == "" ? MRData.CurDir + "\\MemoFiles" : Path.GetDirectoryName(MRData.FileDirT3);
            StSaveFile.FileName = MRData.FileDirT3 == "" ? "無題.txt" : Path.GetFileName(MRData.FileDirT3);

            bool? result = StSaveFile.ShowDialog();

            if (result == true)
            {
                // FileDirT3 is updated after the save call, only when the write succeeded.
                if (TextFileSave(StSaveFile.FileName))
                {
                    MRData.FileDirT3 = StSaveFile.FileName;
                }
            }
            else
            {
                // After a cancel, the path and the modified flag stay as they were.
                MessageBox.Show("保存処理はキャンセルされました。", "Save - Cancel");
            }
        }

        /// <returns>書込みが成功したら true</returns>
        public bool TextFileSave(string FilePath)
        {
            // A read-only target is refused before any write, and the path and flag stay
            // unchanged.
            if (File.Exists(FilePath) && (File.GetAttributes(FilePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                MessageBox.Show("ファイルは読み取り専用に設定されています。\n" +
                                "読み取り専用属性を解除するか別の名前を付けて保存してください。", "Memo - XML Write", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            try
            {
                // The text is written in the encoding now chosen in CBOX05, which can differ from
                // the one the file was read with.
                System.IO.File.WriteAllText(FilePath, MW.UCT3.TBOX06.Text, Encoding.GetEncoding(MW.UCT3.CBOX05.SelectionBoxItem.ToString()));
                // _inputText is synced before TextModify, so its push finds no change and the flag
                // stays cleared.
                _inputText = MW.UCT3.TBOX06.Text;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "TextFile - Write", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // The modified state is left as it is, so the unsaved text is still warned about.
                return false;
            }

            TextModify();
            return true;
        }

        public void TBoxAddDragAndDropsFiles(List<string> dropFileList)
        {
            if (CheckModify())
            {
                return;
            }

            // Only the first path is loaded. UCTab3's drag check lets through only a single
            // existing file.
            FileLoad(dropFileList[0]);
        }

        //-------------------------------- テキストクリア --------------------------------- 

        public void TextClr()
        {
            // True from CheckModify means the user chose to keep the unsaved text, so nothing is
            // cleared.
            if (CheckModify())
            {
                return;
            }

            MW.UCT3.TBOX06.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            MW.UCT3.TBOX06.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            MW.UCT3.TBOX06.Clear();
            _inputText = string.Empty;
            TextModify();

            // The box is no longer tied to a file, and the title falls back to the bare
            // application name.
            MRData.FileDirT3 = "";
            MW.Title = "めもってるん";
        }

        private bool CheckModify()
        {
            // Pushes the box text without clearing the flag first, so a change already pushed
            // when the box lost focus still counts.
            MW.UCT3.TBOX06.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            // True from here tells the caller to stop.
            if (MRData.Tab3TB6Modify)
            {
                var res = MessageBox.Show((MRData.FileDirT3 == "" ? "" : "「" + Path.GetFileName(MRData.FileDirT3) + "」\n") + 
                                          "データは変更されていますが、未保存状態です。\n" +
                                          "表示されているデータを消去してもよろしいですか？",
                                          "Text Data - Modify", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                if (res == MessageBoxResult.No)
                {
                    _inputText = "";
                    return true;
                }
            }
            return false;
        }

        //-------------------------------- テキストコピー --------------------------------- 

        public ICommand TextClip3 => _textClip3 ??
                (_textClip3 = new RelayCommand<UCTab3>((param) =>
                {
                    // When nothing is selected, the whole text is selected first, so the copy
                    // takes all of it.
                    if (param.TBOX06.SelectedText == "")
                    {
                        param.TBOX06.SelectAll();
                    }
                    param.TBOX06.Copy();
                    param.TBOX06.Focus();
                },
                (param) => !string.IsNullOrEmpty(param.TBOX06.Text)));

        // ------------------- テキスト音読 ----------------------------------/

        public ICommand BTNSPK3 => _BTNSPK3 ??
                (_BTNSPK3 = new RelayCommand(() =>
                {
                    string TextSpk = MW.UCT3.TBOX06.Text;
                    // A selection takes priority, so only the marked part is read when one exists.
                    if (MW.UCT3.TBOX06.SelectedText != "")
                    {
                        TextSpk = MW.UCT3.TBOX06.SelectedText;
                    }
                    // The voice is passed as CBOX06's displayed text.
                    string VoiceType = MW.UCT3.CBOX06.Text;

                    MRS.TextSpeak(TextSpk, VoiceType);
                    MW.UCT3.TBOX06.Focus();
                },
                () => !string.IsNullOrEmpty(MW.UCT3.TBOX06.Text) && MW.UCT3.CBOX06.SelectedIndex > -1));

    }
}
