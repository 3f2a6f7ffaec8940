/*
 * Holds the memo list as one shared instance and moves it between the window's memo list view and
 * XML files. Opening goes from the dialog to MDFileLoad, which reads a fresh MemoData from the
 * file and takes its items. It then rebinds LV01, records the path in MRData.FileDirT1, registers
 * the file in the files list and retitles the window. Saving writes this instance itself, and
 * MDFileSaveAs records the new path only when MDFileSave returns true. A successful load or save
 * clears MRData.Tab1LV01Modify.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;

//Memo Windowデータクラス

namespace Memotterun
{
    /// <summary>
    /// Memoデータ本体
    /// </summary>
    [Serializable]
    public sealed class MemoData
    {
        /// <summary>
        /// Memoアイテム
        /// </summary>
        [XmlElement("MemoItem")]
        public ObservableCollection<MemoItem> MemoItems = new();

        /// <summary>
        /// The only instance, since the constructor is private; every caller goes through
        /// GetInstance.
        /// </summary>
        private static MemoData _instance = new();
        public static MemoData GetInstance
        {
            get { return _instance; }
        }
        /// <summary>
        /// XmlSerializer writes only public members, so this private window reference never appears
        /// in the XML.
        /// </summary>
        [NonSerialized]
        readonly MainWindow MW = (MainWindow)Application.Current.MainWindow;

        private MemoData() { }

        /// <summary>
        /// Memo.XMLファイルからデータを開く
        /// </summary>
        public void MDFileOpen()
        {
            Microsoft.Win32.OpenFileDialog Op_file = new()
            {
                Title = "ファイルを開く",
                DefaultExt = "*.mtrn",
                Filter = "mtrn File |*.mtrn| XML File |*.xml| All Files|*.*",
                InitialDirectory = MRData.FileDirT1 == "" ? MRData.CurDir + "\\MemoFiles" : Path.GetDirectoryName(MRData.FileDirT1)
            };
            if (Op_file.ShowDialog() == true)
            {
                
                MDFileLoad(Op_file.FileName);  //開く
                // The modified flag is cleared here whatever the load outcome was.
                MRData.Tab1LV01Modify = false;
            }
        }

        /// <summary>
        /// Memo.XMLファイルからデータを開く
        /// </summary>
        /// <param name="FilePath">開くファイル名</param>
        public void MDFileLoad(string FilePath)
        {
            // For a missing file, the list is emptied and the entry selected in CBOX01 is dropped
            // from the files list. One placeholder item is left so the view is not empty, and the
            // current path is forgotten.
            if (!File.Exists(FilePath))
            {
                //ファイルが無かったら
                MemoItems?.Clear();
                MRFilesList.GetInstance.FilesList.RemoveAt(MW.UCT1.CBOX01.SelectedIndex);
                if (!File.Exists(FilePath))
                {
                    MessageBox.Show("[" + FilePath + "] が見つかりません。", "File Exists", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                MemoItems.Add(new MemoItem { TITLE = "Non title", MEMO = "Non memo" });
                MRData.FileDirT1 = "";
                MW.Title = "めもってるん";
                return;
            }
            //ファイルが存在したら
            MemoItems?.Clear();
            XmlSerializer serializer = new(typeof(MemoData));
            using (StreamReader sr = new(FilePath))
            {
                try
                {
                    // This replaces the collection object rather than filling the cleared one,
                    // which is why the view is rebound below.
                    MemoItems = ((MemoData)serializer.Deserialize(sr)).MemoItems;
                }
                catch (Exception ex)
                {
                    // On a parse failure the items stay cleared and no file is current, so a later
                    // save cannot overwrite this file or the previous one with the cleared list.
                    MessageBox.Show(ex.Message, "Memo - XML Load", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    MRData.FileDirT1 = "";
                    MW.Title = "めもってるん";
                    return;
                }
            }

            // The path is stored before AddFile and the title update, so both see the newly opened
            // file.
            MRData.FileDirT1 = FilePath;
            MRData.Tab1LV01Modify = false;
            MW.UCT1.LV01.ItemsSource = MemoItems;   //Listにセット
            MRFilesList.GetInstance.AddFile();
            MW.Title = MRData.FileNameT1 + " - めもってるん";
            AdjustLv1Columns();
        }

        public void AdjustLv1Columns()
        {
            GridView GView = MW.UCT1.LV01G;
            // Setting 0 and then NaN changes the value twice, which makes column 1 re-measure to
            // its content; assigning NaN when it is already NaN would not. Column 1 must exist.
            GView.Columns[1].Width = 0;
            GView.Columns[1].Width = double.NaN;    //列幅自動・・格好わる・・
        }

        /// <summary>
        /// Memo.XMLファイルの保存
        /// </summary>
        public void MDFileSaveAs()
        {
            Microsoft.Win32.SaveFileDialog SFileDialog = new()
            {
                Title = "ファイルを保存",
                Filter = "mtrn File |*.mtrn|XML File |*.xml|All Files |*.*",
                InitialDirectory = MRData.FileDirT1 == "" ? MRData.CurDir + "\\MemoFiles" : Path.GetDirectoryName(MRData.FileDirT1),
                FileName = MRData.FileDirT1 == "" ? "無題.mtrn" : Path.GetFileName(MRData.FileDirT1)
            };

            if (SFileDialog.ShowDialog() == true)
            {
                // The path is only recorded after the save call, and only when that save was
                // neither refused nor failed.
                if (!MDFileSave(SFileDialog.FileName))    //保存処理
                {
                    return;
                }
                MRData.FileDirT1 = SFileDialog.FileName; //参照中ファイル名保持
                MRFilesList.GetInstance.AddFile();
                MW.Title = MRData.FileNameT1 + " - めもってるん";
            }
            else
            {
                // Cancelling changes nothing but shows this notice.
                MessageBox.Show("保存処理はキャンセルされました。", "Save Cancel");
            }
        }

        /// <summary>
        /// Memo.XMLファイルの保存
        /// </summary>
        /// <param name="FileName">保存ファイル名</param>
        /// <returns>書込みが成功したら true</returns>
        public bool MDFileSave(string FileName)
        {
            // A read-only target is refused before any write, so the existing file is left intact
            // and false is returned.
            if (File.Exists(FileName) && (File.GetAttributes(FileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                //ファイルが書込禁止
                MessageBox.Show("ファイルは読み取り専用に設定されています。\n読み取り専用属性を解除するか別の名前を付けて保存してください。", "Memo - XML Write", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            try
            {
                XmlSerializer serializer = new(typeof(MemoData));
                using StreamWriter sw = new(FileName, false, Encoding.UTF8);

                // The root element is MemoData with one MemoItem element per item, the same shape
                // MDFileLoad reads back.
                serializer.Serialize(sw, this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Memo - XML Write", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            MRData.Tab1LV01Modify = false;
            return true;
        }
    }

    /// <summary>
    /// Memo.XMLファイル・メモデータ情報：TITLE、MEMO
    /// </summary>
    public class MemoItem
    {
        /// <summary>
        /// Both values may be null; each is written as its own element inside MemoItem.
        /// </summary>
        public string? TITLE { get; set; }
        public string? MEMO { get; set; }
    }
}
