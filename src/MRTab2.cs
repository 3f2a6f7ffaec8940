/*
 * Holds the commands behind the second tab: searching memo items for a word, adding, deleting,
 * replacing and moving rows of the result list, copying memo text and reading it aloud. The row
 * commands edit the shared collection MDataSel.GrepMemoItems, which LV02 on MW.UCT2 shows. They
 * set MRData.Tab2LV02Modify so that AddDragAndDropsFiles can warn before a dropped file replaces
 * unsaved data. Each command is built on the first read of its property and cached in its backing
 * field. Its second lambda decides when WPF enables the bound control.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace Memotterun
{
    internal class MRTab2
    {
        /// <summary>
        /// Read once when this object is built, so the main window must already exist by then.
        /// </summary>
        private readonly MainWindow MW = (MainWindow)Application.Current.MainWindow;
        private readonly MemoDataSelect MDataSel = MemoDataSelect.GetInstance;

        private ICommand _grepWord;
        private ICommand _LVaddRow2;
        private ICommand _LVdelRow2;
        private ICommand _LVreplRow2;
        private ICommand _LVupRow2;
        private ICommand _LVdwnRow2;
        private ICommand _textClip2;
        private ICommand _BTNSPK2;

        private readonly MRSpeech MRS = new MRSpeech();

        public MRTab2() { }

        // ---------------------- 入力文字検索 ---------------------------------/
        public ICommand GrepWord => _grepWord ??
                (_grepWord = new RelayCommand<UCTab2>((param) =>
                {
                    // The outcome is judged by GrepMemoItems after the call: an empty collection
                    // means nothing matched, and the message quotes the searched text.
                    MDataSel.FindWord(param.TBOX03.Text, param.CBOX03.SelectedIndex);

                    if (MDataSel.GrepMemoItems.Count == 0)
                    {
                        MessageBox.Show("「" + param.TBOX03.Text + "」は見つかりませんでした。", "Find Word", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }

                    // The path is cleared after every search, found or not, so the list is no
                    // longer tied to a loaded file. AddDragAndDropsFiles and LVDelRow2 both test
                    // FileDirT2 for empty.
                    MRData.FileDirT2 = "";
                },
                (param) => !string.IsNullOrEmpty(param.TBOX03.Text) && param.CBOX03.SelectedIndex > -1));

        // --------------------------- Grid Drop ---------------------------------/

        public void AddDragAndDropsFiles(List<string> fileList)
        {
            // The user is asked only when the list has unsaved edits. Answering No keeps the shown
            // data and the drop is dropped silently.
            if (MRData.Tab2LV02Modify)
            {
                // A file name line is prefixed only when a path is held, e.g. "「data.mtrn」" before
                // the warning.
                if (MessageBox.Show((MRData.FileDirT2 == "" ? "" : "「" + Path.GetFileName(MRData.FileDirT2) + "」\n" ) + "データは変更されていますが、未保存状態です。\n" +
                                    "表示されているデータを消去してもよろしいですか？", "Memotterun Data - Clear", 
                                     MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                {
                    return;
                }
            }
            // Only the first path is loaded. UCTab2's drag check lets through only a single
            // existing .mtrn file.
            MDataSel.MDSFileLoad(fileList[0]);
        }

        // ---------------------- ListView Row 追加 ---------------------------------/

        public ICommand LVAddRow2 => _LVaddRow2 ??
                (_LVaddRow2 = new RelayCommand(() =>
                {
                    // The input boxes are read straight from the main window, since this command
                    // takes no parameter.
                    string T0 = MW.UCT2.TBOX04.Text;
                    string M0 = MW.UCT2.TBOX05.Text;

                    // hasSameText returns true only when no clash exists, and on a clash it has
                    // already shown its message, so nothing more is needed here.
                    if (hasSameText(T0, M0, MDataSel.GrepMemoItems)) // 重複チェック
                    {
                        MDataSel.GrepMemoItems.Add(new MemoItem { TITLE = T0, MEMO = M0 });

                        // The list is bound on the first add, while it has no source yet. Later
                        // adds appear through the collection's change notifications.
                        if (MW.UCT2.LV02.ItemsSource == null)
                        {
                            MW.UCT2.LV02.ItemsSource = MDataSel.GrepMemoItems;
                        }
                        // The new item is last in the collection, so Items[Count - 1] selects it,
                        // e.g. the fourth row at index 3, and the next line scrolls to it.
                        MW.UCT2.LV02.SelectedItem = MW.UCT2.LV02.Items[MW.UCT2.LV02.Items.Count - 1];
                        MW.UCT2.LV02.ScrollIntoView(MW.UCT2.LV02.SelectedItem);

                        // Adding a row is what makes Save As usable. LVDelRow2 disables it again
                        // when the list empties.
                        if (!MW.FileSaveAs.IsEnabled)
                        {
                            MW.FileSaveAs.IsEnabled = true;
                        }

                        MDataSel.AdjustLv2Columns();
                        MRData.Tab2LV02Modify = true;
                    }
                },
                () => !string.IsNullOrEmpty(MW.UCT2.TBOX04.Text) & !string.IsNullOrEmpty(MW.UCT2.TBOX05.Text)));

        /// <summary>
        /// Returns false and shows a message at the first clash. Title and memo both equal are
        /// checked first; otherwise an equal title alone or an equal memo alone is enough to
        /// refuse.
        /// </summary>
        bool hasSameText(string ttl, string mm, ObservableCollection<MemoItem> Items)
        {
            // Example: with an item titled "A" with memo "x", adding ("A", "y") stops at the title
            // check and ("B", "x") stops at the memo check. An empty collection returns true at
            // once.
            foreach (var item in Items)
            {
                if (ttl == item.TITLE && mm == item.MEMO)
                {
                    MessageBox.Show("“見出し”と“メモ”の項目は既に存在します。", "TEXT", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }
                else if (ttl == item.TITLE)
                {
                    MessageBox.Show("“見出し”の項目は既に存在します。", "TEXT", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }
                else if (mm == item.MEMO)
                {
                    MessageBox.Show("“メモ”の項目は既に存在します。", "TEXT", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }
            }
            return true;
        }

        // ---------------------- ListView Row 削除 ---------------------------------/

        public ICommand LVDelRow2 => _LVdelRow2 ??
                (_LVdelRow2 = new RelayCommand(() =>
                {
                    // The row number is shown 1-based, e.g. SelectedIndex 2 appears as 3. Cancel
                    // leaves the list untouched.
                    if (MessageBox.Show("「行番号 : " + (MW.UCT2.LV02.SelectedIndex + 1).ToString() + " 」\n削除します。  ", "Confirm : Delete - Text Data", 
                                                MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    // The can-execute test keeps SelectedIndex at 0 or above, and the index is
                    // used directly on GrepMemoItems.
                    MDataSel.GrepMemoItems.RemoveAt(MW.UCT2.LV02.SelectedIndex);

                    if (MW.UCT2.LV02.Items.Count < 1)
                    {
                        MW.FileSaveAs.IsEnabled = false;
                    }

                    MDataSel.AdjustLv2Columns();
                    // The flag is cleared only when the list became empty and no file path is
                    // held, e.g. after deleting the only row added to a fresh list. Deleting rows
                    // that came from a loaded file still counts as a change.
                    MRData.Tab2LV02Modify = (MW.UCT2.LV02.Items.Count == 0 && MRData.FileDirT2 == "") ? false : true;
                },
                () => MW.UCT2.LV02.SelectedIndex > -1));

        // ---------------------- ListView Row 置換 ---------------------------------/

        public ICommand LVReplRow2 => _LVreplRow2 ??
                (_LVreplRow2 = new RelayCommand(() =>
                {
                    int index = MW.UCT2.LV02.SelectedIndex;
                    // Unlike LVAddRow2, no duplicate check is made here. The index is kept before
                    // the replacement and selected again afterwards, so the edited row stays
                    // selected.
                    MDataSel.GrepMemoItems[index] = new MemoItem { TITLE = MW.UCT2.TBOX04.Text, MEMO = MW.UCT2.TBOX05.Text };
                    MW.UCT2.LV02.SelectedIndex = index;

                    MDataSel.AdjustLv2Columns();
                    MRData.Tab2LV02Modify = true;
                },
                () => MW.UCT2.LV02.SelectedIndex > -1));

        // ---------------------- ListView Row Up ---------------------------------/

        public ICommand LVUPRow2 => _LVupRow2 ??
                (_LVupRow2 = new RelayCommand(() =>
                {
                    int index = MW.UCT2.LV02.SelectedIndex;
                    // Row 0 cannot move up. The can-execute test already needs an index above 0.
                    if (index == 0)
                    {
                        return;
                    }
                    // Move shifts the row one place, e.g. from 3 to 2, and the selection follows
                    // it to index - 1.
                    MDataSel.GrepMemoItems.Move(index, index - 1);

                    MW.UCT2.LV02.SelectedIndex = index - 1;
                    MW.UCT2.LV02.ScrollIntoView(MW.UCT2.LV02.SelectedItem);

                    MRData.Tab2LV02Modify = true;
                },
                () => MW.UCT2.LV02.SelectedIndex > 0));

        // ---------------------- ListView Row Down ---------------------------------/

        public ICommand LVDWNRow2 => _LVdwnRow2 ??
                (_LVdwnRow2 = new RelayCommand(() =>
                {
                    int index = MW.UCT2.LV02.SelectedIndex;
                    // The last row cannot move down, e.g. with 5 rows an index of 4 returns here.
                    if (index == MW.UCT2.LV02.Items.Count - 1)
                    {
                        return;
                    }
                    MDataSel.GrepMemoItems.Move(index, index + 1);

                    MW.UCT2.LV02.SelectedIndex = index + 1;
                    MW.UCT2.LV02.ScrollIntoView(MW.UCT2.LV02.SelectedItem);

                    MRData.Tab2LV02Modify = true;
                },
                () => MW.UCT2.LV02.SelectedIndex < MW.UCT2.LV02.Items.Count - 1 && MW.UCT2.LV02.SelectedIndex != -1));

        //-------------------------------- テキストコピー --------------------------------- 

        public ICommand TextClip2 => _textClip2 ??
                (_textClip2 = new RelayCommand<UCTab2>((param) =>
                {
                    // When nothing is selected, the whole memo is selected first, so the copy
                    // takes all of it.
                    if (param.TBOX05.SelectedText == "")
                    {
                        param.TBOX05.SelectAll();
                    }
                    param.TBOX05.Copy();
                    // Focus returns to the memo box after the button click.
                    param.TBOX05.Focus();
                },
                (param) => !string.IsNullOrEmpty(param.TBOX05.Text)));

        // ------------------- テキスト音読 ----------------------------------/

        public ICommand BTNSPK2 => _BTNSPK2 ??
                (_BTNSPK2 = new RelayCommand(() =>
                {
                    string TextSpk = MW.UCT2.TBOX05.Text;
                    // A selection takes priority, so only the marked part is read when one exists.
                    if (MW.UCT2.TBOX05.SelectedText != "")
                    {
                        TextSpk = MW.UCT2.TBOX05.SelectedText;
                    }
                    // The voice is passed as the combo box's displayed text, not its index.
                    string VoiceType = MW.UCT2.CBOX04.Text;

                    MRS.TextSpeak(TextSpk, VoiceType);
                    MW.UCT2.TBOX05.Focus();
                },
                () => !string.IsNullOrEmpty(MW.UCT2.TBOX05.Text) && MW.UCT2.CBOX04.SelectedIndex > -1));
    }
}
