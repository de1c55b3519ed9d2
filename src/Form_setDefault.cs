using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace DrasaTo
{
    /// <summary>
    /// Asks whether the unit goes back to its factory values. Yes sends "ps default" on the port
    /// that Form1 hands over, waits for the unit's answer, sets BTState to "finished" and closes
    /// with DialogResult.Yes; No closes with DialogResult.No and sends nothing.
    /// </summary>
    public class Form_setDefault : Form
    {
        public string BTState = "";

        private SerialPort serialPort;
        private Label labelQuestion;
        private Button buttonYes;
        private Button buttonNo;

        public Form_setDefault()
        {
            this.labelQuestion = new Label();
            this.buttonYes = new Button();
            this.buttonNo = new Button();

            this.labelQuestion.Location = new System.Drawing.Point(12, 15);
            this.labelQuestion.Size = new System.Drawing.Size(300, 20);
            this.labelQuestion.Text = "Set the unit back to its factory values?";
            this.buttonYes.Location = new System.Drawing.Point(156, 50);
            this.buttonYes.Size = new System.Drawing.Size(75, 25);
            this.buttonYes.Text = "Yes";
            this.buttonYes.Click += new EventHandler(this.buttonYes_Click);
            this.buttonNo.Location = new System.Drawing.Point(237, 50);
            this.buttonNo.Size = new System.Drawing.Size(75, 25);
            this.buttonNo.Text = "No";
            this.buttonNo.DialogResult = DialogResult.No;

            this.ClientSize = new System.Drawing.Size(324, 87);
            this.Controls.AddRange(new Control[] { this.labelQuestion, this.buttonYes, this.buttonNo });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.CancelButton = this.buttonNo;
            this.Text = "Set to default";
        }

        public void setSerialPort(SerialPort port)
        {
            serialPort = port;
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            this.labelQuestion.Text = "Setting default values...";
            this.labelQuestion.Refresh();
            serialPort.ReadTimeout = 5000;
            try
            {
                // The unit echoes the command, then answers once its values are back to default.
                serialPort.Write("ps default\r");
                serialPort.ReadLine();
                serialPort.ReadLine();
            }
            catch (TimeoutException)
            {
                // Form1 downloads afterwards either way, so the boxes show what the unit holds.
            }
            BTState = "finished";
            this.DialogResult = DialogResult.Yes;
        }
    }
}
