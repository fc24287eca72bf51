/*
 * Property-grid file editor that lets the user pick a .tbl file and stores only the file name,
 * without its directory.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace FileNameEditorNamespace
{
    public class FileNameEditorOverride : System.Windows.Forms.Design.FileNameEditor
    {
        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);
            openFileDialog.Filter = "TBL Files (*.tbl)|*.tbl|All files(*.*)|*.*";
            openFileDialog.Title = "Select tbl File";
        }

        /// <summary>
        /// Uses its own dialog instead of the one InitializeDialog configures. If the user cancels,
        /// the incoming value is returned unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "TBL Files (*.tbl)|*.tbl|All files(*.*)|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                value = new FileInfo(ofd.FileName).Name;
            }
            ofd.Dispose();

            return value;
        }
    }
}
