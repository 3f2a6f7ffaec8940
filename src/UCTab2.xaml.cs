/*
 * Code-behind of the second tab's user control. It lets a single existing .mtrn file be dropped on
 * the list and hands it to MRT2. LV02_DragOver refuses folders, several files, other extensions
 * and non-file data by setting the effect to None. LV02_Drop then calls MRT2.AddDragAndDropsFiles,
 * which may ask about unsaved edits.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace Memotterun
{
    /// <summary>
    /// UCTab2.xaml の相互作用ロジック
    /// </summary>
    public partial class UCTab2 : UserControl
    {
        private MRTab2 MRT2 = new MRTab2();

        public UCTab2()
        {
            InitializeComponent();
        }

        private void LV02_DragOver(object sender, DragEventArgs e)
        {
            // DragDropEffectsをドロップ先に合わせて変更する

            // Non-file data such as dragged text gives an empty list, which is refused below.
            List<string> dropDataList = (e.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0]).ToList();

            // File.Exists is false for a folder, so a dropped folder fails this test as well.
            if (dropDataList.Count != 1 || !File.Exists(dropDataList[0]))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return; // フォルダ形式は排除
            }

            // Case-sensitive, e.g. "list.Mtrn" is refused.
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
        private void LV02_Drop(object sender, DragEventArgs e)
        {
            List<string> dropDataList = (e.Data.GetData(DataFormats.FileDrop) as string[]).ToList();

            MRT2.AddDragAndDropsFiles(dropDataList);
        }
    }
}
