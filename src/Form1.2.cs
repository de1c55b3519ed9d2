/*
 * Reads and writes the form's configuration file, reads the device error log, and exchanges
 * parameter commands with the device over serialPort1. A configuration is saved as one "key
 * :value" line per unitData field, ending with "END :". Loading splits each line at its colon and
 * copies the value into the matching control, and adapterType decides which keys are taken. The
 * error-log readers send an "ei" command and collect reply lines into errorLogBox until they meet
 * a short line, an "error" result or a timeout; errorLogBox can then be saved to a text file.
 * Parameter get/set pairs go through SendCmd, which uses one of two reply formats depending on
 * NewAccessMethode, and the get methods copy the shown text into unitData so that a later save
 * writes it out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO.Ports;
using System.IO;

namespace DrasaTo
{
    public partial class Form1 : Form
    {
                /// <summary>
                /// Loads a .cnf file chosen by the user back into the form's controls. Each line is
                /// split at its first colon into a key and a value, and the value replaces the Text
                /// of the control that matches the key. It writes to controls only, not to
                /// unitData. Any exception during the read, including a malformed line, ends
                /// loading with a message box, and the controls set before that point keep their
                /// new text.
                /// </summary>
                private void openConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Stream myStream = null;
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            StringBuilder cnfText = new StringBuilder();

            string temp = " ";
            string temp_sub = " ";
            int index = 0;

            // FilterIndex is 1-based, so 2 preselects "All files (*.*)" and not the .cnf filter.
            openFileDialog1.Filter = "config files (*.cnf)|*.cnf|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The stream from OpenFile keeps the chosen file open until its using block
                    // ends, but the lines are read through a second StreamReader opened on the
                    // dialog's path.
                    if ((myStream = openFileDialog1.OpenFile()) != null)
                    {
                        using (myStream)
                        {

                            // Create an instance of StreamReader to read from a file.
                            // The using statement also closes the StreamReader.
                            using (StreamReader sr = new StreamReader(openFileDialog1.InitialDirectory + openFileDialog1.FileName))
                            {
                                // Read and display lines from the file until the end of
                                // the file is reached.
                                while (!temp.StartsWith("END"))
                                {
                                    // The loop ends after the first line starting with END has been
                                    // handled. The save routine writes that line last as "END :".
                                    // If the file ends before such a line, ReadLine returns null
                                    // and the next call throws. The read then stops with the error
                                    // message, and fields set up to that point keep their new
                                    // values.
                                    temp = sr.ReadLine();

                                    // The key is everything before the character that precedes the
                                    // colon, which drops the space the save routine writes before
                                    // it. Example: "sp1 :7.00" has its colon at 4, so index is 3
                                    // and Remove(3) gives "sp1". A line written as "sp1:7.00"
                                    // would give the key "sp", match no case and be skipped. A
                                    // line with no colon makes index -2, Remove throws, and the
                                    // catch below ends the load.
                                    index = temp.IndexOf(":") - 1;
                                    temp_sub = temp.Remove(index);
                                    // index now points just past the colon: 3 + 2 = 5, so
                                    // Substring(5) of "sp1 :7.00" is "7.00". Any text after the
                                    // colon, spaces included, becomes the value unchanged.
                                    index = index + 2;

                                    // Adapter types 1 and 4 take every key, including the eight
                                    // warning and error limits for gradient and offset. Every
                                    // other adapter type uses the second switch, which has no
                                    // cases for those limits.
                                    if ((adapterType == 1) || (adapterType == 4))
                                    {
                                        switch (temp_sub)
                                        {
                                            // Each case copies the raw value into a control's
                                            // Text. Nothing is checked or converted here, so the
                                            // control shows whatever text the file holds.
                                            case "unittype":
                                                cunittype.Text = temp.Substring(index);
                                                break;
                                            case "language":
                                                tb_language.Text = temp.Substring(index);
                                                break;
                                            case "usrtxt":
                                                usrtxt.Text = temp.Substring(index);
                                                break;
                                            case "display_intensity":
                                                intensity.Text = temp.Substring(index);
                                                break;
                                            case "temp":
                                                tb_temp.Text = temp.Substring(index);
                                                break;
                                            case "tc":
                                                tb_tc.Text = temp.Substring(index);
                                                break;
                                            case "sp1":
                                                tb_sp1.Text = temp.Substring(index);
                                                break;
                                            case "pp1":
                                                tb_pp1.Text = temp.Substring(index);
                                                break;
                                            case "sp2":
                                                tb_sp2.Text = temp.Substring(index);
                                                break;
                                            case "pp2":
                                                tb_pp2.Text = temp.Substring(index);
                                                break;
                                            case "impdauer":
                                                tb_impulsdauer.Text = temp.Substring(index);
                                                break;
                                            case "cycle":
                                                tb_cycles.Text = temp.Substring(index);
                                                break;
                                            case "al_time":
                                                tb_altime.Text = temp.Substring(index);
                                                break;
                                            case "al_fct":
                                                alarmFkt.Text = temp.Substring(index);
                                                break;
                                            case "ib":
                                                tb_ib.Text = temp.Substring(index);
                                                break;
                                            case "ie":
                                                tb_ie.Text = temp.Substring(index);
                                                break;
                                            case "i_fct":
                                                StromFkt.Text = temp.Substring(index);
                                                break;
                                            case "warGmin":
                                                boxWarSteigungMin.Text = temp.Substring(index);
                                                break;
                                            case "warGmax":
                                                boxWarSteigungMax.Text = temp.Substring(index);
                                                break;
                                            case "warOmin":
                                                boxWarOffsetMin.Text = temp.Substring(index);
                                                break;
                                            case "warOmax":
                                                boxWarOffsetMax.Text = temp.Substring(index);
                                                break;
                                            case "errGmin":
                                                boxErrSteigungMin.Text = temp.Substring(index);
                                                break;
                                            case "errGmax":
                                                boxErrSteigungMax.Text = temp.Substring(index);
                                                break;
                                            case "errOmin":
                                                boxErrOffsetMin.Text = temp.Substring(index);
                                                break;
                                            case "errOmax":
                                                boxErrOffsetMax.Text = temp.Substring(index);
                                                break;
                                            case "manWarn":
                                                manWarnung.Text = temp.Substring(index);
                                                break;
                                            case "WarCur":
                                                warStromIndikator.Text = temp.Substring(index);
                                                break;
                                            case "OPModeStart":
                                                opModeStart.Text = temp.Substring(index);
                                                break;
                                            case "Tcomp":
                                                cB_tempFkt.Text = temp.Substring(index);
                                                break;
                                            case "Ttype":
                                                cB_tempSensor.Text = temp.Substring(index);
                                                break;
                                            case "Toffset":
                                                mB_tempOffset.Text = temp.Substring(index);
                                                break;
                                            default:
                                                // The default case catches keys that the save
                                                // routine writes but no control takes, such as
                                                // serial, cal1, sw_version or "gradient act", and
                                                // also the final "END :" line. continue jumps to the
                                                // loop test, which then ends on the END line.
                                                continue;
                                        }
                                    }

                                    else
                                        switch (temp_sub)
                                        {

                                            // Same mapping as the first switch, minus the
                                            // warGmin…errOmax keys. For these adapter types those
                                            // lines fall to the default case and the limit boxes
                                            // keep their text.
                                            case "unittype":
                                                cunittype.Text = temp.Substring(index);
                                                break;
                                            case "language":
                                                tb_language.Text = temp.Substring(index);
                                                break;
                                            case "usrtxt":
                                                usrtxt.Text = temp.Substring(index);
                                                break;
                                            case "display_intensity":
                                                intensity.Text = temp.Substring(index);
                                                break;
                                            case "temp":
                                                tb_temp.Text = temp.Substring(index);
                                                break;
                                            case "tc":
                                                tb_tc.Text = temp.Substring(index);
                                                break;
                                            case "sp1":
                                                tb_sp1.Text = temp.Substring(index);
                                                break;
                                            case "pp1":
                                                tb_pp1.Text = temp.Substring(index);
                                                break;
                                            case "sp2":
                                                tb_sp2.Text = temp.Substring(index);
                                                break;
                                            case "pp2":
                                                tb_pp2.Text = temp.Substring(index);
                                                break;
                                            case "impdauer":
                                                tb_impulsdauer.Text = temp.Substring(index);
                                                break;
                                            case "cycle":
                                                tb_cycles.Text = temp.Substring(index);
                                                break;
                                            case "al_time":
                                                tb_altime.Text = temp.Substring(index);
                                                break;
                                            case "al_fct":
                                                alarmFkt.Text = temp.Substring(index);
                                                break;
                                            case "ib":
                                                tb_ib.Text = temp.Substring(index);
                                                break;
                                            case "ie":
                                                tb_ie.Text = temp.Substring(index);
                                                break;
                                            case "i_fct":
                                                StromFkt.Text = temp.Substring(index);
                                                break;
                                            case "manWarn":
                                                manWarnung.Text = temp.Substring(index);
                                                break;
                                            case "WarCur":
                                                warStromIndikator.Text = temp.Substring(index);
                                                break;
                                            case "OPModeStart":
                                                opModeStart.Text = temp.Substring(index);
                                                break;
                                            case "Tcomp":
                                                cB_tempFkt.Text = temp.Substring(index);
                                                break;
                                            case "Ttype":
                                                cB_tempSensor.Text = temp.Substring(index);
                                                break;
                                            case "Toffset":
                                                mB_tempOffset.Text = temp.Substring(index);
                                                break;
                                            default:
                                                continue;
                                        }
                                }
                                sr.Close();
                                // This flag is set only after the END line has been handled. An
                                // exception in the loop jumps to the catch and leaves it
                                // unchanged.
                                downloadHappened = true;
                            }
                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Covers I/O errors as well as parse errors from Remove, Substring or a null
                    // line, all with the same message.
                    MessageBox.Show("Could not read file from disk. Original error: " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Writes the cached unitData values, not the controls, as "key :value" lines to a file the
        /// user picks. Only values already copied into unitData (for example by the get methods
        /// below) reach the file. The key order here is the order the loader meets them.
        /// </summary>
        private void saveConfigAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            StringBuilder cnfText = new StringBuilder();
            string time = "";

            // Builds a timestamp of the form day-month-year-hour-minute-second, with the 12-hour
            // designator appended through "tt". That designator depends on the current culture and
            // can be empty.
            time = DateTime.Today.ToString("dd-MM-yyyy-") + string.Format("{0:HH-mm-sstt}", DateTime.Now);

            saveFileDialog1.Filter = "config files (*.cnf)|*.cnf|All files (*.*)|*.*";
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;
            // The suggested name is serial_usrtxt_timestamp.cnf. Characters in usrtxt that are not
            // allowed in file names go into the suggestion as they are.
            saveFileDialog1.FileName = unitData.serial + "_" + unitData.usrtxt + "_" + time + ".cnf";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK){
                // A StreamWriter opened on a path without the append flag replaces an existing
                // file of that name.
                using (StreamWriter outputFile = new StreamWriter(saveFileDialog1.InitialDirectory + saveFileDialog1.FileName))
                {
                    // serial, cmserial, fmserial, sw_version, cal1, cal2, "gradient act" and
                    // "offset act" are saved for reference only, because the loader has no case
                    // for them and skips them.
                    outputFile.WriteLine("serial :" + unitData.serial);
                    outputFile.WriteLine("cmserial :" + unitData.cmserial);
                    outputFile.WriteLine("fmserial :" + unitData.fmserial);
                    outputFile.WriteLine("unittype :" + unitData.unittype);
                    outputFile.WriteLine("sw_version :" + unitData.sw_version);
                    outputFile.WriteLine("language :" + unitData.language);
                    outputFile.WriteLine("usrtxt :" + unitData.usrtxt);
                    outputFile.WriteLine("display_intensity :" + unitData.displayintensity);
                    outputFile.WriteLine("cal1 :" + unitData.cal1);
                    outputFile.WriteLine("cal2 :" + unitData.cal2);
                    outputFile.WriteLine("temp :" + unitData.temp);
                    outputFile.WriteLine("tc :" + unitData.tc);
                    outputFile.WriteLine("sp1 :" + unitData.sp1);
                    outputFile.WriteLine("pp1 :" + unitData.pp1);
                    outputFile.WriteLine("sp2 :" + unitData.sp2);
                    outputFile.WriteLine("pp2 :" + unitData.pp2);
                    outputFile.WriteLine("impdauer :" + unitData.impdauer);
                    outputFile.WriteLine("cycle :" + unitData.cycle);
                    outputFile.WriteLine("al_time :" + unitData.al_time);
                    outputFile.WriteLine("al_fct :" + unitData.al_fct);
                    outputFile.WriteLine("ib :" + unitData.ib);
                    outputFile.WriteLine("ie :" + unitData.ie);
                    outputFile.WriteLine("i_fct :" + unitData.i_fct);
                    outputFile.WriteLine("gradient act :" + unitData.grad_akt);
                    outputFile.WriteLine("offset act :" + unitData.offset_akt);
                    outputFile.WriteLine("warGmin :" + unitData.warGmin);
                    outputFile.WriteLine("warGmax :" + unitData.warGmax);
                    outputFile.WriteLine("warOmin :" + unitData.warOmin);
                    outputFile.WriteLine("warOmax :" + unitData.warOmax);
                    outputFile.WriteLine("errGmin :" + unitData.errGmin);
                    outputFile.WriteLine("errGmax :" + unitData.errGmax);
                    outputFile.WriteLine("errOmin :" + unitData.errOmin);
                    outputFile.WriteLine("errOmax :" + unitData.errOmax);
                    outputFile.WriteLine("manWarn :" + unitData.manuelWarnung);
                    outputFile.WriteLine("WarCur :" + unitData.WarningCurrentIndicator);
                    outputFile.WriteLine("OPModeStart :" + unitData.opModeStart);
                    outputFile.WriteLine("Tcomp :" + unitData.tempFunction);
                    outputFile.WriteLine("Ttype :" + unitData.tempSensor);
                    outputFile.WriteLine("Toffset :" + unitData.tempOffset);
                    // The loader stops at the first line starting with END, so this line must stay
                    // last, and no earlier key may start with END.
                    outputFile.WriteLine("END :");
                  
                    outputFile.Close();
                }
            }
        }

        /// <summary>
        /// Saves the current contents of errorLogBox to a .txt file. The suggested name follows the
        /// configuration pattern with "_syslog_" inserted before the timestamp.
        /// </summary>
        private void buttonSaveErrorLog_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            StringBuilder cnfText = new StringBuilder();

            string time = "";
            time = DateTime.Today.ToString("dd-MM-yyyy-") + string.Format("{0:HH-mm-sstt}", DateTime.Now);

            saveFileDialog1.Filter = "txt files (*.txt)|*.txt";
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;
            saveFileDialog1.FileName = unitData.serial + "_" + unitData.usrtxt + "_syslog_" + time + ".txt";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                using (StreamWriter outputFile = new StreamWriter(saveFileDialog1.InitialDirectory + saveFileDialog1.FileName))
                {
                    // Items are written back to back with Write, with no separator added. Line
                    // breaks in the file come only from characters already kept in each item's
                    // text.
                    foreach (object item in errorLogBox.Items)
                        outputFile.Write(item);

                    outputFile.Close();
                }
            }

        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The info form is shown modeless, so each click opens another window.
            FormInfo f = new FormInfo();
            f.Show();
        }

        private void infoToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reads the whole device error log into a freshly cleared errorLogBox. Nothing is sent
        /// when no unit is connected.
        /// </summary>
        private void getErrorLog_Click(object sender, EventArgs e)
        {
            if (!UnitConnected)
            {
                MessageBox.Show("Please first connect to device.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            errorLogBox.Items.Clear();
            readErrorLog();
        }

        /// <summary>
        /// Same as getErrorLog_Click but asks the device for 100 entries through ReadErrorLog100.
        /// </summary>
        private void getErrorLog100_Click(object sender, EventArgs e)
        {
            if (!UnitConnected)
            {
                MessageBox.Show("Please connect to device.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            errorLogBox.Items.Clear();
            ReadErrorLog100();
        }

        /// <summary>
        /// Same as getErrorLog_Click but asks the device for 20 entries through ReadErrorLog20.
        /// </summary>
        private void getErrorLog20_Click(object sender, EventArgs e)
        {
            if (!UnitConnected)
            {
                MessageBox.Show("Please connect to device.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            errorLogBox.Items.Clear();
            ReadErrorLog20();
        }

        /// <summary>
        /// Sends "ei all" and adds each reply line to errorLogBox until Read returns something
        /// containing "error" (its timeout result, or a log line that itself holds the word), a
        /// line shorter than 4 characters arrives, or a TimeoutException escapes. ReadTimeout drops
        /// to 500 ms while reading and is restored on every exit.
        /// </summary>
        private void readErrorLog()
        {
            string temp = " ";
            int time = 0;

            // The caller's timeout is saved so that each exit path can put it back.
            time = serialPort1.ReadTimeout;
            serialPort1.ReadTimeout = 500;
            serialPort1.Write("ei all\r");

            // The first line after the command is read and dropped, so it never reaches the list.
            temp = Read();

            try
            {
                while (true)
                {
                    temp = Read();
                    // Read turns a 500 ms silence into "error", so the usual end of a log that
                    // stops without a short line is this branch. A log entry containing "error"
                    // also ends the read, and that entry is not listed.
                    if (temp.Contains("error"))
                    {
                        serialPort1.ReadTimeout = time;
                        return;
                    }
                    else if (temp.Length < 4)
                        break;
                    else if (temp.Contains("ENTER"))
                    {
                        // A line containing "ENTER" is not listed. A carriage return is sent to
                        // continue, and the next line is read and dropped unless it signals
                        // "error".
                        serialPort1.Write("\r");
                        temp = Read();
                        if (temp.Contains("error"))
                        {
                            serialPort1.ReadTimeout = time;
                            return;
                        }
                    }
                    else
                        errorLogBox.Items.Add(temp);

                    // Selecting the last item scrolls the list to the newest entry. On an empty
                    // list this sets -1, which only clears the selection.
                    errorLogBox.SelectedIndex = errorLogBox.Items.Count - 1;

                }
            }
            catch (TimeoutException)
            {
                // Read catches its own timeouts, so this catch is reached only by a
                // TimeoutException from the carriage-return Write.
                serialPort1.ReadTimeout = time;
                return;
            }

            serialPort1.ReadTimeout = time;
        }

        /// <summary>
        /// Same protocol as readErrorLog with "ei 100", except that short lines do not end the read
        /// at once. Each one waits 500 ms, and only the fourth short line stops it.
        /// </summary>
        private void ReadErrorLog100()
        {
            string temp = " ";
            int time = 0;
            int counter = 0;

            time = serialPort1.ReadTimeout;
            serialPort1.ReadTimeout = 500;
            serialPort1.Write("ei 100\r");

            temp = Read();

            try
            {
                while (true)
                {
                    temp = Read();
                    if (temp.Contains("error"))
                    {
                        serialPort1.ReadTimeout = time;
                        return;
                    }
                    else if (temp.Length < 4)
                    {
                        // counter takes the values 0, 1 and 2 on the first three short lines,
                        // which wait and continue. The fourth sees 3 and breaks. counter is never
                        // reset, so the short lines need not follow one another.
                        if (counter++ >= 3)
                            break;
                        // Delay busy-waits, so the form stays frozen for each of these pauses.
                        Delay(500);
                    }
                    else
                    {
                        if (temp.Contains("ENTER"))
                        {
                            serialPort1.Write("\r");
                            temp = Read();
                            if (temp.Contains("error"))
                            {
                                serialPort1.ReadTimeout = time;
                                return;
                            }
                        }
                        else
                            errorLogBox.Items.Add(temp);

                        // Short lines skip this selection update, so the list only scrolls when a
                        // long line was handled.
                        errorLogBox.SelectedIndex = errorLogBox.Items.Count - 1;
                    }
                }
            }
            catch (TimeoutException)
            {
                serialPort1.ReadTimeout = time;
                return;
            }

            serialPort1.ReadTimeout = time;
        }

        /// <summary>
        /// Identical to ReadErrorLog100 except for the "ei 20" command. A change to one reader's
        /// loop has to be copied into the others.
        /// </summary>
        private void ReadErrorLog20()
        {
            string temp = " ";
            int time = 0;
            int counter = 0;

            time = serialPort1.ReadTimeout;
            serialPort1.ReadTimeout = 500;
            serialPort1.Write("ei 20\r");

            temp = Read();

            try
            {
                while (true)
                {
                    temp = Read();
                    if (temp.Contains("error"))
                    {
                        serialPort1.ReadTimeout = time;
                        return;
                    }
                    else if (temp.Length < 4)
                    {
                        if (counter++ >= 3)
                            break;
                        Delay(500);
                    }
                    else
                    {
                        if (temp.Contains("ENTER"))
                        {
                            serialPort1.Write("\r");
                            temp = Read();
                            if (temp.Contains("error"))
                            {
                                serialPort1.ReadTimeout = time;
                                return;
                            }
                        }
                        else
                            errorLogBox.Items.Add(temp);

                        errorLogBox.SelectedIndex = errorLogBox.Items.Count - 1;
                    }
                }
            }
            catch (TimeoutException)
            {
                serialPort1.ReadTimeout = time;
                return;
            }

            serialPort1.ReadTimeout = time;
        }

        /// <summary>
        /// Removes every occurrence of sub from source. An empty source gives "", and a sub longer
        /// than source returns source unchanged. Example: "1:2:3" with ":" gives "123". An empty
        /// sub makes string.Replace throw.
        /// </summary>
        private string RemoveSubString(string source, string sub)
        {

            if (source.Length == 0)
                return "";
            if (sub.Length > source.Length)
                return source;
            return source.Replace(sub, "");
        }
        /// <summary>
        /// Drops the prefix of source up to the end of sub plus one more character. Example: "pg
        /// lang 2" with "lang" finds "lang" at 3, keeps Remove(3 + 4 + 1) = "pg lang ", and
        /// replacing that with "" leaves "2".
        /// </summary>
        private string RemoveFromIndexTillStart(string source, string sub)
        {
            string temp = "";

            if (source.Length == 0)
                return "";

            if (sub.Length > source.Length)
                return source;

            // When sub is missing, IndexOf is -1 and the prefix is the first sub.Length
            // characters, so "abcdef" with "xy" gives "cdef". When sub ends the string, the start
            // index passes the end by one and Remove throws. Replace removes every copy of the
            // prefix, not only the leading one.
            temp = source.Remove(source.IndexOf(sub) + sub.Length + 1);
            return source.Replace(temp, "");
        }

        /// <summary>
        /// Cuts source at the first occurrence of sub. Example: "7.00 pH" with " pH" gives "7.00".
        /// </summary>
        private string RemoveTailString(string source, string sub)
        {
            if (source.Length == 0)
                return "";

            if (sub.Length > source.Length)
                return source;

            // A missing sub (-1) and a sub at index 0 both leave source unchanged, so a match at
            // the very start is never cut down to "".
            if (source.IndexOf(sub) <= 0)
                return source;

            return source.Remove(source.IndexOf(sub));
        }

        /// <summary>
        /// Returns at most the first length characters. A length of 0 gives "", and a negative
        /// length with a non-empty source makes Substring throw.
        /// </summary>
        private string Truncate(string source, int length)
        {
            if (source.Length > length)
            {
                source = source.Substring(0, length);
            }
            return source;
        }

        /// <summary>
        /// Reads one line with the port's current ReadTimeout. A timeout comes back as the text
        /// "error", so callers test Contains("error") and cannot tell a timeout from a device line
        /// holding that word.
        /// </summary>
        string Read()
        {
            try
            {
                return serialPort1.ReadLine();
            }
            catch (TimeoutException)
            {
                // The connection prompt appears only when the form already counts the unit as
                // disconnected. Either way the caller gets "error".
                if (!UnitConnected)
                {
                    MessageBox.Show("Please connect to device.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return "error";
            }
        }

        /// <summary>
        /// Returns what the port holds, or "" when nothing is pending. Mono's ReadExisting waits out
        /// ReadTimeout and throws when no byte is pending, where .NET returns "".
        /// </summary>
        string ReadExisting()
        {
            // Callers call this just before each Write to drop leftover input, and throw away the
            // result.
            if (serialPort1.BytesToRead == 0)
                return "";
            return serialPort1.ReadExisting();
        }

        /// <summary>
        /// Chooses the command exchange by NewAccessMethode. Both paths return the parameter value,
        /// "error" on failure, or "" in some cases (for example no connection, or a login prompt in
        /// version 2.0).
        /// </summary>
        public string SendCmd(string cmd)
        {
            if (NewAccessMethode == true)
            {
                return (SendCmd_version2_0(cmd));
            }
            else
            {
                return (SendCmd_version1_0(cmd));
            }
        }

        /// <summary>
        /// Sends cmd and parses a reply line split on ';' and carriage return. For "pg " commands
        /// the value is field 3 and field 4 must contain END. For other commands the value is field
        /// 2 and field 9 must contain END. In both forms field 1 must be a part of cmd. Read and
        /// write timeouts are set to 5 seconds and are not put back afterwards.
        /// </summary>
        public string SendCmd_version2_0(string cmd)
        {
            string message = " ";
            string msg = " ";
            string pattern = @"[;\r]";

            int counter = 0;

            // With no unit connected nothing is sent and "" is returned, which the get methods
            // below show as "error".
            if (!UnitConnected)
                return "";
            this.serialPort1.ReadTimeout = 5000;
            this.serialPort1.WriteTimeout = 5000;
            string[] substrings;

            // Any cmd holding "pg " with a trailing space, at any position, takes the read path.
            if (cmd.Contains("pg "))
            {
                try
                {
                    while (true)
                    {
                        message = ReadExisting();
                        serialPort1.Write(cmd + "\r");
                        message = "";
                        // The first reply line is checked only for a login prompt and then
                        // replaced by the second line.
                        message = serialPort1.ReadLine();
                        // A "usr:" or "pswd:" prompt means the port wants a login. UnlockComPort
                        // is called and "" is returned without retrying the command.
                        if (message.Contains("usr:") || message.Contains("pswd:"))
                        {
                            UnlockComPort();
                            return "";
                        }

                        Delay(100);

                        // This second line is the one parsed. A 5 s silence throws a
                        // TimeoutException, which the catch below turns into "error" without a
                        // retry.
                        message = serialPort1.ReadLine();
                        if (message.Contains("usr:") || message.Contains("pswd:"))
                        {
                            UnlockComPort();
                            return "";
                        }

                        // Example: a line "pg;lang;OK;2;END" splits into "pg", "lang", "OK", "2",
                        // "END". Field 1 "lang" is part of "pg lang", field 2 lacks "unknown",
                        // field 4 holds END, and "2" is returned.
                        substrings = Regex.Split(message, pattern);

                        // One counter is shared by all failure kinds. Values 0, 1 and 2 resend,
                        // and a fourth failure returns "error", so cmd is sent at most four times.
                        if (substrings.Length < 3)
                        {
                            if (counter++ < 3)
                                continue;
                            else
                                return "error";
                        }

                        if (substrings[1].Trim().Contains("para"))
                        {
                            if (counter++ < 3)
                                continue;
                            else
                                return "error";

                        }

                        // Success is only that field 2 does not contain "unknown". The other field
                        // checks come after the loop.
                        if (substrings[2].Contains("unknown") == false)
                        {
                            counter = 0;
                            break;
                        }

                        // Reached only when field 2 held "unknown". The loop then resends under
                        // the same four-send limit.
                        if (counter++ >= 3)
                            return "error";


                    }
                }
                catch
                {
                    // Any exception in the loop lands here, including a timeout.
                    Console.WriteLine("get pg cmd timeout :" + cmd);
                    return "error";
                }
                try
                {
                    msg = substrings[1].Trim();

                    // An echoed name that is not part of cmd is rejected. An empty field 1 always
                    // passes, because every string contains "".
                    if (!cmd.Contains(msg))
                    {
                        Console.WriteLine("ERROR" + cmd + "-" + msg);
                        return "error";
                    }
                    // A reply with fewer than five fields throws IndexOutOfRangeException here,
                    // and the catch returns "error".
                    if (substrings[4].Contains("END") == false)
                        return "error";

                    return substrings[3].Trim();
                }
                catch
                {
                    return "error";
                }
            }
            else
            {
                // Write commands follow the same send, drop the first line and parse the second
                // scheme. The wait is 300 ms, and there are extra rejections for "unknown
                // parameter" and "NOK".
                try
                {
                    while (true)
                    {
                        message = ReadExisting();
                        serialPort1.Write(cmd + "\r");
                        message = "";
                        message = serialPort1.ReadLine();
                        if (message.Contains("usr:") || message.Contains("pswd:"))
                        {
                            UnlockComPort();
                            return "";
                        }

                        Delay(300);

                        message = serialPort1.ReadLine();
                        if (message.Contains("usr:") || message.Contains("pswd:"))
                        {
                            UnlockComPort();
                            return "";
                        }
                        substrings = Regex.Split(message, pattern);

                        if (substrings.Length < 3)
                        {
                            if (counter++ < 3)
                                continue;
                            else
                                return "error";
                        }

                        if (substrings[1].Trim().Contains("para"))
                        {
                            if (counter++ < 3)
                                continue;
                            else
                                return "error";

                        }

                        // This tests the whole line, not field 2 as the read path does.
                        if (message.Contains("unknown parameter"))
                        {
                            if (counter++ < 3)
                                continue;
                            else
                                return "error";

                        }

                        // Any line without "NOK" ends the loop. A line holding "NOK" is resent,
                        // and the fourth failure returns "error".
                        if (message.Contains("NOK") == false)
                        {
                            counter = 0;
                            break;
                        }

                        if (counter++ >= 3)
                            return "error";


                    }

                }
                catch
                {
                    Console.WriteLine("get ps cmd timeout :" + cmd);
                    return "error";
                }
                try
                {
                    msg = substrings[1].Trim();

                    if (!cmd.Contains(msg))
                    {
                        Console.WriteLine("ERROR" + cmd + "-" + msg);
                        return "error";
                    }

                    // The write reply must have at least ten fields. Fewer make this index throw,
                    // and the catch returns "error".
                    if (substrings[9].Contains("END") == false)
                        return "error";

                    // Field 2 is returned here, where the read path uses field 3.
                    return substrings[2].Trim();
                }
                catch
                {
                    return "error";
                }
               
            }

        }

        /// <summary>
        /// Line-based exchange: drain, send cmd, wait 200 ms, drop one line and judge the next. An
        /// accepted answer still needs a carriage return to be followed by a line containing ':'
        /// before it is returned without its '\r' characters.
        /// </summary>
        public string SendCmd_version1_0(string cmd)
        {
            string message = " ";
            int tries = 0;
            int time = 0;

            time = serialPort1.ReadTimeout;
            serialPort1.ReadTimeout = 500;

            // tries runs from 0 to 5, so there are six sends before "error". ReadTimeout is
            // restored on both exits.
            while (tries++ <= 5)
            {
                message = ReadExisting();

                serialPort1.Write(cmd + "\r");

                Delay(200);

                // The first Read is dropped. Because Read returns "error" on timeout, a silent
                // device makes the second line fail the check below, and the loop sends again.
                message = Read();
                message = Read();

                // Any of these markers rejects the line: error (including a timeout), NOK, unknown
                // parameter or para?.
                if (!message.Contains("error") && !message.Contains("NOK") && !message.Contains("unknown parameter") && !message.Contains("para?"))
                {
                    serialPort1.Write("\r");

                    // If the line after the extra carriage return lacks ':', the good answer is
                    // thrown away and cmd is sent again after the pause.
                    if (Read().Contains(":"))
                    {
                        serialPort1.ReadTimeout = time;
                        message = message.Replace("\r", "");
                        return message;
                    }
                }

                Delay(200);
            }

            serialPort1.ReadTimeout = time;
            return "error";
        }

        /// <summary>
        /// Same exchange as SendCmd_version1_0 with a 100 ms wait, run in 6 outer × 6 inner passes,
        /// so cmd can be sent up to 36 times. A line containing "para?" is not rejected here.
        /// ReadTimeout is restored on both exits.
        /// </summary>
        public string sendCmdProgressBar(string cmd)
        {
            string message = " ";
            int tries = 0;
            int counter = 0;
            int time = 0;

            time = serialPort1.ReadTimeout;
            serialPort1.ReadTimeout = 500;


            while (tries++ <= 5)
            {
                message = ReadExisting();

                counter = 0;
                // counter runs from 0 to 5 for six sends per outer pass. The outer pass only
                // drains the port and starts the inner loop again.
                while (counter++ <= 5)
                {
                    serialPort1.Write(cmd + "\r");
                    Delay(100);

                    message = Read();

                    message = Read();
                    // Each send lowers the progress bar by one, up to 36 times in all. ProgressBar
                    // throws ArgumentOutOfRangeException if Value goes below Minimum, so the
                    // caller must leave enough room.
                    progress_readbuffer.Value--;

                    if (!message.Contains("error") && !message.Contains("NOK") && !message.Contains("unknown parameter"))
                    {
                        serialPort1.Write("\r");

                        if (Read().Contains(":"))
                        {
                            serialPort1.ReadTimeout = time;
                            message = message.Replace("\r", "");
                            return message;
                        }
                    }
                }

            }

            serialPort1.ReadTimeout = time;
            return "error";
        }

        /// <summary>
        /// Sends cmd once per outer pass, then reads up to 16 answer pairs before sending again. An
        /// error, NOK or unknown parameter answer, a timeout included, returns "error" at once.
        /// ReadTimeout is restored on every exit.
        /// </summary>
        public string sendCmdProgressBarFLP(string cmd)
        {
            string message = " ";
            int tries = 0;
            int counter = 0;
            int time = 0;

            time = serialPort1.ReadTimeout;
            serialPort1.ReadTimeout = 500;

            while (tries++ <= 5)
            {
                message = ReadExisting();
                counter = 0;
                // Unlike sendCmdProgressBar, cmd is written only here, so the inner loop keeps
                // reading further line pairs from that one send.
                serialPort1.Write(cmd + "\r");
                while (counter++ <= 15)
                {
                    message = Read();

                    message = Read();
                    // Up to 6 × 16 = 96 decrements are possible if answers keep passing the check
                    // but the ':' line never comes, so Value must start at least that far above
                    // Minimum.
                    progress_readbuffer.Value--;

                    if (!message.Contains("error") && !message.Contains("NOK") && !message.Contains("unknown parameter"))
                    {
                        serialPort1.Write("\r");

                        if (Read().Contains(":"))
                        {
                            serialPort1.ReadTimeout = time;
                            message = message.Replace("\r", "");
                            return message;
                        }
                    }
                    else
                    {
                        serialPort1.ReadTimeout = time;
                        return "error";
                    }
                    // Reached only after an accepted answer whose follow-up line lacked ':'. The
                    // loop waits and reads the next pair without resending.
                    Delay(100);
                }
            }

            serialPort1.ReadTimeout = time;
            return "error";
        }

        private void Delay(int ms)
        {
            // Busy-waits ms milliseconds against Environment.TickCount and holds the calling
            // thread the whole time, so the form neither repaints nor handles input during a wait.
            // The int subtraction is unchecked, so the elapsed time stays right when TickCount
            // wraps to negative. For ms ≤ 0 the empty body runs once and returns.
            int tickStart = Environment.TickCount;
            do
            {
            } while (Environment.TickCount - tickStart < ms);
        }

        /// <summary>
        /// Reads the current output mode with "pg ifux". Code 1 shows StromFkt item 0, code 2 shows
        /// item 1, and anything else shows "error". The shown text is then cached in unitData for
        /// saving.
        /// </summary>
        private void getStromFunktion()
        {
            string message = " ";

            message = SendCmd("pg ifux");

            // "1" is tested first, so a reply holding both digits picks item 0. "error" and ""
            // contain neither digit and fall to the last branch.
            if (message.Contains("1"))
            {
                StromFkt.Text = StromFkt.Items[0].ToString();
            }
            else if (message.Contains("2"))
            {
                StromFkt.Text = StromFkt.Items[1].ToString();
            }
            else
            {
                StromFkt.Text = "error";
            }

            // The cached value is the display text, "error" included, so a save after a failed
            // read writes "error" for i_fct.
            unitData.i_fct = StromFkt.Text;
        }

        /// <summary>
        /// Maps the selected item to code 1 ("0-20") or 2 ("4-20") and passes it to
        /// sendParameterUpdate under the key "ifux". Other items send nothing. A null SelectedItem
        /// throws before any test.
        /// </summary>
        private void setStromFunktion()
        {
            string message = " ";

            if (StromFkt.SelectedItem.ToString().Contains("0-20"))
            {
                message = "1";
            }
            else if (StromFkt.SelectedItem.ToString().Contains("4-20"))
            {
                message = "2";
            }
            else
                return;

            sendParameterUpdate("ifux", message);
        }

        /// <summary>
        /// Reads "pg alfx" and maps code 1 to alarmFkt item 0 and code 2 to item 1, or shows
        /// "error", then caches the text in unitData.al_fct.
        /// </summary>
        private void getAlarmFunktion()
        {
            string message = " ";

            message = SendCmd("pg alfx");

            if (message.Contains("1"))
            {
                alarmFkt.Text = alarmFkt.Items[0].ToString();
            }
            else if (message.Contains("2"))
            {
                alarmFkt.Text = alarmFkt.Items[1].ToString();
            }
            else
            {
                alarmFkt.Text = "error";
            }

            unitData.al_fct = alarmFkt.Text;
        }

        /// <summary>
        /// "Permanent" maps to 1 and "Momentary" to 2 under key "alfx". Other items return without
        /// sending.
        /// </summary>
        private void setAlarmFunktion()
        {
            string message = " ";

            if (alarmFkt.SelectedItem.ToString().Contains("Permanent"))
            {
                message = "1";
            }
            else if (alarmFkt.SelectedItem.ToString().Contains("Momentary"))
            {
                message = "2";
            }
            else
                return;

            sendParameterUpdate("alfx", message);
        }

        /// <summary>
        /// Reads "pg lang" and maps codes 1, 2 and 3 to tb_language items 0, 1 and 2, tested in
        /// that order, or shows "error". The text is cached in unitData.language.
        /// </summary>
        private void getLanguage()
        {
            string message = " ";

            message = SendCmd("pg lang");

            if (message.Contains("1"))
            {
                tb_language.Text = tb_language.Items[0].ToString();
            }
            else if (message.Contains("2"))
            {
                tb_language.Text = tb_language.Items[1].ToString();
            }
            else if (message.Contains("3"))
            {
                tb_language.Text = tb_language.Items[2].ToString();
            }

            else
            {
                tb_language.Text = "error";
            }

            unitData.language = tb_language.Text;
        }

        /// <summary>
        /// The item text is matched, not its index: "German" gives 1, "English" gives 2,
        /// "Niederlande" gives 3, and these are sent under key "lang". An item containing none of
        /// these words sends nothing.
        /// </summary>
        private void setLanguage()
        {
            string message = " ";

            if (tb_language.SelectedItem.ToString().Contains("German"))
            {
                message = "1";
            }
            else if (tb_language.SelectedItem.ToString().Contains("English"))
            {
                message = "2";
            }
            else if (tb_language.SelectedItem.ToString().Contains("Niederlande"))
            {
                message = "3";
            }
            else
                return;

            sendParameterUpdate("lang", message);
        }

        /// <summary>
        /// Reads "pg manwarn" and maps code 1 to manWarnung item 0 and code 2 to item 1, or shows
        /// "error", then caches it in unitData.manuelWarnung.
        /// </summary>
        private void getManWarning()
        {
            string message = " ";

            message = SendCmd("pg manwarn");

            if (message.Contains("1"))
            {
                manWarnung.Text = manWarnung.Items[0].ToString();
            }
            else if (message.Contains("2"))
            {
                manWarnung.Text = manWarnung.Items[1].ToString();
            }
            else
            {
                manWarnung.Text = "error";
            }

            unitData.manuelWarnung = manWarnung.Text;
        }

        /// <summary>
        /// "ON" maps to 1 and "OFF" to 2 under key "manwarn". The test is case-sensitive and "ON"
        /// comes first, so an item containing both words sends 1.
        /// </summary>
        private void setManWarning()
        {
            string message = " ";

            if (manWarnung.SelectedItem.ToString().Contains("ON"))
            {
                message = "1";
            }
            else if (manWarnung.SelectedItem.ToString().Contains("OFF"))
            {
                message = "2";
            }
            else
                return;

            sendParameterUpdate("manwarn", message);
        }

        /// <summary>
        /// Reads "pg warcur" and maps code 1 to warStromIndikator item 0 and code 2 to item 1, or
        /// shows "error". The text is cached in unitData.WarningCurrentIndicator.
        /// </summary>
        private void getWarningCurrentIndicator()
        {
            string message = " ";

            message = SendCmd("pg warcur");

            if (message.Contains("1"))
            {
                warStromIndikator.Text = warStromIndikator.Items[0].ToString();
            }
            else if (message.Contains("2"))
            {
                warStromIndikator.Text = warStromIndikator.Items[1].ToString();
            }
            else
            {
                warStromIndikator.Text = "error";
            }

            unitData.WarningCurrentIndicator = warStromIndikator.Text;
        }

        /// <summary>
        /// "ON" maps to 1 and "OFF" to 2 under key "warcur". Other items send nothing.
        /// </summary>
        private void setWarningCurrentIndicator()
        {
            string message = " ";

            if (warStromIndikator.SelectedItem.ToString().Contains("ON"))
            {
                message = "1";
            }
            else if (warStromIndikator.SelectedItem.ToString().Contains("OFF"))
            {
                message = "2";
            }
            else
                return;

            sendParameterUpdate("warcur", message);
        }

        /// <summary>
        /// Reads "pg tcomp" and matches text, not digits: "AUTO" selects item 0 and "MAN" selects
        /// item 1. Display and unitData.tempFunction are updated either way.
        /// </summary>
        private void getTempFunktion()
        {
            string message = " ";

            message = SendCmd("pg tcomp");

            if (message.Contains("AUTO"))
            {
                cB_tempFkt.Text = cB_tempFkt.Items[0].ToString();
                // TempFct records the mode as 1 or 2. On an "error" reply it keeps its earlier
                // value while the box shows "error".
                TempFct = 1;
            }
            else if (message.Contains("MAN"))
            {
                cB_tempFkt.Text = cB_tempFkt.Items[1].ToString();
                TempFct = 2;
            }
            else
            {
                cB_tempFkt.Text = "error";
            }

            unitData.tempFunction = cB_tempFkt.Text;
        }

        /// <summary>
        /// Sends the words "AUTO" or "MAN" themselves as the value under key "tcomp", not a numeric
        /// code.
        /// </summary>
        private void setTempFunktion()
        {
            string message = " ";

            if (cB_tempFkt.SelectedItem.ToString().Contains("AUTO"))
            {
                message = "AUTO";
            }
            else if (cB_tempFkt.SelectedItem.ToString().Contains("MAN"))
            {
                message = "MAN";
            }
            else
                return;

            sendParameterUpdate("tcomp", message);
        }

        /// <summary>
        /// Reads "pg ttype". "PT1000" selects item 1 and "PT100" selects item 0. The result is
        /// cached in unitData.tempSensor.
        /// </summary>
        private void getTempSensor()
        {
            string message = " ";

            message = SendCmd("pg ttype");

            // "PT1000" must be tested first because it contains "PT100". In the other order every
            // PT1000 reply would show item 0.
            if (message.Contains("PT1000"))
            {
                cB_tempSensor.Text = cB_tempSensor.Items[1].ToString();
            }
            else if (message.Contains("PT100"))
            {
                cB_tempSensor.Text = cB_tempSensor.Items[0].ToString();
            }
            else
            {
                cB_tempSensor.Text = "error";
            }

            unitData.tempSensor = cB_tempSensor.Text;
        }

        private void setTempSensor()
        {
            string message = " ";

            // The same containment order applies here: testing "PT100" first would send "PT100"
            // for a PT1000 selection.
            if (cB_tempSensor.SelectedItem.ToString().Contains("PT1000"))
            {
                message = "PT1000";
            }
            else if (cB_tempSensor.SelectedItem.ToString().Contains("PT100"))
            {
                message = "PT100";
            }
            else
                return;

            sendParameterUpdate("ttype", message);
        }


        /// <summary>
        /// Sets the unit labels from unitType and, for type 3, subUnitType. Both fields are set by
        /// UnitType and getLFMeasType, so those must run first for the labels to match the device.
        /// Three strings feed the labels: the measured unit, the slope unit and the offset unit.
        /// </summary>
        private void setEinheit()
        {
            string pH_mV_pH_mV = "";
            string phOrTemp = "";
            string mV_mV_mV = "";

            switch (unitType)
            {
                // Type 1 and any unknown type show pH / mV/pH / mV.
                case 1:
                default:
                    phOrTemp = "pH";
                    pH_mV_pH_mV = "mV/pH";
                    mV_mV_mV = "mV";
                    break;

                // Type 2 shows mV / % / mV.
                case 2:
                    phOrTemp = "mV";
                    pH_mV_pH_mV = "%";
                    mV_mV_mV = "mV";
                    break;

                // Type 3 shows µS for sub-types 1 and 2 and mS otherwise, with "%" and an empty
                // offset unit. Example: subUnitType 2 gives "µS", "%", "".
                case 3:
                    pH_mV_pH_mV = "%";
                    mV_mV_mV = "";

                    switch (subUnitType)
                    {
                        case 1:
                        case 2:
                            phOrTemp = "µS";
                            break;

                        case 3:
                        case 4:
                        default:
                            phOrTemp = "mS";
                            break;

                    }
                    break;

                // Type 4 sets only °C. The slope and offset labels get "" from the initial values.
                case 4:
                    phOrTemp = "°C";
                    break;
            }

            // These six labels take the measured unit. Further down, einheit10/11 also take it,
            // 8/12/13/16/17 take the slope unit, and 9/14/15/18/19 take the offset unit.
            einheit1.Text = phOrTemp;
            einheit2.Text = phOrTemp;
            einheit4.Text = phOrTemp;
            einheit5.Text = phOrTemp;
            einheit6.Text = phOrTemp;
            einheit7.Text = phOrTemp;

            einheit8.Text = pH_mV_pH_mV;

            einheit9.Text = mV_mV_mV;

            einheit10.Text = phOrTemp;
            einheit11.Text = phOrTemp;

            einheit12.Text = pH_mV_pH_mV;
            einheit13.Text = pH_mV_pH_mV;
            einheit16.Text = pH_mV_pH_mV;
            einheit17.Text = pH_mV_pH_mV;

            einheit14.Text = mV_mV_mV;
            einheit15.Text = mV_mV_mV;
            einheit18.Text = mV_mV_mV;
            einheit19.Text = mV_mV_mV;

        }

        /// <summary>
        /// Refills cunittype with six fixed entries (indices 0–5) and maps the "pg typ" reply to
        /// unitType. Codes 1 and 2 become types 1 and 2, code 3 becomes type 4, and code 4 becomes
        /// type 3 after the sub-type is read. A reply matching none of them, such as "error",
        /// leaves unitType and the box text as they were.
        /// </summary>
        private void UnitType()
        {
            string message = " ";
            cunittype.Items.Clear();
            // getLFMeasType indexes items 2–5 of this list, so the order and count here must not
            // change without it.
            cunittype.Items.AddRange(new object[] { "pH",
                                                    "redox",
                                                    "LF-1",
                                                    "LF-2",
                                                    "LF-3",
                                                    "LF-4"});

            // Digits are tested from 1 upward with Contains, so a reply holding several digits
            // takes the lowest.
            message = SendCmd("pg typ");
            if (message.Contains("1"))
            {
                cunittype.Text = cunittype.Items[0].ToString();
                unitType = 1;
                unitData.unittype = cunittype.Text;

            }
            else if (message.Contains("2"))
            {
                cunittype.Text = cunittype.Items[1].ToString();
                unitType = 2;
                unitData.unittype = cunittype.Text;
            }
            else if (message.Contains("3"))
            {
                // Code 3 sets type 4 without touching cunittype.Text or unitData.unittype, and the
                // list has no matching entry.
                unitType = 4;
            }
            else if (message.Contains("4"))
            {

                // The sub-type query has to run before the copy below, because it sets
                // cunittype.Text. If it fails, the copied text is whatever the box showed before.
                getLFMeasType();
                unitType = 3;
                unitData.unittype = cunittype.Text;
            }
        }

        /// <summary>
        /// Reads "pg SUBTYP" and maps codes 1–4 to cunittype items 2–5 and subUnitType 1–4. A reply
        /// with none of these digits changes neither the box nor subUnitType.
        /// </summary>
        private void getLFMeasType()
        {
            string message = " ";

            message = SendCmd("pg SUBTYP");
            if (message.Contains("1"))
            {
                cunittype.Text = cunittype.Items[2].ToString();
                subUnitType = 1;
            }
            else if (message.Contains("2"))
            {
                cunittype.Text = cunittype.Items[3].ToString();
                subUnitType = 2;
            }
            else if (message.Contains("3"))
            {
                cunittype.Text = cunittype.Items[4].ToString();
                subUnitType = 3;
            }
            else if (message.Contains("4"))
            {
                cunittype.Text = cunittype.Items[5].ToString();
                subUnitType = 4;
            }
        }
    }


}
