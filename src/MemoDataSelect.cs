/*
 * Loads, searches and saves the memo list shown in the second tab's list view (LV02), keeping it
 * as XML in which each entry is a MemoItem element under a MemoData root. One shared instance
 * holds the list in GrepMemoItems. MDSFileLoad swaps in the list read from a file. FindWord
 * appends matching entries gathered from every memo file under the memo folder. MDSFileSave writes
 * the whole instance back out. The shared MRData values FileDirT2 and Tab2LV02Modify track which
 * file the list belongs to and whether it has unsaved edits. Every load or search rebinds LV02 to
 * the current list and resizes its columns.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xaml;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Memotterun
{
    /// <summary>
    /// ファイル処理データ取得ユーティリティクラス
    /// </summary>
    [XmlRoot("MemoData")]
    public sealed class MemoDataSelect
    {
        //******************************************************
        //ファイル処理データ取得ユーティリティクラス
        //******************************************************
        #region Private Fields, Public Property
        [XmlElement("MemoItem")]
        public ObservableCollection<MemoItem> GrepMemoItems { get; private set;} = new ObservableCollection<MemoItem>();
        /// <summary>
        /// MW is read once, when the shared instance is built during static field initialization,
        /// so the application's main window must already be assigned by then.
        /// </summary>
        MainWindow MW = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// GetInstance always returns this object, while XmlSerializer builds its own separate
        /// instances during loading, of which only the list is kept.
        /// </summary>
        private static readonly MemoDataSelect _instance = new MemoDataSelect();
        public static MemoDataSelect GetInstance
        {
            get { return _instance; }
        }

        private MemoDataSelect()
        {
        }
        #endregion //Private Fields, Public Property

        #region Method
        // ファイル処理    Read File -----------------------------
        /// <summary>
        /// ファイルを開く
        /// </summary>
        public void MDSFileOpen()
        {
            //ファイルを開くダイアログ　作成
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title           = "ファイルを開く";
            openFileDialog.DefaultExt      = "*.mtrn";
            openFileDialog.Filter          = "mtrn File |*.mtrn| XML File |*.xml| All Files|*.*";
            // With no second-tab file set, the dialog starts in the MemoFiles folder under CurDir;
            // otherwise it starts in the folder of the current file.
            openFileDialog.InitialDirectory = (MRData.FileDirT2 == "") ? MRData.CurDir + MRData.MEMOFolder : Path.GetDirectoryName(MRData.FileDirT2);
            bool? result = openFileDialog.ShowDialog();
            if (result == true)
            {
                //開いたファイルをアクティブにする
                MDSFileLoad(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// ファイル処理    XmlSerializerを使用したファイル読込
        /// </summary>
        /// <param name="FilePath"></param>
        public void MDSFileLoad(string FilePath)
        {
            // For a missing path the method reports it and appends a placeholder row to the list
            // as it stands, without clearing it and without touching FileDirT2 or the window
            // title.
            if (!File.Exists(FilePath))
            {
                MessageBox.Show("[" + FilePath + "] が見つかりません。");
                GrepMemoItems.Add(new MemoItem
                {
                    TITLE = "Non title",
                    MEMO  = "Non memo",
                });
                return;
            }
            GrepMemoItems?.Clear();
            // Deserializing yields a new MemoDataSelect whose list replaces GrepMemoItems, so the
            // collection object changes and LV02 has to be rebound after a load.
            XmlSerializer serializer = new XmlSerializer(typeof(MemoDataSelect));
            using (StreamReader sr = new StreamReader(FilePath))
            {
                try
                {
                    // XML形式の文字列からインスタンスを得る
                    GrepMemoItems = ((MemoDataSelect)serializer.Deserialize(sr)).GrepMemoItems;
                }
                catch (Exception mstr)
                {
                    // A parse failure leaves the list cleared and tied to no file, so a later save
                    // cannot overwrite a file with it.
                    MessageBox.Show(mstr.Message, "Memo - XML Load", MessageBoxButton.OK, MessageBoxImage.Information);
                    MRData.FileDirT2 = "";
                    MW.Title = "めもってるん";
                    return;
                }
            }
            // File name
            MRData.FileDirT2 = FilePath;
            // Assigning FileDirT2 also refreshes FileNameT2 through its setter, which the title
            // below reads, and data just loaded counts as unmodified.
            MRData.Tab2LV02Modify = false;
            // The rebind is needed because the deserialized list is a different collection from
            // the one LV02 showed before.
            MW.UCT2.LV02.ItemsSource = GrepMemoItems;
            MW.Title = MRData.FileNameT2 + " - めもってるん";
            AdjustLv2Columns();
        }

        /// <summary>
        /// 列幅自動調整
        /// </summary>
        public void AdjustLv2Columns ()
        {
            GridView gridView = MW.UCT2.LV02G;
            // A width of NaN means auto-size, and assigning NaN to a column already at NaN changes
            // nothing, so the column is first set to 0 to force it to measure its current content
            // again; the grid must have at least two columns.
            gridView.Columns[1].Width = 0.0;
            gridView.Columns[1].Width = Double.NaN;
        }

        /// <summary>
        /// JOIN・GREP処理
        /// </summary>
        /// <param name="s_word"></param>
        /// <param name="i_sel"></param>
        public void FindWord (string s_word, int i_sel)
        {
            string s_data;

            // 論理：タブ２　MemoFiles内の全データでGREP
            if (!Directory.Exists(MRData.MEMOFolderName))
            {
                return;
            }
            // MEMOFolderName is a relative name, so the search root depends on the process's
            // current directory rather than on CurDir; subfolders are included and only names
            // ending in .mtrn match.
            IEnumerable<string> xfilenames = Directory.EnumerateFiles(MRData.MEMOFolderName, "*" + MRData.MEMOExtension, SearchOption.AllDirectories);
            foreach (string xfile in xfilenames)
            {
                if (!File.Exists(xfile))
                {
                    continue;
                }
                s_data = "";
                // MemoItem　Element のエクストラクト
                XDocument xDoc;
                try
                {
                    // A file containing a DTD fails to load here and is reported and skipped like
                    // any other unreadable file, while the loop goes on with the remaining files.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader xr = XmlReader.Create(xfile, settings))
                    {
                        xDoc = XDocument.Load(xr);
                    }
                }
                catch (Exception mstr)
                {
                    MessageBox.Show("[ " + xfile + " ] :\n\n" + mstr.Message,
                    "Extract Memo Data", MessageBoxButton.OK, MessageBoxImage.Information);
                    continue;
                }
                // Descendants finds MemoItem elements at any depth, not only directly under the
                // root.
                var items = from item in xDoc.Descendants("MemoItem") select item;
                foreach (var xitem in items)
                {
                    s_data = "";
                    XElement title = xitem.Element("TITLE");
                    XElement memo  = xitem.Element("MEMO");
                    // Title and memo are joined with a newline, so search mode 0 matches the word
                    // in either part.
                    s_data = title.Value + Environment.NewLine + memo.Value;
                    bool IsExist = false;
                    // The list is not cleared before a search, so results from earlier searches or
                    // a loaded file stay and new matches accumulate; an entry whose title and memo
                    // both equal an existing row is skipped, e.g. a second ("A", "x") is dropped
                    // but ("A", "y") is kept.
                    foreach (MemoItem mItem in GrepMemoItems)
                    {
                        if (mItem.TITLE == title.Value && mItem.MEMO == memo.Value)
                        {
                            IsExist = true;
                        }
                    }
                    if (IsExist)
                    {
                        continue;
                    }
                    // Contains compares ordinally and case-sensitively, so "Memo" does not match
                    // "memo"; an empty search word matches every entry, and an i_sel value outside
                    // 0 to 2 adds nothing.
                    switch (i_sel)
                    {
                        case 0:     // 検索 : 対象 ==> Title & Memo
                            if (s_data.Contains(s_word)) GrepMemoItems.Add(new MemoItem { TITLE = title.Value, MEMO = memo.Value });
                            break;
                        case 1:     // 検索 : 対象 ==> Title のみ
                            if (title.Value.Contains(s_word)) GrepMemoItems.Add(new MemoItem { TITLE = title.Value, MEMO = memo.Value });
                            break;
                        case 2:     // 検索 : 対象 ==> Memo　のみ
                            if (memo.Value.Contains(s_word)) GrepMemoItems.Add(new MemoItem { TITLE = title.Value, MEMO = memo.Value });
                            break;
                    }
                }
            }
            // The title shows no file name because the results come from many files, but FileDirT2
            // keeps its previous value.
            MW.Title = "めもってるん";
            MW.UCT2.LV02.ItemsSource = GrepMemoItems;
            AdjustLv2Columns();
        }

        /// <summary>
        /// 名前を付けて保存
        /// </summary>
        public void MDSFileSaveAs()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title       = "ファイルを保存";
            saveFileDialog.Filter      = "mtrn File |*.mtrn|XML File |*.xml|All Files |*.*";
            saveFileDialog.InitialDirectory = (MRData.FileDirT2 == "") ? MRData.CurDir + MRData.MEMOFolder : Path.GetDirectoryName(MRData.FileDirT2);
            // With no current file the suggested name is 無題.mtrn in the memo folder; otherwise it
            // is the current file's name and folder.
            saveFileDialog.FileName    = (MRData.FileDirT2 == "") ? "無題.mtrn"  : Path.GetFileName(MRData.FileDirT2);
            bool? result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                // The path is updated only when the write succeeded.
                if (!MDSFileSave(saveFileDialog.FileName))
                {
                    return;
                }
                MRData.FileDirT2 = saveFileDialog.FileName;
                MW.Title = MRData.FileNameT2 + " - めもってるん";
            }
            else
            {
                // Cancelling leaves the path, the title and the modified flag as they were.
                MessageBox.Show("保存処理はキャンセルされました。", "Save Cancel");
            }
        }

        /// <summary>
        /// ファイル処理    XmlSerializerを使用したファイル保存
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns>書込みが成功したら true</returns>
        public bool MDSFileSave(string FileName)
        {
            // 保存対象のファイルが存在していて、かつ読取り専用の属性がついていたら処理をしない
            if (File.Exists(FileName) && (File.GetAttributes(FileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                // A read-only target is refused before any write, leaving the file untouched and
                // returning false so that MDSFileSaveAs keeps the old path.
                MessageBox.Show("ファイルは読み取り専用に設定されています。\n読み取り専用属性を解除するか別の名前を付けて保存してください。", "Memo - XML Write",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            try
            {
                // The serializer writes this shared instance, so the file receives whatever
                // GrepMemoItems holds at the time, whether loaded data or search results.
                XmlSerializer xmlser = new XmlSerializer(typeof(MemoDataSelect));
                // With append set to false an existing file is overwritten from the start, and
                // Encoding.UTF8 writes a byte order mark first.
                using (StreamWriter strmw = new StreamWriter(FileName, false, System.Text.Encoding.UTF8))
                {
                    // XML形式で書き出す
                    xmlser.Serialize(strmw, this);
                }
            }
            catch (Exception mstr)
            {
                MessageBox.Show(mstr.Message, "MemoData Write", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // The modified flag is cleared only after the write completes; any exception returns
            // false above and leaves the flag unchanged.
            MRData.Tab2LV02Modify = false;
            return true;
        }
        #endregion //Method
    }
}
