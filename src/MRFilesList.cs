using System.Collections.ObjectModel;
using System.IO;

namespace Memotterun
{
    /// <summary>
    /// Tab1 ファイル選択リスト（CBOX01 の ItemsSource）
    /// </summary>
    public sealed class MRFilesList
    {
        #region Private Fields, Public Property
        /// <summary>
        /// Full paths of the memo files; its indexes are CBOX01's.
        /// </summary>
        public ObservableCollection<string> FilesList { get; } = new ObservableCollection<string>();

        private static readonly MRFilesList _instance = new MRFilesList();
        public static MRFilesList GetInstance
        {
            get { return _instance; }
        }

        private MRFilesList() { }
        #endregion //Private Fields, Public Property

        #region Method
        /// <summary>
        /// MemoFiles フォルダ内の .mtrn ファイルでリストを作成
        /// </summary>
        public void GetFiles()
        {
            FilesList.Clear();
            foreach (string file in Directory.GetFiles(MRData.CurDir + MRData.MEMOFolder, "*" + MRData.MEMOExtension))
            {
                FilesList.Add(file);
            }
        }

        /// <summary>
        /// 参照中ファイル（MRData.FileDirT1）がリストに無ければ追加
        /// </summary>
        public void AddFile()
        {
            if (!FilesList.Contains(MRData.FileDirT1))
            {
                FilesList.Add(MRData.FileDirT1);
            }
        }
        #endregion //Method
    }
}
