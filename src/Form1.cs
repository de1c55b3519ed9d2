/*
 * Drives the main configuration window for a serial-attached unit. It lists and opens serial
 * ports, confirms a unit by sending "v\r" and checking the reply, then locks the form to that port
 * and calls download_data. The shared serialPort1 field is replaced on every scan, auto-detect or
 * connect attempt, so the detection helpers all work on whichever port was assigned last.
 * CheckBaudRate tries 115200 then 38400 baud, CheckAutoDetect accepts a unit only if its reported
 * type falls in a fixed range, and setup_form and UnlockComPort switch the UI between connected
 * and disconnected through Form1_ReLoad. A separate menu action fetches a version text over HTTP
 * and compares it with two numeric version fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.IO;

namespace DrasaTo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns true only when the server reports a newer version and the user clicks OK. Every
        /// other outcome returns false after showing a message box or nothing, including network
        /// failure, parse failure and an older server version.
        /// </summary>
        bool CheckForSwUpdate()
        {
            // Splits on semicolon, carriage return, dot and colon, so a reply such as "ver:4.6"
            // becomes ["ver","4","6"], and parts[1] and parts[2] hold major and minor.
            string pattern = @"[;\r.:]";
            string[] parts;
            // Only the request object is built here. No traffic happens until GetResponse, which
            // sits inside the try, so DNS or HTTP failures land in the first catch.
            System.Net.WebRequest request = System.Net.WebRequest.Create("http://www.vendor.example/tools/96muconfversion.txt");
            
            double version_major = 0.0;
            double version_minor = 0.0;
            string answer;

            //get server version
            try
            {
                using (System.Net.WebResponse response = request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            // The whole response body is read as text, but only its first three
                            // split fields are used below.
                            answer = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                // The early return keeps answer from being read when the download failed, because
                // answer is only assigned inside the try.
                System.Windows.Forms.MessageBox.Show("Unable to connect to update server.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            //parse answer
            parts = System.Text.RegularExpressions.Regex.Split(answer, pattern);
            // Parse problems are caught below and reported with the same "unable to connect" text
            // as a network failure. Examples are fewer than three fields
            // (IndexOutOfRangeException) or non-numeric text (FormatException).
            try
            {
                parts[1]=parts[1].Trim();
                // Double.Parse uses the current culture, so the trimmed field must be a plain
                // number in that culture's format.
                version_major = Double.Parse(parts[1]);
                parts[2] = parts[2].Trim();
                version_minor = Double.Parse(parts[2]);

                // Majors are compared first. With PCSW_version 4.0, a server major of 5 prompts at
                // once, whatever the minor is.
                if (PCSW_version < version_major)
                {
                    // OK returns true, which makes toolStripMenuItem1_Click open the download
                    // page. Cancel returns false.
                    if (System.Windows.Forms.MessageBox.Show("Update available." + System.Environment.NewLine + System.Environment.NewLine + "New version: " + version_major.ToString() + "." + version_minor.ToString() + "   " + System.Environment.NewLine + "You are using " + version + System.Environment.NewLine + System.Environment.NewLine + "Open download page?" + System.Environment.NewLine, "INFO", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                        return true;
                    else
                        return false;
                }
                else
                {
                    // Reached when the server major is not higher. A server major of 3 falls to
                    // the final else and returns false with no message at all.
                    if (PCSW_version == version_major)
                    {
                        // Minor is compared only when the majors are equal. Local 4.5 against
                        // server 4.6 prompts, while against 4.5 or 4.4 it reports the latest
                        // version.
                        if (PCSW_versionSub < version_minor)
                        {
                            if (System.Windows.Forms.MessageBox.Show("Update available." + System.Environment.NewLine + System.Environment.NewLine + "New version: " + version_major.ToString() + "." + version_minor.ToString() + "   " + System.Environment.NewLine + "You are using " + version + System.Environment.NewLine + System.Environment.NewLine + "Open download page?" + System.Environment.NewLine, "INFO", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                                return true;
                            else
                                return false;
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("You are using the latest version." + System.Environment.NewLine + System.Environment.NewLine + "You are using " + version, "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                    }
                    else
                        return false;
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Unable to connect to update server.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

        /// <summary>
        /// Menu handler that opens the download page only after CheckForSwUpdate has found a newer
        /// version and the user confirmed the prompt.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (CheckForSwUpdate() == true)
            {
                try
                {
                    // Relies on the shell to open a bare address in the default browser. A
                    // Win32Exception switches to the fallback below.
                    System.Diagnostics.Process.Start("http://www.vendor.example/96mu-conf/");
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // Mono opens no address given alone; xdg-open hands it to the desktop's browser.
                    System.Diagnostics.Process.Start("xdg-open", "http://www.vendor.example/96mu-conf/");
                }
            }

        }


        /// <summary>
        /// Numeric version compared by CheckForSwUpdate. The text the user sees comes from the
        /// separate constant version, so both must be changed together for the status bar and the
        /// update check to agree.
        /// </summary>
        private double PCSW_version = 4.0;
        private double PCSW_versionSub = 5.0;

        // device addresses
        private const int Device_ph = 1;
        private const int Device_redox = 2;
        private const int Device_LF = 3;
        private const int Device_Temp = 4;

        // konstanten
        private const int MODE_AUTO = 1;
        private const int MODE_MAN = 2;
        private const int ZERO = 0;
        /// <summary>
        /// Shown in the status strip by the constructor and Form1_ReLoad, and included in the
        /// update-check messages.
        /// </summary>
        private const string version = "Version: 4.5    ";

        // props
        private unit_info unitData;
        private flp_info FLPData;
        /// <summary>
        /// Set true by CheckAutoDetect once a version reply parses, and by setup_form. Cleared by
        /// GetDeviceID after every scan probe and by UnlockComPort, so after a scan the form is
        /// marked as not connected.
        /// </summary>
        private bool UnitConnected;
        private bool tabsEnabled;
        private int unitType;
        private int subUnitType;
        private int adapterType;
        /// <summary>
        /// Cleared by Form1_ReLoad on every reset of the form.
        /// </summary>
        private bool downloadHappened;
        private bool unitNeedReset;
        private int HWTempOption;
        private int TempFct = 2;
        private int TypID;
        /// <summary>
        /// Set by CheckAutoDetect from the unit's reported major version: true from 10.0 upward,
        /// which is also when "ps syntax on" is sent.
        /// </summary>
        private bool NewAccessMethode;
        /// <summary>
        /// Written by CheckAutoDetect_variableBaudRate and read by CheckBaudRate to decide whether
        /// to retry at 38400. It can be true while the probe itself returned false, as on the
        /// "error" reply.
        /// </summary>
        private bool BaudRateDetected;
        /// <summary>
        /// Counts exceptions in CheckAutoDetect across calls and is reset to 0 only on a successful
        /// detection. Once it passes 10, every later exception ends detection with false.
        /// </summary>
        private int aliveCounter;
        private bool Option_TempHw;

        // controls
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Replaced by a new SerialPort in b_scan_Click, CheckBaudRate and autoDetect_Click. Every
        /// probe and command goes through whichever instance was assigned last.
        /// </summary>
        private SerialPort serialPort1;
        private Button autoDetect;
        private GroupBox gbConfig;
        private Label label2;
        private Button ComConnect;
        private ComboBox cbPort;
        private Button unlock_com_port;
        private Button buttonUpload;
        private Button b_download;
        private GroupBox groupBox1;
        private MaskedTextBox usrtxt;
        private Label label9;
        private MaskedTextBox seriennr;
        private Label label5;
        private Label label4;
        private MaskedTextBox swversion;
        private Label label3;
        private Label label1;
        private TabControl tabControl1;
        private TabPage tabPage2;
        private GroupBox groupBox7;
        private MaskedTextBox tb_temp;
        private MaskedTextBox tb_cal1;
        private MaskedTextBox tb_cal2;
        private Label label26;
        private Label label27;
        private Label label28;
        private GroupBox groupBox10;
        private MaskedTextBox tb_altime;
        private Label label29;
        private Label label33;
        private GroupBox groupBox11;
        private MaskedTextBox tb_grad_akt;
        private MaskedTextBox tb_offset_akt;
        private Label label32;
        private Label label34;
        private GroupBox groupBox8;
        private MaskedTextBox tb_ib;
        private MaskedTextBox tb_ie;
        private Label label14;
        private Label label15;
        private GroupBox groupBox5;
        private MaskedTextBox tb_impulsdauer;
        private MaskedTextBox tb_pp2;
        private MaskedTextBox tb_sp1;
        private MaskedTextBox tb_pp1;
        private MaskedTextBox tb_sp2;
        private Label label17;
        private Label label45;
        private Label label20;
        private Label label25;
        private Label label24;
        private TabPage tabPage3;
        private Button getErrorLog;
        private ListBox errorLogBox;
        private Button buttonSaveErrorLog;
        private Label label6;
        private ComboBox StromFkt;
        private ComboBox alarmFkt;
        private MaskedTextBox tb_cycles;
        private Label label7;
        private ComboBox tb_language;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openConfigurationToolStripMenuItem;
        private ToolStripMenuItem saveConfigAsToolStripMenuItem;
        private ToolStripMenuItem infoToolStripMenuItem;
        private ComboBox intensity;
        private Label label8;
        private PictureBox pictureBox2;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel_version;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel_configFile;
        private ToolStripStatusLabel toolStripStatusLabel_rx_log;
        private ToolStripStatusLabel toolStripStatusLabel_adaptertype;
        private Label label10;
        private ProgressBar progress_readbuffer;
        private MaskedTextBox tb_tc;
        private Label label30;
        private ComboBox cunittype;
        private ComboBox manWarnung;
        private Label label31;
        private Label label35;
        private Label einheit2;
        private Label einheit1;
        private Label label43;
        private Label einheit9;
        private Label einheit8;
        private Label label49;
        private Label einheit11;
        private Label einheit10;
        private Label label41;
        private Label einheit7;
        private Label einheit6;
        private Label einheit5;
        private Label einheit4;
        private Button BTsetToDefault;
        private MaskedTextBox fmserial;
        private Label label36;
        private MaskedTextBox cmserial;
        private Label label22;
        private ComboBox warStromIndikator;
        private Label label37;
        private Label label38;
        private ComboBox daylight;
        private Label label39;
        private TabPage tabPage1;
        private Label label46;
        private Label label44;
        private Label label42;
        private Label label40;
        private MaskedTextBox maskedTextBox32;
        private MaskedTextBox maskedTextBox33;
        private MaskedTextBox maskedTextBox34;
        private MaskedTextBox maskedTextBox35;
        private MaskedTextBox maskedTextBox36;
        private MaskedTextBox maskedTextBox37;
        private MaskedTextBox maskedTextBox38;
        private MaskedTextBox maskedTextBox39;
        private MaskedTextBox maskedTextBox40;
        private MaskedTextBox maskedTextBox28;
        private MaskedTextBox maskedTextBox29;
        private MaskedTextBox maskedTextBox30;
        private MaskedTextBox maskedTextBox31;
        private MaskedTextBox maskedTextBox21;
        private MaskedTextBox maskedTextBox22;
        private MaskedTextBox maskedTextBox23;
        private MaskedTextBox maskedTextBox24;
        private MaskedTextBox maskedTextBox25;
        private MaskedTextBox maskedTextBox26;
        private MaskedTextBox maskedTextBox27;
        private MaskedTextBox maskedTextBox11;
        private MaskedTextBox maskedTextBox12;
        private MaskedTextBox maskedTextBox13;
        private MaskedTextBox maskedTextBox14;
        private MaskedTextBox maskedTextBox15;
        private MaskedTextBox maskedTextBox16;
        private MaskedTextBox maskedTextBox17;
        private MaskedTextBox maskedTextBox18;
        private MaskedTextBox maskedTextBox19;
        private MaskedTextBox maskedTextBox9;
        private MaskedTextBox maskedTextBox10;
        private MaskedTextBox maskedTextBox8;
        private MaskedTextBox maskedTextBox7;
        private MaskedTextBox maskedTextBox6;
        private MaskedTextBox maskedTextBox5;
        private MaskedTextBox maskedTextBox4;
        private MaskedTextBox maskedTextBox3;
        private MaskedTextBox maskedTextBox2;
        private MaskedTextBox maskedTextBox1;
        private ToolStripMenuItem openFLPToolStripMenuItem;
        private ToolStripMenuItem saveFLPToolStripMenuItem;
        private Button flp_upload;
        private Button flp_download;
        private Label label48;
        private Label label47;
        private Label label66;
        private Label label67;
        private Label label68;
        private Label label69;
        private Label label60;
        private Label label61;
        private Label label62;
        private Label label63;
        private Label label64;
        private Label label55;
        private Label label56;
        private Label label57;
        private Label label58;
        private Label label59;
        private Label label54;
        private Label label53;
        private Label label52;
        private Label label51;
        private Label label50;
        private Label label65;
        private Label label70;
        private Label label71;
        private Label label72;
        private Label label73;
        private Label label74;
        private Label label79;
        private Label label80;
        private Label label88;
        private Label label75;
        private Label label76;
        private Label label77;
        private Label label78;
        private Label label81;
        private Label label82;
        private Label label83;
        private Label label84;
        private Label label85;
        private Label label86;
        private Label label87;
        private TabPage tabPage4;
        private GroupBox groupBox4;
        private Button butDebug_oem;
        private Button butDebug_debug;
        private Button butDebug_config;
        private Label label89;
        private MaskedTextBox maskedTextBox41;
        private Label label94;
        private Label label91;
        private MaskedTextBox mB_tempOffset;
        private ComboBox cB_tempSensor;
        private Label label93;
        private Label label90;
        private ComboBox cB_tempFkt;
        private TabPage tabPage5;
        private TabPage tabPage6;
        private GroupBox groupBox6;
        private ComboBox opModeStart;
        private Label label95;
        private GroupBox groupBox3;
        private Label einheit19;
        private Label einheit18;
        private Label einheit17;
        private Label einheit16;
        private MaskedTextBox boxErrOffsetMin;
        private MaskedTextBox boxErrOffsetMax;
        private Label label18;
        private Label label19;
        private MaskedTextBox boxErrSteigungMin;
        private MaskedTextBox boxErrSteigungMax;
        private Label label21;
        private Label label23;
        private GroupBox groupBox2;
        private Label einheit15;
        private Label einheit14;
        private Label einheit13;
        private Label einheit12;
        private MaskedTextBox boxWarOffsetMin;
        private MaskedTextBox boxWarOffsetMax;
        private Label label11;
        private Label label16;
        private MaskedTextBox boxWarSteigungMin;
        private MaskedTextBox boxWarSteigungMax;
        private Label label12;
        private Label label13;
        private Button b_scan;
        private Button getErrorLog100;
        private Button SyncSysTime1;
        private MaskedTextBox time_96mu;
        private MaskedTextBox windowsTime;
        private Label label111;
        private Label label112;
        private MaskedTextBox ResetToDefaultState;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private Button getErrorLog20;
        private Button importAnalyzeLog;

        // constructor ////////////////////////////////////////////////////////

        public Form1()
        {
            // Must run first, because every line below touches controls it creates.
            InitializeComponent();
            this.toolStripStatusLabel_version.Text = version;
            progress_readbuffer.Minimum = 0;
            // Progress bar range 0 to 150. Form1_ReLoad resets it the same way.
            progress_readbuffer.Maximum = 150;
            progress_readbuffer.Value = 0;
            // All six tab pages are detached from tabControl1, so the window opens with none of
            // them shown.
            tabControl1.TabPages.Remove(this.tabPage1);
            tabControl1.TabPages.Remove(this.tabPage3);
            tabControl1.TabPages.Remove(this.tabPage4);
            tabControl1.TabPages.Remove(this.tabPage5);
            tabControl1.TabPages.Remove(this.tabPage2);
            tabControl1.TabPages.Remove(this.tabPage6);
            this.openFLPToolStripMenuItem.Enabled = false;
            this.openFLPToolStripMenuItem.Visible = false;
            this.saveFLPToolStripMenuItem.Enabled = false;
            this.saveFLPToolStripMenuItem.Visible = false;
            // The temperature sensor controls start disabled, and Form1_ReLoad does not touch
            // them.
            this.label90.Enabled = false;
            this.label91.Enabled = false;
            this.label93.Enabled = false;
            this.label94.Enabled = false;
            this.cB_tempSensor.Enabled = false;
            this.cB_tempFkt.Enabled = false;
            this.mB_tempOffset.Enabled = false;
            this.errorLogBox.Items.Clear();
        }

        /// <summary>
        /// Returns the form to its disconnected look. It resets the status labels, progress bar,
        /// tabs, FLP menu items, download and upload buttons and identity fields, and clears
        /// downloadHappened. UnlockComPort and setup_form both call it first, so any state a new
        /// connection needs must be set after this call.
        /// </summary>
        private void Form1_ReLoad()
        {
            this.toolStripStatusLabel_version.Text = version;  
            this.toolStripStatusLabel_adaptertype.Text = "";  
            this.progress_readbuffer.Minimum = 0;
            this.progress_readbuffer.Maximum = 150;
            this.progress_readbuffer.Value = 0;
            this.tabControl1.TabPages.Remove(this.tabPage1);
            this.tabControl1.TabPages.Remove(this.tabPage2);
            this.tabControl1.TabPages.Remove(this.tabPage3);
            this.tabControl1.TabPages.Remove(this.tabPage4);
            this.tabControl1.TabPages.Remove(this.tabPage5);
            this.tabControl1.TabPages.Remove(this.tabPage6);
            this.openFLPToolStripMenuItem.Enabled = false;
            this.openFLPToolStripMenuItem.Visible = false;
            this.saveFLPToolStripMenuItem.Enabled = false;
            this.saveFLPToolStripMenuItem.Visible = false;
            this.b_download.Enabled = false;
            this.buttonUpload.Enabled = false;
            this.downloadHappened = false;
            this.cunittype.Enabled = false;
            this.tb_language.Enabled = false;
            // groupBox5 and its labels are forced visible again and the extra serial-number fields
            // hidden, undoing whatever a previous unit's data changed.
            this.groupBox5.Visible = true;
            this.label29.Visible = true;
            this.label33.Visible = true;
            this.label31.Visible = true;

            this.cmserial.Visible = false;
            this.fmserial.Visible = false;
            this.label22.Visible = false;
            this.label36.Visible = false;

            this.seriennr.Text = "";
            this.cmserial.Text = "";
            this.fmserial.Text = "";
            this.swversion.Text = "";
            this.usrtxt.Text = "";
            this.cunittype.Text = "";
            this.tb_language.Text = "";
            this.errorLogBox.Items.Clear();
        }

        /// <summary>
        /// Fills cbPort with the current port names and selects the first. With no ports, Items[0]
        /// throws ArgumentOutOfRangeException, which is only written to the console and leaves the
        /// box empty.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                foreach (string s in SerialPort.GetPortNames())
                {
                    cbPort.Items.Add(s);
                }
                cbPort.Text = cbPort.Items[0].ToString();
            }
            catch (System.Exception e2)
            {
                System.Console.WriteLine("Exception: {0}", e2.Message);
            }
        }

        /// <summary>
        /// Rebuilds the port list, then probes each port at 115200 baud. Every port where
        /// GetDeviceID recognises a unit gets its entry replaced by the port name, a dash and a
        /// space, and the returned ID. Connection controls are hidden during the scan and shown
        /// again at the end.
        /// </summary>
        private void b_scan_Click(object sender, EventArgs e)
        {
            string b = "";
            int idx = 0;

            this.ComConnect.Visible = false;
            this.cbPort.Visible     = false;
            this.cbPort.Refresh();
            this.autoDetect.Visible = false;
            // Cleared first so entries from Form1_Load or an earlier scan do not remain next to
            // the new ones.
            this.cbPort.Items.Clear();

            try
            {
                foreach (string s in SerialPort.GetPortNames())
                {
                    cbPort.Items.Add(s);
                    this.label2.Text = "scanning...";
                    this.label2.Refresh();
                }
                // With no ports this throws as in Form1_Load and is logged as Exception1, and the
                // probe loop below then has nothing to do.
                cbPort.Text = cbPort.Items[0].ToString();
            }
            catch (Exception)
            {
                System.Console.WriteLine("Exception1");
            }

            // GetPortNames is read a second time. A port missing from the first listing makes
            // IndexOf return -1, so RemoveAt throws and Exception3 is logged instead of
            // relabelling.
            foreach (string s in SerialPort.GetPortNames())
            {
                serialPort1 = new SerialPort(s, 115200);
                this.label2.Text = "scanning..." + s;
                this.label2.Refresh();
                // Short 50 ms timeouts keep a silent port from stalling the scan. GetDeviceID
                // raises ReadTimeout only around its serial-number request.
                serialPort1.ReadTimeout = 50;
                serialPort1.WriteTimeout = 50;
                System.Console.WriteLine(s);
                // A port that fails to open is only logged, and the IsOpen check below then skips
                // it.
                if (!serialPort1.IsOpen)
                {
                    try
                    {
                        System.Console.WriteLine("open " + s);
                        serialPort1.Open();
                        System.Console.WriteLine("open done");
                    }
                    catch (Exception e1)
                    {
                        System.Console.WriteLine("exception2");
                    }
                }
                if (serialPort1.IsOpen)
                {
                    b = GetDeviceID();
                    // GetDeviceID returns the literal "false" when detection fails, so any other
                    // string is treated as an ID.
                    if (!b.Contains("false"))
                    {
                        System.Console.WriteLine("got false");
                        try
                        {
                            idx = cbPort.Items.IndexOf(serialPort1.PortName.ToString());
                            cbPort.Items.RemoveAt(idx);
                            // The labelled entry is inserted at the same index, so the list keeps
                            // its original port order.
                            cbPort.Items.Insert(idx, serialPort1.PortName.ToString() + "- " + b);
                        }
                        catch
                        {
                            System.Console.WriteLine("Exception3");
                        }
                    }
                    // The probed port is closed before the next one is tried.
                    serialPort1.Close();
                }
            }

            // Selects the first entry, which may now be a labelled "port- ID" string.
            // CheckBaudRate strips that tail before opening.
            if (cbPort.Items.Count > 0)
            {
                cbPort.Text = cbPort.Items[0].ToString();
            }

            this.autoDetect.Visible = true;
            this.ComConnect.Visible = true;
            this.cbPort.Visible     = true;
            this.label2.Text        = "Port:";
        }

        /// <summary>
        /// Connects to the port named in cbPort. CheckBaudRate opens the port and finds a working
        /// baud rate, then CheckAutoDetect confirms the unit before setup_form locks the form to
        /// it.
        /// </summary>
        private void ComConnect_Click(object sender, EventArgs e)
        {
            // Connect button is clicked
            // Connect to the device using cbPort ("COMX")

            if (!CheckBaudRate(this.cbPort.Text))
            {
                // Resets the form. The port is closed there only if CheckBaudRate left it open.
                UnlockComPort();
                MessageBox.Show("Could not connect, please check connection!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (serialPort1.IsOpen)
            {
                // A second check is needed because CheckBaudRate only looks for a recognised
                // reply. CheckAutoDetect also parses the version, switches syntax for newer units
                // and checks the type range.
                if (!CheckAutoDetect())
                {
                    serialPort1.Close();
                    MessageBox.Show("Could not connect, please check connection!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                setup_form();
            }
        }

        private void unlock_com_port_Click_1(object sender, EventArgs e)
        {
            // Disconnect button is clicked!
            UnlockComPort();
        }

        /// <summary>
        /// Puts the window back into the disconnected state on top of Form1_ReLoad: connection
        /// controls reappear, the group box turns grey, and the port is closed in the background.
        /// </summary>
        private void UnlockComPort()
        {
            Form1_ReLoad();
            this.unlock_com_port.Visible = false;
            this.autoDetect.Visible = true;
            this.ComConnect.Visible = true;
            this.b_scan.Visible = true;
            this.cbPort.Visible = true;
            this.label2.Text = "Port:";
            this.UnitConnected = false;
            gbConfig.BackColor = System.Drawing.Color.Gainsboro;

            this.b_download.Enabled = false;
            this.buttonUpload.Enabled = false;
            this.tabsEnabled = false;

            if (serialPort1.IsOpen)
            {
                try
                {
                    // Close runs on a new thread, so this method returns without waiting for the
                    // port to close. Errors are reported by CloseSerialOnExit, not here.
                    Thread closeSerial = new Thread(CloseSerialOnExit);
                    closeSerial.Start();
                }
                catch (Exception e3)
                {
                }
            }
        }

        /// <summary>
        /// Thread body started by UnlockComPort. If Close throws, the exception text is shown in a
        /// message box.
        /// </summary>
        private void CloseSerialOnExit()
        {
            try
            {
                this.serialPort1.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private void NowClose(object sender, EventArgs e)
        {
            Close();
        }

        private bool CheckBaudRate(string SerialPortName)
        {
            bool ret = false;
            string SerialPort = "";

            // Passes the dash that b_scan_Click puts between the port name and the device ID, so a
            // labelled list entry can be used as a port name.
            SerialPort = RemoveTailString(SerialPortName, "-");
            serialPort1 = new SerialPort(SerialPort, 115200);
            if (!serialPort1.IsOpen)
            {
                try
                {
                    serialPort1.Open();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                // Reached only if the newly constructed port already reports open. It returns
                // without probing.
                return false;   //might never happen
            }

            ret = CheckAutoDetect_variableBaudRate();
            // BaudRateDetected, not ret, decides whether to retry. An "error" reply sets it true
            // with ret false, so 38400 is not tried and false is returned with the port still open
            // for the caller to close.
            if (!BaudRateDetected)
            {
                serialPort1.Close();
                // The old port is closed before the new instance on the same name is opened,
                // otherwise Open would fail with the port in use.
                serialPort1 = new SerialPort(SerialPort, 38400);
                if (!serialPort1.IsOpen)
                {
                    try
                    {
                        serialPort1.Open();
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;   //might never happen
                }
                ret = CheckAutoDetect_variableBaudRate();
                if (!BaudRateDetected)
                {
                    serialPort1.Close();
                    return false;
                }
            }

            // Reaching here means a rate was detected, and serialPort1 stays open at that rate for
            // the caller.
            return ret;
        }


        /// <summary>
        /// Sends "v\r" up to four times (i from 0 to 3) and treats a reply containing SWVersion,
        /// usr or pswd as proof the baud rate works. An empty reply after the read loop ends the
        /// probe at once, so retries happen only when text arrives that matches none of the
        /// markers.
        /// </summary>
        private bool CheckAutoDetect_variableBaudRate()
        {
            string buffer = " ";
            int i = 0;
            int i1 = 0;


            //write and read v command
            while (i++ <= 3)
            {
                try
                {
                    // This result is overwritten before it is checked. A TimeoutException from
                    // this read or the write ends the probe with BaudRateDetected false.
                    buffer = ReadExisting();
                    serialPort1.Write("v\r");
                    Delay(500);
                }
                catch (TimeoutException)
                {
                    BaudRateDetected = false;
                    return false;
                }

                // Each attempt waits 1.5 s in total before its first read.
                Delay(500);

                Delay(500);
                // i1 is not reset between attempts. The first attempt reads up to four times, 200
                // ms apart, and later attempts read once.
                do
                {
                    buffer = ReadExisting();
                    Delay(200);
                    if (buffer.Length != 0)
                        break;
                } while (i1++ <= 2);
                if (buffer.Length == 0)
                {
                    BaudRateDetected = false;
                    return false;
                }

                if (buffer.Contains("SWVersion"))
                {
                    BaudRateDetected = true;
                    return (true);
                }
                if (buffer.Contains("usr"))
                {
                    BaudRateDetected = true;
                    return (true);
                }
                if (buffer.Contains("pswd"))
                {
                    BaudRateDetected = true;
                    return (true);
                }
                // Sets BaudRateDetected but returns false, so CheckBaudRate stops trying other
                // rates and the connection fails after the message.
                if (buffer.Contains("error"))
                {
                    MessageBox.Show("Too many wrong logins! Login blocked for 10seconds.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    BaudRateDetected = true;
                    return (false);
                }
            }
            BaudRateDetected = false;
            return (false);
        }



        /// <summary>
        /// Probe used by b_scan_Click. After CheckAutoDetect succeeds it sends "pg serial" with a 5
        /// s read timeout and returns a fixed prefix plus the reply; otherwise it returns the
        /// string "false". UnitConnected is cleared either way.
        /// </summary>
        private string GetDeviceID()
        {

            if (CheckAutoDetect())
            {
                serialPort1.ReadTimeout = 5000;
                string s = SendCmd("pg serial");
                // Set to 500 ms afterwards, not back to the 50 ms that b_scan_Click chose.
                serialPort1.ReadTimeout = 500;
                UnitConnected = false;
                return "96mu-" + s;
            }
            UnitConnected = false;
            return ("false");
        }

        /// <summary>
        /// Sends "v\r" up to six times (i from 0 to 5) on the already open serialPort1, waiting 200
        /// ms before each read. An empty reply returns false at once. A SWVersion reply is split
        /// like the server answer and its third field parsed as the major version:
        /// "v\rSWVersion:10.2" gives ["v","SWVersion","10","2"] and 10. GetTypID then runs, and
        /// only TypID 17 to 22 is accepted.
        /// </summary>
        private bool CheckAutoDetect()
        {
            string buffer = " ";
            int i = 0;
            string pattern = @"[;\r.:]";
            string[] parts;
            double version_major = 0.0;

            //write and read v command
            while (i++ <= 5)
            {
                try
                {
                    serialPort1.Write("v\r");
                    Delay(200);
                    buffer = ReadExisting();   //If Length==0 then there might be something wrong. Exception would thow the program otherwise.
                    if (buffer.Length == 0)       //sometimes the buffer is empty...
                        return (false);

                    if (buffer.Contains("SWVersion"))
                    {
                        parts = System.Text.RegularExpressions.Regex.Split(buffer, pattern);
                        try
                        {
                            parts[2] = parts[2].Trim();
                            version_major = Double.Parse(parts[2]);
                        }
                        catch
                        {
                            System.Console.WriteLine("error: " + parts[0] + " - " + buffer );
                            return false;
                        }

                        // From major 10.0 the unit is sent "ps syntax on" and NewAccessMethode is
                        // set; below that it is cleared.
                        if (version_major >= 10.0)
                        {
                            UnitConnected = true;
                            SendCmd("ps syntax on");
                            NewAccessMethode = true;
                        }
                        else
                            NewAccessMethode = false;



                        // Set before GetTypID, so that call runs with the flag true. It is cleared
                        // again if the type is out of range.
                        UnitConnected = true;
                        GetTypID();

                        if (TypID >= 17 && TypID <= 22)
                        {
                            aliveCounter = 0;
                            return (true);
                        }
                        // An out-of-range type returns false at once, without the remaining
                        // attempts.
                        UnitConnected = false;
                        return (false);
                    }
                }
                catch
                {
                    // Exceptions from writing, reading, parsing or GetTypID land here. The loop
                    // goes on until six attempts pass or aliveCounter, which carries over between
                    // calls, exceeds 10.
                    if (aliveCounter++ > 10)
                        return false;
                }
            }
            return (false);
        }

        /// <summary>
        /// Polls for a SWVersion reply up to 21 times, 200 ms apart, about 4.2 s of waiting. Unlike
        /// CheckAutoDetect it keeps going on empty replies and checks neither version nor type.
        /// Only a TimeoutException from Write is swallowed.
        /// </summary>
        private bool checkAutoDetectAfterReset()
        {
            string buffer = " ";
            int i =0;
            //write and read v command
            while (i++ <= 20)
            {
                try
                {
                    serialPort1.Write("v\r");
                }
                catch (TimeoutException) { };
                Delay(200);
                buffer = ReadExisting();   //If Length==0 then there might be something wrong. Exception would thow the program otherwise.
                if (buffer.Contains("SWVersion"))
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// Tries every port at 115200 baud only, with 500 ms timeouts, and locks the form to the
        /// first port where CheckAutoDetect succeeds. Ports that fail are closed. If none passes,
        /// an error is shown and the controls are restored.
        /// </summary>
        private void autoDetect_Click(object sender, EventArgs e)
        {
            this.label2.Text = "connecting...";
            this.label2.Refresh();
            this.ComConnect.Visible = false;
            this.cbPort.Visible = false;
            foreach (string s in SerialPort.GetPortNames())
            {
                serialPort1 = new SerialPort(s, 115200);
                serialPort1.ReadTimeout = 500;
                serialPort1.WriteTimeout = 500;
                if (!serialPort1.IsOpen)
                {
                    try
                    {
                        serialPort1.Open();
                    }
                    catch (Exception)
                    {

                    }
                }
                this.label2.Text = "checking Port: " + serialPort1.PortName.ToString();
                this.label2.Refresh();
                if (serialPort1.IsOpen)
                {
                    // The first matching port wins. Ports later in the list are never opened.
                    if (CheckAutoDetect())
                    {
                        setup_form();
                        return;
                    }
                    else
                    {
                        this.serialPort1.Close();
                    }
                }
            }
            // The button shows "failed" while the message box is open, then gets its label back.
            this.autoDetect.Text = "failed";
            this.UnitConnected = false;
            MessageBox.Show("Could not connect, please check connection!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.ComConnect.Visible = true;
            this.cbPort.Visible = true;
            this.autoDetect.Visible = true;
            this.label2.Text = "Port:";
            this.autoDetect.Text = "auto detect";
            return;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Releases the port when the window closes, so it can be opened again.
            if (serialPort1.IsOpen)
            {
                serialPort1.Close();
            }
        }

        /// <summary>
        /// Switches the UI to connected. After Form1_ReLoad clears everything, it shows the port as
        /// locked, enables the download and upload buttons and sets UnitConnected. download_data
        /// runs last, with that state already in place.
        /// </summary>
        private void setup_form()
        {
            Form1_ReLoad();
            this.b_scan.Visible = false;
            this.ComConnect.Visible = false;
            this.cbPort.Visible = false;
            // Shows the bare PortName of the open port, not the labelled list entry.
            this.label2.Text = "Port locked to: " + serialPort1.PortName.ToString();
            this.label2.Refresh();
            this.unlock_com_port.Visible = true;
            UnitConnected = true;
            this.autoDetect.Visible = false;
            gbConfig.BackColor = System.Drawing.Color.SpringGreen;
            gbConfig.Refresh();
            this.b_download.Enabled = true;
            this.buttonUpload.Enabled = true;

            download_data();
        }
    }
}
