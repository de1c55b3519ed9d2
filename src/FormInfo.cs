/*
 * Builds a fixed-size About dialog in code that shows the product name and version from the
 * application's assembly metadata, with a Close button.
 */
using System;
using System.Windows.Forms;

namespace DrasaTo
{
    /// <summary>
    /// The About window: the program's name and version, and a button that closes it.
    /// </summary>
    public class FormInfo : Form
    {
        private Label labelName;
        private Label labelVersion;
        private Button buttonClose;

        public FormInfo()
        {
            this.labelName = new Label();
            this.labelVersion = new Label();
            this.buttonClose = new Button();

            this.labelName.Location = new System.Drawing.Point(12, 15);
            this.labelName.Size = new System.Drawing.Size(260, 20);
            // ProductName and ProductVersion come from the assembly's product and version
            // attributes, so the dialog follows each build without edits here.
            this.labelName.Text = Application.ProductName;
            this.labelVersion.Location = new System.Drawing.Point(12, 40);
            this.labelVersion.Size = new System.Drawing.Size(260, 20);
            this.labelVersion.Text = "Version: " + Application.ProductVersion;
            this.buttonClose.Location = new System.Drawing.Point(197, 70);
            this.buttonClose.Size = new System.Drawing.Size(75, 25);
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);

            // The 284-pixel client width leaves a 12-pixel margin on each side: the labels run
            // from 12 to 272 and the button from 197 to 272, so the button's right edge lines up
            // with the labels.
            this.ClientSize = new System.Drawing.Size(284, 107);
            this.Controls.AddRange(new Control[] { this.labelName, this.labelVersion, this.buttonClose });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "About";
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
