/*
 * Code-behind of the third tab's user control. It lets one existing file of any type be dropped
 * onto the text box TBOX06 and passes its path to MRT3.TBoxAddDragAndDropsFiles. Non-file data is
 * left alone, so the text box keeps its normal text dragging.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace Memotterun
{
    /// <summary>
    /// UCTab3.xaml の相互作用ロジック
    /// </summary>
    public partial class UCTab3 : UserControl
    {
        private MRTab3 MRT3 = new MRTab3();

        public UCTab3()
        {
            InitializeComponent();
            // handledEventsToo is true because TextBox handles drag events itself. Without it,
            // these handlers would not run for drops the box has already handled.
            TBOX06.AddHandler(DragOverEvent, new DragEventHandler(TBox_DragOver), true);
            TBOX06.AddHandler(DropEvent, new DragEventHandler(TBox_Drop), true);
        }

        private void TBox_DragOver(object sender, DragEventArgs e)
        {
            string[] dropFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (dropFiles == null)
            {
                // Effects is left as the text box set it, so dragging plain text still works.
                return;
            }
            List<string> dropDataList = dropFiles.ToList();

            // Unlike the list tabs, any extension is accepted. Only several files or a missing
            // path, such as a folder, are refused.
            if (dropDataList.Count > 1 || !File.Exists(dropDataList[0]))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return; // フォルダ形式は排除
            }

            e.Effects = DragDropEffects.Copy;
            e.Handled = true;
        }

        // sender:Grid e:DragEventArgs
        private void TBox_Drop(object sender, DragEventArgs e)
        {
            string[] dropFiles = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (dropFiles == null)
            {
                return;
            }
            List<string> dropDataList = dropFiles.ToList();

            MRT3.TBoxAddDragAndDropsFiles(dropDataList);
        }
    }
}
