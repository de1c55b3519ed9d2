/*
 * Moves the unit's FLP parameter list, forty text values keyed INFO through S10, between the
 * serial-connected device, the static FLPData cache, the form's masked text boxes and plain-text
 * files. A download fills FLPData with getflp replies and copies them into the boxes. An upload
 * compares each box with its cached value, sends editflp only for the ones that differ, then
 * commits, resets the unit and downloads again so cache and boxes match the device. Save and open
 * move box text to and from a "KEY :value" file without touching FLPData, and the progress bar,
 * label47 and downloadHappened carry state between handlers. The file also holds adapter-type
 * switching, device time sync, German captions and form disposal.
 */
namespace DrasaTo
{
  using System;
  using System.IO;
  using System.IO.Ports;
  using System.Text;
  using System.Threading;
  using System.Windows.Forms;

  public partial class Form1 : Form
  {
    /// <summary>
    /// Copies every cached FLPData value into its matching masked text box. Box N always shows
    /// FLPData._N. It runs at the end of each download, so any unsaved edits in the boxes are
    /// replaced by the device's values.
    /// </summary>
    private void updateFlpTable()
    {
      this.maskedTextBox1.Text = FLPData._1;
      this.maskedTextBox2.Text = FLPData._2;
      this.maskedTextBox3.Text = FLPData._3;
      this.maskedTextBox4.Text = FLPData._4;
      this.maskedTextBox5.Text = FLPData._5;
      this.maskedTextBox6.Text = FLPData._6;
      this.maskedTextBox7.Text = FLPData._7;
      this.maskedTextBox8.Text = FLPData._8;
      this.maskedTextBox9.Text = FLPData._9;
      this.maskedTextBox10.Text = FLPData._10;
      this.maskedTextBox11.Text = FLPData._11;
      this.maskedTextBox12.Text = FLPData._12;
      this.maskedTextBox13.Text = FLPData._13;
      this.maskedTextBox14.Text = FLPData._14;
      this.maskedTextBox15.Text = FLPData._15;
      this.maskedTextBox16.Text = FLPData._16;
      this.maskedTextBox17.Text = FLPData._17;
      this.maskedTextBox18.Text = FLPData._18;
      this.maskedTextBox19.Text = FLPData._19;
      // Index 20 is skipped here and in every other list in this file, because no maskedTextBox20
      // or FLPData._20 is used. Box 21 and onward keep their own numbers.
      this.maskedTextBox21.Text = FLPData._21;
      this.maskedTextBox22.Text = FLPData._22;
      this.maskedTextBox23.Text = FLPData._23;
      this.maskedTextBox24.Text = FLPData._24;
      this.maskedTextBox25.Text = FLPData._25;
      this.maskedTextBox26.Text = FLPData._26;
      this.maskedTextBox27.Text = FLPData._27;
      this.maskedTextBox28.Text = FLPData._28;
      this.maskedTextBox29.Text = FLPData._29;
      this.maskedTextBox30.Text = FLPData._30;
      this.maskedTextBox31.Text = FLPData._31;
      this.maskedTextBox32.Text = FLPData._32;
      this.maskedTextBox33.Text = FLPData._33;
      this.maskedTextBox34.Text = FLPData._34;
      this.maskedTextBox35.Text = FLPData._35;
      this.maskedTextBox36.Text = FLPData._36;
      this.maskedTextBox37.Text = FLPData._37;
      this.maskedTextBox38.Text = FLPData._38;
      this.maskedTextBox39.Text = FLPData._39;
      this.maskedTextBox40.Text = FLPData._40;
      this.maskedTextBox41.Text = FLPData._41;
    }

