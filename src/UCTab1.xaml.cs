/*
 * Code-behind of the first tab's user control, which accepts a dropped .mtrn file on its list
 * area. LV01_DragOver sets the drag effect to None for anything but exactly one existing file with
 * that extension, so the drop is refused. LV01_Drop passes the path list on to
 * MRT1.AddDragAndDropsFiles.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;

namespace Memotterun
{
    /// <summary>
    /// UCTab1.xaml の相互作用ロジック
    /// </summary>
    public partial class UCTab1 : UserControl
    {
        private MRTab1 MRT1 = new MRTab1();

        public UCTab1()
        {
            InitializeComponent();
        }

        private void LV01_DragOver(object sender, DragEventArgs e)
        {
            // DragDropEffectsをドロップ先に合わせて変更する

            // Non-file data such as dragged text gives an empty list, which is refused below.
            List<string> dropDataList = (e.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0]).ToList();

            // File.Exists is false for folders, so a dropped folder is refused here, as are two or
            // more files.
            if (dropDataList.Count != 1 || !File.Exists(dropDataList[0]))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return; // フォルダ形式は排除
            }

            // The comparison is case-sensitive, e.g. "memo.MTRN" is refused.
            if (Path.GetExtension(dropDataList[0]) != ".mtrn")
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            e.Effects = DragDropEffects.Copy;
            e.Handled = true;
        }

        // sender:Grid e:DragEventArgs
        private void LV01_Drop(object sender, DragEventArgs e)
        {
            List<string> dropDataList = (e.Data.GetData(DataFormats.FileDrop) as string[]).ToList();

            MRT1.AddDragAndDropsFiles(dropDataList);
        }
    }
}