    /// <summary>
    /// Reads all forty FLP values from the device into FLPData and then refreshes the boxes. Every
    /// step runs one after another on the calling thread, so the fixed sleeps of 5 s and 1 s plus
    /// the forty round trips block the form until the download finishes.
    /// </summary>
    private void flp_download_Click(object sender, EventArgs e)
    {
      // Without a connection, nothing is sent and the cache and boxes stay as they were.
      if (!this.UnitConnected)
      {
        int num = (int) MessageBox.Show("Please first connect to device.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else
      {
        // The bar counts down from Maximum. Twenty-one decrements follow, so Maximum must be at
        // least Minimum plus 21, or setting Value throws ArgumentOutOfRangeException.
        this.progress_readbuffer.Value = this.progress_readbuffer.Maximum;
        // FMFLPINIT is followed by a fixed 5 s wait before any further command goes out.
        this.SendCmd("ps FMFLPINIT");
        Thread.Sleep(5000);
        // The long 50 s timeouts cover the getflp replies that follow. Both are set back to 500 ms
        // once the last value has been read.
        this.serialPort1.ReadTimeout = 50000;
        this.serialPort1.WriteTimeout = 50000;
        this.SendCmd("ps copy_flp_from_fm");
        Thread.Sleep(1000);
        --this.progress_readbuffer.Value;
        // A bare carriage return is sent and its reply is not kept, so the first stored answer is
        // the one for INFO.
        this.SendCmd("\r");
        // Each reply is stored exactly as SendCmd returns it. checkFlpValues later compares the
        // box text with this string, so a box counts as unchanged only if it holds the same text.
        FLPData._1 = this.SendCmd("pg getflp INFO");
        --this.progress_readbuffer.Value;
        FLPData._2 = this.SendCmd("pg getflp CAL1");
        FLPData._3 = this.SendCmd("pg getflp CAL2");
        --this.progress_readbuffer.Value;
        FLPData._4 = this.SendCmd("pg getflp TEMP");
        FLPData._5 = this.SendCmd("pg getflp T-C");
        --this.progress_readbuffer.Value;
        FLPData._6 = this.SendCmd("pg getflp PP1");
        FLPData._7 = this.SendCmd("pg getflp SP1");
        --this.progress_readbuffer.Value;
        FLPData._8 = this.SendCmd("pg getflp SP2");
        FLPData._9 = this.SendCmd("pg getflp PP2");
        --this.progress_readbuffer.Value;
        FLPData._10 = this.SendCmd("pg getflp I-b");
        FLPData._11 = this.SendCmd("pg getflp I-E");
        --this.progress_readbuffer.Value;
        FLPData._12 = this.SendCmd("pg getflp I-FU");
        FLPData._13 = this.SendCmd("pg getflp AL-t");
        --this.progress_readbuffer.Value;
        FLPData._14 = this.SendCmd("pg getflp AL-F");
        FLPData._15 = this.SendCmd("pg getflp d-t");
        --this.progress_readbuffer.Value;
        FLPData._16 = this.SendCmd("pg getflp CI-1");
        FLPData._17 = this.SendCmd("pg getflp CI-2");
        --this.progress_readbuffer.Value;
        FLPData._18 = this.SendCmd("pg getflp I-d");
        FLPData._19 = this.SendCmd("pg getflp CYC");
        --this.progress_readbuffer.Value;
        FLPData._21 = this.SendCmd("pg getflp E1");
        FLPData._22 = this.SendCmd("pg getflp E2");
        --this.progress_readbuffer.Value;
        FLPData._23 = this.SendCmd("pg getflp E3");
        FLPData._24 = this.SendCmd("pg getflp E4");
        --this.progress_readbuffer.Value;
        FLPData._25 = this.SendCmd("pg getflp E5");
        FLPData._26 = this.SendCmd("pg getflp E6");
        --this.progress_readbuffer.Value;
        FLPData._27 = this.SendCmd("pg getflp E7");
        FLPData._28 = this.SendCmd("pg getflp W1");
        --this.progress_readbuffer.Value;
        FLPData._29 = this.SendCmd("pg getflp W2");
        FLPData._30 = this.SendCmd("pg getflp W3");
        --this.progress_readbuffer.Value;
        FLPData._31 = this.SendCmd("pg getflp W4");
        FLPData._32 = this.SendCmd("pg getflp S1");
        --this.progress_readbuffer.Value;
        FLPData._33 = this.SendCmd("pg getflp S2");
        FLPData._34 = this.SendCmd("pg getflp S3");
        --this.progress_readbuffer.Value;
        FLPData._35 = this.SendCmd("pg getflp S4");
        FLPData._36 = this.SendCmd("pg getflp S5");
        --this.progress_readbuffer.Value;
        FLPData._37 = this.SendCmd("pg getflp S6");
        FLPData._38 = this.SendCmd("pg getflp S7");
        --this.progress_readbuffer.Value;
        FLPData._39 = this.SendCmd("pg getflp S8");
        FLPData._40 = this.SendCmd("pg getflp S9");
        FLPData._41 = this.SendCmd("pg getflp S10");
        --this.progress_readbuffer.Value;
        // The short timeouts are restored here, after the forty reads, for normal command traffic.
        this.serialPort1.ReadTimeout = 500;
        this.serialPort1.WriteTimeout = 500;
        // The boxes are filled only after every value has been read, so they change all at once.
        this.updateFlpTable();
        this.progress_readbuffer.Value = 0;
      }
    }

    /// <summary>
    /// Sends "ps editflp KEY value" for each box whose text differs from the cached FLPData value.
    /// It returns true if at least one such command went out. FLPData itself is not changed here,
    /// so the caller must download again to bring the cache up to date.
    /// </summary>
    private bool checkFlpValues()
    {
      bool flag = false;
      // string.Compare with no options is culture-sensitive and case-sensitive. A null sorts
      // before any string and two nulls count as equal, so a box is sent only when its text and
      // the cache really differ.
      if (string.Compare(this.maskedTextBox1.Text, FLPData._1) != 0)
      {
        // The box text is appended after one space exactly as typed, with no trimming. For
        // example, box text 12.5 becomes "ps editflp INFO 12.5".
        this.SendCmd("ps editflp INFO " + this.maskedTextBox1.Text);
        flag = true;
        // One step is taken per field actually sent. With all forty changed, the bar drops by 40,
        // so the caller must start it at least 40 above Minimum.
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox2.Text, FLPData._2) != 0)
      {
        this.SendCmd("ps editflp CAL1 " + this.maskedTextBox2.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox3.Text, FLPData._3) != 0)
      {
        this.SendCmd("ps editflp CAL2 " + this.maskedTextBox3.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox4.Text, FLPData._4) != 0)
      {
        this.SendCmd("ps editflp TEMP " + this.maskedTextBox4.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox5.Text, FLPData._5) != 0)
      {
        this.SendCmd("ps editflp T-C " + this.maskedTextBox5.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox6.Text, FLPData._6) != 0)
      {
        this.SendCmd("ps editflp PP1 " + this.maskedTextBox6.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox7.Text, FLPData._7) != 0)
      {
        this.SendCmd("ps editflp SP1 " + this.maskedTextBox7.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox8.Text, FLPData._8) != 0)
      {
        this.SendCmd("ps editflp SP2 " + this.maskedTextBox8.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox9.Text, FLPData._9) != 0)
      {
        this.SendCmd("ps editflp PP2 " + this.maskedTextBox9.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox10.Text, FLPData._10) != 0)
      {
        this.SendCmd("ps editflp I-b " + this.maskedTextBox10.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox11.Text, FLPData._11) != 0)
      {
        this.SendCmd("ps editflp I-E " + this.maskedTextBox11.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox12.Text, FLPData._12) != 0)
      {
        this.SendCmd("ps editflp I-FU " + this.maskedTextBox12.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox13.Text, FLPData._13) != 0)
      {
        this.SendCmd("ps editflp AL-t " + this.maskedTextBox13.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox14.Text, FLPData._14) != 0)
      {
        this.SendCmd("ps editflp AL-F " + this.maskedTextBox14.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox15.Text, FLPData._15) != 0)
      {
        this.SendCmd("ps editflp d-t " + this.maskedTextBox15.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox16.Text, FLPData._16) != 0)
      {
        this.SendCmd("ps editflp CI-1 " + this.maskedTextBox16.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox17.Text, FLPData._17) != 0)
      {
        this.SendCmd("ps editflp CI-2 " + this.maskedTextBox17.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox18.Text, FLPData._18) != 0)
      {
        this.SendCmd("ps editflp I-d " + this.maskedTextBox18.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox19.Text, FLPData._19) != 0)
      {
        this.SendCmd("ps editflp CYC " + this.maskedTextBox19.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox21.Text, FLPData._21) != 0)
      {
        this.SendCmd("ps editflp E1 " + this.maskedTextBox21.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox22.Text, FLPData._22) != 0)
      {
        this.SendCmd("ps editflp E2 " + this.maskedTextBox22.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox23.Text, FLPData._23) != 0)
      {
        this.SendCmd("ps editflp E3 " + this.maskedTextBox23.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox24.Text, FLPData._24) != 0)
      {
        this.SendCmd("ps editflp E4 " + this.maskedTextBox24.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox25.Text, FLPData._25) != 0)
      {
        this.SendCmd("ps editflp E5 " + this.maskedTextBox25.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox26.Text, FLPData._26) != 0)
      {
        this.SendCmd("ps editflp E6 " + this.maskedTextBox26.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox27.Text, FLPData._27) != 0)
      {
        this.SendCmd("ps editflp E7 " + this.maskedTextBox27.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox28.Text, FLPData._28) != 0)
      {
        this.SendCmd("ps editflp W1 " + this.maskedTextBox28.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox29.Text, FLPData._29) != 0)
      {
        this.SendCmd("ps editflp W2 " + this.maskedTextBox29.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox30.Text, FLPData._30) != 0)
      {
        this.SendCmd("ps editflp W3 " + this.maskedTextBox30.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox31.Text, FLPData._31) != 0)
      {
        this.SendCmd("ps editflp W4 " + this.maskedTextBox31.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox32.Text, FLPData._32) != 0)
      {
        this.SendCmd("ps editflp S1 " + this.maskedTextBox32.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox33.Text, FLPData._33) != 0)
      {
        this.SendCmd("ps editflp S2 " + this.maskedTextBox33.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox34.Text, FLPData._34) != 0)
      {
        this.SendCmd("ps editflp S3 " + this.maskedTextBox34.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox35.Text, FLPData._35) != 0)
      {
        this.SendCmd("ps editflp S4 " + this.maskedTextBox35.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox36.Text, FLPData._36) != 0)
      {
        this.SendCmd("ps editflp S5 " + this.maskedTextBox36.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox37.Text, FLPData._37) != 0)
      {
        this.SendCmd("ps editflp S6 " + this.maskedTextBox37.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox38.Text, FLPData._38) != 0)
      {
        this.SendCmd("ps editflp S7 " + this.maskedTextBox38.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox39.Text, FLPData._39) != 0)
      {
        this.SendCmd("ps editflp S8 " + this.maskedTextBox39.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox40.Text, FLPData._40) != 0)
      {
        this.SendCmd("ps editflp S9 " + this.maskedTextBox40.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      if (string.Compare(this.maskedTextBox41.Text, FLPData._41) != 0)
      {
        this.SendCmd("ps editflp S10 " + this.maskedTextBox41.Text);
        flag = true;
        --this.progress_readbuffer.Value;
      }
      // A false result means no editflp command was sent.
      return flag;
    }

    /// <summary>
    /// Only when at least one field was sent does the device get copy_flp_to_fm, then writeflp
    /// after 500 ms, then a reset after a further 5 s. Once the unit answers again the list is
    /// downloaded anew, so FLPData holds what it stores and uploading again sends nothing.
    /// </summary>
    private void flp_upload_Click(object sender, EventArgs e)
    {
      // The bar is set to Maximum first because checkFlpValues and the commit steps count it down.
      this.progress_readbuffer.Value = this.progress_readbuffer.Maximum;
      if (this.checkFlpValues())
      {
        this.label47.Text = "copy to FM";
        // Refresh repaints the label right away. This handler runs synchronously, so without it
        // the new text would not show during the long calls that follow.
        this.label47.Refresh();
        this.sendCmdProgressBar("ps copy_flp_to_fm");
        this.label47.Text = "save in FM";
        this.label47.Refresh();
        // A 500 ms pause separates the copy to FM from the writeflp command.
        this.Delay(500);
        this.sendCmdProgressBar("ps writeflp");
        this.label47.Refresh();
        this.Delay(5000);
        // resetDevice either ends with "-" in label47 or leaves "error" there, and the test below
        // relies on that.
        this.resetDevice();
        // resetDevice leaves "error" in label47 when the unit never answered again.
        if (this.label47.Text != "error")
        {
          // The fresh download overwrites FLPData and the boxes with what the device now reports,
          // and it zeroes the bar.
          this.flp_download_Click(sender, e);
          // "done" is set only after the download, so it is the status left showing.
          this.label47.Text = "done";
        }
        this.label47.Refresh();
      }
      else
      {
        // When every box matches the cache, nothing is sent and the device is not reset.
        this.label47.Text = "no update needed";
        this.label47.Refresh();
      }
      // The bar is zeroed on every path, including after an error reset.
      this.progress_readbuffer.Value = 0;
    }

    /// <summary>
    /// Writes the current box text, not FLPData, to a text file. Each field goes on a "KEY :value"
    /// line, in the same key order the download uses, and a final "END :" line closes the file.
    /// </summary>
    private void saveFLPToolStripMenuItem_Click(object sender, EventArgs e)
    {
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      new StringBuilder();
      // Builds the stamp as day-month-year from Today, then 24-hour hour, minute and second from
      // Now, followed by the culture's AM/PM designator from "tt". That designator is empty in
      // cultures that have none.
      string str2 = DateTime.Today.ToString("dd-MM-yyyy-") + string.Format("{0:HH-mm-sstt}", (object) DateTime.Now);
      saveFileDialog.Filter = "flp files (*.flp)|*.flp|All files (*.*)|*.*";
      // FilterIndex is 1-based, so 2 selects "All files".
      saveFileDialog.FilterIndex = 2;
      saveFileDialog.RestoreDirectory = true;
      // The proposed name joins the unit's serial, its usrtxt value and the stamp with underscores
      // and adds ".flp".
      saveFileDialog.FileName = this.unitData.serial + "_" + this.unitData.usrtxt + "_" + str2 + ".flp";
      if (saveFileDialog.ShowDialog() != DialogResult.OK)
        return;
      // The using block disposes the writer even if a write throws.
      using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.InitialDirectory + saveFileDialog.FileName))
      {
        // The separator is a space and then a colon. The open handler finds the first colon, so a
        // value that itself contains colons is read back whole.
        streamWriter.WriteLine("INFO :" + this.maskedTextBox1.Text);
        streamWriter.WriteLine("CAL1 :" + this.maskedTextBox2.Text);
        streamWriter.WriteLine("CAL2 :" + this.maskedTextBox3.Text);
        streamWriter.WriteLine("TEMP :" + this.maskedTextBox4.Text);
        streamWriter.WriteLine("T-C :" + this.maskedTextBox5.Text);
        streamWriter.WriteLine("PP1 :" + this.maskedTextBox6.Text);
        streamWriter.WriteLine("SP1 :" + this.maskedTextBox7.Text);
        streamWriter.WriteLine("SP2 :" + this.maskedTextBox8.Text);
        streamWriter.WriteLine("PP2 :" + this.maskedTextBox9.Text);
        streamWriter.WriteLine("I-b :" + this.maskedTextBox10.Text);
        streamWriter.WriteLine("I-E :" + this.maskedTextBox11.Text);
        streamWriter.WriteLine("I-FU :" + this.maskedTextBox12.Text);
        streamWriter.WriteLine("AL-t :" + this.maskedTextBox13.Text);
        streamWriter.WriteLine("AL-F :" + this.maskedTextBox14.Text);
        streamWriter.WriteLine("d-t :" + this.maskedTextBox15.Text);
        streamWriter.WriteLine("CI-1 :" + this.maskedTextBox16.Text);
        streamWriter.WriteLine("CI-2 :" + this.maskedTextBox17.Text);
        streamWriter.WriteLine("I-d :" + this.maskedTextBox18.Text);
        streamWriter.WriteLine("CYC :" + this.maskedTextBox19.Text);
        streamWriter.WriteLine("E1 :" + this.maskedTextBox21.Text);
        streamWriter.WriteLine("E2 :" + this.maskedTextBox22.Text);
        streamWriter.WriteLine("E3 :" + this.maskedTextBox23.Text);
        streamWriter.WriteLine("E4 :" + this.maskedTextBox24.Text);
        streamWriter.WriteLine("E5 :" + this.maskedTextBox25.Text);
        streamWriter.WriteLine("E6 :" + this.maskedTextBox26.Text);
        streamWriter.WriteLine("E7 :" + this.maskedTextBox27.Text);
        streamWriter.WriteLine("W1 :" + this.maskedTextBox28.Text);
        streamWriter.WriteLine("W2 :" + this.maskedTextBox29.Text);
        streamWriter.WriteLine("W3 :" + this.maskedTextBox30.Text);
        streamWriter.WriteLine("W4 :" + this.maskedTextBox31.Text);
        streamWriter.WriteLine("S1 :" + this.maskedTextBox32.Text);
        streamWriter.WriteLine("S2 :" + this.maskedTextBox33.Text);
        streamWriter.WriteLine("S3 :" + this.maskedTextBox34.Text);
        streamWriter.WriteLine("S4 :" + this.maskedTextBox35.Text);
        streamWriter.WriteLine("S5 :" + this.maskedTextBox36.Text);
        streamWriter.WriteLine("S6 :" + this.maskedTextBox37.Text);
        streamWriter.WriteLine("S7 :" + this.maskedTextBox38.Text);
        streamWriter.WriteLine("S8 :" + this.maskedTextBox39.Text);
        streamWriter.WriteLine("S9 :" + this.maskedTextBox40.Text);
        streamWriter.WriteLine("S10 :" + this.maskedTextBox41.Text);
        // The open handler stops reading at the first line that starts with "END", so this line
        // must stay last.
        streamWriter.WriteLine("END :");
        streamWriter.Close();
      }
    }

    /// <summary>
    /// Loads "KEY :value" lines from a chosen file into the masked text boxes. FLPData is left
    /// unchanged, so a later upload sends every field whose loaded text differs from the last
    /// download.
    /// </summary>
    private void openFLPToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Stream inputStream = (Stream) null;
      OpenFileDialog openFileDialog = new OpenFileDialog();
      new StringBuilder();
      // str1 starts as a single space so the loop test passes on the first pass without a null
      // check.
      string str1 = " ";
      string str2 = " ";
      // With FilterIndex 2, "All files" is preselected, so .flp files are listed even though the
      // first filter names *.cnf.
      openFileDialog.Filter = "config files (*.cnf)|*.cnf|All files (*.*)|*.*";
      openFileDialog.FilterIndex = 2;
      openFileDialog.RestoreDirectory = true;
      if (openFileDialog.ShowDialog() != DialogResult.OK)
        return;
      try
      {
        // The stream from OpenFile is used only so the using block disposes it. The content is
        // read through the separate StreamReader below, which opens the file by path.
        if ((inputStream = openFileDialog.OpenFile()) != null)
        {
          using (inputStream)
          {
            StreamReader streamReader = new StreamReader(openFileDialog.InitialDirectory + openFileDialog.FileName);
            try
            {
              // Each line is handled before this test runs, and reading stops after the first line
              // that starts with "END", the closing line; a value holding that text does not end
              // the load. A file without such a line reaches its end, where ReadLine returns null
              // and IndexOf throws; the boxes filled so far keep their new text.
              while (!str1.StartsWith("END"))
              {
                // After the closing "END :" line is read, the switch below falls to default and
                // the loop test then stops.
                str1 = streamReader.ReadLine();
                // Given "CAL1 :123", the colon is at index 5, so length is 4 and Remove(4) gives
                // "CAL1". startIndex is 6, which gives "123". If a line has a colon at index 0,
                // length is -1 and Remove throws, which the inner catch reports.
                int length = str1.IndexOf(":") - 1;
                str2 = str1.Remove(length);
                int startIndex = length + 2;
                // If a key appears more than once, its last line wins. Keys the file lacks leave
                // their boxes with the text they already had.
                switch (str2)
                {
                  case "INFO":
                    this.maskedTextBox1.Text = str1.Substring(startIndex);
                    continue;
                  case "CAL1":
                    this.maskedTextBox2.Text = str1.Substring(startIndex);
                    continue;
                  case "CAL2":
                    this.maskedTextBox3.Text = str1.Substring(startIndex);
                    continue;
                  case "TEMP":
                    this.maskedTextBox4.Text = str1.Substring(startIndex);
                    continue;
                  case "T-C":
                    this.maskedTextBox5.Text = str1.Substring(startIndex);
                    continue;
                  case "PP1":
                    this.maskedTextBox6.Text = str1.Substring(startIndex);
                    continue;
                  case "SP1":
                    this.maskedTextBox7.Text = str1.Substring(startIndex);
                    continue;
                  case "SP2":
                    this.maskedTextBox8.Text = str1.Substring(startIndex);
                    continue;
                  case "PP2":
                    this.maskedTextBox9.Text = str1.Substring(startIndex);
                    continue;
                  case "I-b":
                    this.maskedTextBox10.Text = str1.Substring(startIndex);
                    continue;
                  case "I-E":
                    this.maskedTextBox11.Text = str1.Substring(startIndex);
                    continue;
                  case "I-FU":
                    this.maskedTextBox12.Text = str1.Substring(startIndex);
                    continue;
                  case "AL-t":
                    this.maskedTextBox13.Text = str1.Substring(startIndex);
                    continue;
                  case "AL-F":
                    this.maskedTextBox14.Text = str1.Substring(startIndex);
                    continue;
                  case "d-t":
                    this.maskedTextBox15.Text = str1.Substring(startIndex);
                    continue;
                  case "CI-1":
                    this.maskedTextBox16.Text = str1.Substring(startIndex);
                    continue;
                  case "CI-2":
                    this.maskedTextBox17.Text = str1.Substring(startIndex);
                    continue;
                  case "I-d":
                    this.maskedTextBox18.Text = str1.Substring(startIndex);
                    continue;
                  case "CYC":
                    this.maskedTextBox19.Text = str1.Substring(startIndex);
                    continue;
                  case "E1":
                    this.maskedTextBox21.Text = str1.Substring(startIndex);
                    continue;
                  case "E2":
                    this.maskedTextBox22.Text = str1.Substring(startIndex);
                    continue;
                  case "E3":
                    this.maskedTextBox23.Text = str1.Substring(startIndex);
                    continue;
                  case "E4":
                    this.maskedTextBox24.Text = str1.Substring(startIndex);
                    continue;
                  case "E5":
                    this.maskedTextBox25.Text = str1.Substring(startIndex);
                    continue;
                  case "E6":
                    this.maskedTextBox26.Text = str1.Substring(startIndex);
                    continue;
                  case "E7":
                    this.maskedTextBox27.Text = str1.Substring(startIndex);
                    continue;
                  case "W1":
                    this.maskedTextBox28.Text = str1.Substring(startIndex);
                    continue;
                  case "W2":
                    this.maskedTextBox29.Text = str1.Substring(startIndex);
                    continue;
                  case "W3":
                    this.maskedTextBox30.Text = str1.Substring(startIndex);
                    continue;
                  case "W4":
                    this.maskedTextBox31.Text = str1.Substring(startIndex);
                    continue;
                  case "S1":
                    this.maskedTextBox32.Text = str1.Substring(startIndex);
                    continue;
                  case "S2":
                    this.maskedTextBox33.Text = str1.Substring(startIndex);
                    continue;
                  case "S3":
                    this.maskedTextBox34.Text = str1.Substring(startIndex);
                    continue;
                  case "S4":
                    this.maskedTextBox35.Text = str1.Substring(startIndex);
                    continue;
                  case "S5":
                    this.maskedTextBox36.Text = str1.Substring(startIndex);
                    continue;
                  case "S6":
                    this.maskedTextBox37.Text = str1.Substring(startIndex);
                    continue;
                  case "S7":
                    this.maskedTextBox38.Text = str1.Substring(startIndex);
                    continue;
                  case "S8":
                    this.maskedTextBox39.Text = str1.Substring(startIndex);
                    continue;
                  case "S9":
                    this.maskedTextBox40.Text = str1.Substring(startIndex);
                    continue;
                  case "S10":
                    this.maskedTextBox41.Text = str1.Substring(startIndex);
                    continue;
                  // Unknown keys and the END line are ignored.
                  default:
                    continue;
                }
              }
            }
            catch (Exception ex)
            {
              // A parse failure shows the message, but the boxes already filled keep their new
              // text.
              int num1 = (int) MessageBox.Show("The process failed: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            streamReader.Close();
            // This flag is set even when the inner catch reported an error. Once set, unit-type
            // selection starts enabling or disabling the tab control.
            this.downloadHappened = true;
          }
        }
      }
      catch (Exception ex)
      {
        // This catches failures from the dialog stream or from opening the reader.
        int num = (int) MessageBox.Show("Could not read file from disk. Original error: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
    }

    /// <summary>
    /// Polls CheckAutoDetect until it returns true. It gives up after 21 attempts, with a 2 s sleep
    /// after each failed one, so it takes at least about 42 s to return false.
    /// </summary>
    private bool checkTerminalResponsiveness()
    {
      // The index runs from 0 to 20 inclusive, which is 21 attempts.
      for (int index = 0; index <= 20; ++index)
      {
        if (this.CheckAutoDetect())
          return true;
        Thread.Sleep(2000);
      }
      return false;
    }

    /// <summary>
    /// Sends "xx" and waits for the unit to answer again, showing progress on the bar and status in
    /// label47. It ends with "-" in the label on success or leaves "error" there when the unit
    /// never answers.
    /// </summary>
    private void resetDevice()
    {
      int num = 0;
      this.label47.Text = "reset device ongoing";
      this.label47.Refresh();
      this.SendCmd("xx");
      // Each failed check already costs the full polling time of checkTerminalResponsiveness, so
      // this outer loop can run for a very long time before giving up.
      while (!this.checkTerminalResponsiveness())
      {
        this.Delay(10);
        this.progress_readbuffer.Value = num;
        // The post-increment compares the old value. Rounds 0 to 99 continue, and the 101st failed
        // round, when num is 100, stops with "error". The bar therefore needs a Maximum of at
        // least 100.
        if (num++ >= 100)
        {
          // The upload handler reads this exact text to decide whether to download again.
          this.label47.Text = "error";
          this.label47.Refresh();
          return;
        }
      }
      // This continues from the current num up to 100 in 100 ms steps. If the first check
      // succeeded, num is 0, so the loop runs 101 times, about 10 s, and fills the bar.
      do
      {
        this.Delay(100);
        this.progress_readbuffer.Value = num;
      }
      while (num++ < 100);
      this.label47.Text = "finished";
      this.label47.Refresh();
      this.Delay(100);
      this.progress_readbuffer.Value = 0;
      // The label ends as "-" rather than "finished", which the upload handler treats as success.
      this.label47.Text = "-";
    }

    /// <summary>
    /// Writes "bc cxhal" and then the given value straight to the serial port, each ended by a
    /// carriage return, without going through SendCmd. There is a 200 ms pause on each side of the
    /// two Read calls.
    /// </summary>
    private void changeAdaptertype(string value)
    {
      // This is called before the command so that any earlier input does not mix with the reply to
      // "bc cxhal".
      this.ReadExisting();
      this.serialPort1.Write("bc cxhal\r");
      this.Delay(200);
      // Two Read calls are made between the pauses, and their results are not used.
      this.Read();
      this.Read();
      this.Delay(200);
      // The value follows the reply to "bc cxhal" as a separate line.
      this.serialPort1.Write(value + "\r");
    }

    /// <summary>
    /// The debug, oem and config buttons send "1", "4" and "2" in that order.
    /// </summary>
    private void butDebug_debug_Click(object sender, EventArgs e) => this.changeAdaptertype("1");

    private void butDebug_oem_Click(object sender, EventArgs e) => this.changeAdaptertype("4");

    private void butDebug_config_Click_1(object sender, EventArgs e) => this.changeAdaptertype("2");

    /// <summary>
    /// After a file load has set downloadHappened, this enables the tab control only while the
    /// selected unit type equals unitData.unittype, using a case-sensitive culture comparison.
    /// Before that, changing the selection has no effect.
    /// </summary>
    private void cunittype_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!this.downloadHappened)
        return;
      if (string.Compare(this.cunittype.Text, this.unitData.unittype) != 0)
        this.tabControl1.Enabled = false;
      else
        this.tabControl1.Enabled = true;
    }

    /// <summary>
    /// Sets German captions on group boxes, labels, two text boxes and the reset button, and
    /// switches which temperature-related controls are visible. Some labels are assigned twice with
    /// the same text, so the final captions are those shown.
    /// </summary>
    private void customerVersion()
    {
      this.groupBox1.Text = "Geräte Information";
      this.label3.Text = "Gerät Seriennr.";
      this.label22.Text = "CM Seriennr.";
      this.label36.Text = "FM Seriennr.";
      this.label4.Text = "Gerätetyp";
      this.label1.Text = "Sprache";
      this.label9.Text = "Kunden Info";
      this.label8.Text = "Display Helligkeit";
      this.groupBox7.Text = "Kalibrierung";
      this.groupBox5.Text = "Schaltpunkte";
      this.label45.Text = "Impulsdauer";
      this.label7.Text = "Zyklen";
      this.label29.Text = "Alarmzeit";
      this.label33.Text = "Alarmfunktion";
      this.label31.Text = "MAN Warnung";
      this.label37.Text = "Warnung mit";
      this.label38.Text = "Stromüberhöhung (24mA)";
      this.groupBox11.Text = "Aktuelle Kalibrierung";
      this.label32.Text = "geeichte Steilheit";
      this.label34.Text = "realer Offset";
      this.groupBox8.Text = "Stromausgang";
      this.label14.Text = "Strombeginn";
      this.label15.Text = "Stromende";
      this.label6.Text = "Stromfunktion";
      this.groupBox2.Text = "Warnung Level";
      this.label12.Text = "Steigung Min";
      this.label13.Text = "Steigung Max";
      this.label11.Text = "Offset Min";
      this.label16.Text = "Offset Max";
      this.groupBox3.Text = "Error Level";
      this.label21.Text = "Steigung Min";
      this.label23.Text = "Steigung Max";
      this.label18.Text = "Offset Min";
      this.label19.Text = "Offset Max";
      this.BTsetToDefault.Text = "Rücksetzten auf Werkseinstellung";
      this.label32.Text = "geeichte Steilheit";
      this.tb_grad_akt.Text = "Steilheit";
      this.label34.Text = "realer Offset";
      this.tb_offset_akt.Text = "realer Offset";
      this.label11.Text = "Offset Min";
      this.label16.Text = "Offset Max";
      this.label18.Text = "Offset Min";
      this.label19.Text = "Offset Max";
      // tb_tc and label30 are shown, and label39 and daylight are hidden.
      this.tb_tc.Visible = true;
      this.label30.Visible = true;
      this.label39.Visible = false;
      this.daylight.Visible = false;
    }

    /// <summary>
    /// Puts the unit's reply to "tr" into time_96mu and the PC's local time into windowsTime,
    /// formatted as dd.MM.yy/HH:mm:ss. Each part is zero-padded by hand, so hour 9, minute 7 and
    /// second 30 give "09:07:30".
    /// </summary>
    private void GetTimeValueWindows96MU()
    {
      string str = "";
      this.time_96mu.Text = this.SendCmd_version1_0("tr");
      // Now is read once, so every part of the string comes from the same instant.
      DateTime now = DateTime.Now;
      if (now.Day < 10)
        str += "0";
      string str1 = str + now.Day.ToString() + ".";
      if (now.Month < 10)
        str1 += "0";
      string str2 = str1 + now.Month.ToString() + ".";
      // Subtracting 2000 leaves two digits for years 2000 to 2099, and the added "0" pads
      // single-digit results.
      if (now.Year - 2000 < 10)
        str2 += "0";
      string str3 = str2 + (now.Year - 2000).ToString() + "/";
      if (now.Hour < 10)
        str3 += "0";
      string str4 = str3 + now.Hour.ToString() + ":";
      if (now.Minute < 10)
        str4 += "0";
      string str5 = str4 + now.Minute.ToString() + ":";
      if (now.Second < 10)
        str5 += "0";
      string str6 = str5 + now.Second.ToString();
      this.windowsTime.Text = str6;
    }

    /// <summary>
    /// Sends the PC's local time to the unit as "ps TIME " followed by yyMMddHHmmss and one weekday
    /// digit. It then refreshes both time displays and confirms with a message box.
    /// </summary>
    private void SyncSysTime1_Click(object sender, EventArgs e)
    {
      string str = "";
      DateTime now = DateTime.Now;
      // The digits are built in order of year, month, day, hour, minute and second, each padded to
      // two, which gives 12 characters before the weekday digit.
      if (now.Year - 2000 < 10)
        str += "0";
      string str1 = str + (now.Year - 2000).ToString();
      if (now.Month < 10)
        str1 += "0";
      string str2 = str1 + now.Month.ToString();
      if (now.Day < 10)
        str2 += "0";
      string str3 = str2 + now.Day.ToString();
      if (now.Hour < 10)
        str3 += "0";
      string str4 = str3 + now.Hour.ToString();
      if (now.Minute < 10)
        str4 += "0";
      string str5 = str4 + now.Minute.ToString();
      if (now.Second < 10)
        str5 += "0";
      string str6 = str5 + now.Second.ToString();
      string str7 = str6;
      // The digit runs from 0 for Sunday to 6 for Saturday, matching DayOfWeek's own numbering.
      // For example, 09:07:30 on a Wednesday ends in "0907303".
      switch (now.DayOfWeek)
      {
        case DayOfWeek.Sunday:
          str7 = str6 + "0";
          break;
        case DayOfWeek.Monday:
          str7 = str6 + "1";
          break;
        case DayOfWeek.Tuesday:
          str7 = str6 + "2";
          break;
        case DayOfWeek.Wednesday:
          str7 = str6 + "3";
          break;
        case DayOfWeek.Thursday:
          str7 = str6 + "4";
          break;
        case DayOfWeek.Friday:
          str7 = str6 + "5";
          break;
        case DayOfWeek.Saturday:
          str7 = str6 + "6";
          break;
      }
      this.SendCmd("ps TIME " + str7);
      // Reading back right after the send shows whether the unit took the new time.
      this.GetTimeValueWindows96MU();
      int num = (int) MessageBox.Show("Time Sync Done", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    /// <summary>
    /// Follows the standard designer pattern: the components container is disposed only on an
    /// explicit Dispose, and base.Dispose always runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }
  }
}
