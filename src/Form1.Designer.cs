namespace DrasaTo
{
    partial class Form1
    {
        /// <summary>
        /// Creates every control, lays it out, fills the fixed lists and wires the events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.autoDetect = new System.Windows.Forms.Button();
            this.gbConfig = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ComConnect = new System.Windows.Forms.Button();
            this.cbPort = new System.Windows.Forms.ComboBox();
            this.unlock_com_port = new System.Windows.Forms.Button();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.b_download = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.usrtxt = new System.Windows.Forms.MaskedTextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.seriennr = new System.Windows.Forms.MaskedTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.swversion = new System.Windows.Forms.MaskedTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.tb_temp = new System.Windows.Forms.MaskedTextBox();
            this.tb_cal1 = new System.Windows.Forms.MaskedTextBox();
            this.tb_cal2 = new System.Windows.Forms.MaskedTextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.tb_altime = new System.Windows.Forms.MaskedTextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.tb_grad_akt = new System.Windows.Forms.MaskedTextBox();
            this.tb_offset_akt = new System.Windows.Forms.MaskedTextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.tb_ib = new System.Windows.Forms.MaskedTextBox();
            this.tb_ie = new System.Windows.Forms.MaskedTextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.tb_impulsdauer = new System.Windows.Forms.MaskedTextBox();
            this.tb_pp2 = new System.Windows.Forms.MaskedTextBox();
            this.tb_sp1 = new System.Windows.Forms.MaskedTextBox();
            this.tb_pp1 = new System.Windows.Forms.MaskedTextBox();
            this.tb_sp2 = new System.Windows.Forms.MaskedTextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label45 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.getErrorLog = new System.Windows.Forms.Button();
            this.errorLogBox = new System.Windows.Forms.ListBox();
            this.buttonSaveErrorLog = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.StromFkt = new System.Windows.Forms.ComboBox();
            this.alarmFkt = new System.Windows.Forms.ComboBox();
            this.tb_cycles = new System.Windows.Forms.MaskedTextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tb_language = new System.Windows.Forms.ComboBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveConfigAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.intensity = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_version = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_configFile = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_rx_log = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_adaptertype = new System.Windows.Forms.ToolStripStatusLabel();
            this.label10 = new System.Windows.Forms.Label();
            this.progress_readbuffer = new System.Windows.Forms.ProgressBar();
            this.tb_tc = new System.Windows.Forms.MaskedTextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.cunittype = new System.Windows.Forms.ComboBox();
            this.manWarnung = new System.Windows.Forms.ComboBox();
            this.label31 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.einheit2 = new System.Windows.Forms.Label();
            this.einheit1 = new System.Windows.Forms.Label();
            this.label43 = new System.Windows.Forms.Label();
            this.einheit9 = new System.Windows.Forms.Label();
            this.einheit8 = new System.Windows.Forms.Label();
            this.label49 = new System.Windows.Forms.Label();
            this.einheit11 = new System.Windows.Forms.Label();
            this.einheit10 = new System.Windows.Forms.Label();
            this.label41 = new System.Windows.Forms.Label();
            this.einheit7 = new System.Windows.Forms.Label();
            this.einheit6 = new System.Windows.Forms.Label();
            this.einheit5 = new System.Windows.Forms.Label();
            this.einheit4 = new System.Windows.Forms.Label();
            this.BTsetToDefault = new System.Windows.Forms.Button();
            this.fmserial = new System.Windows.Forms.MaskedTextBox();
            this.label36 = new System.Windows.Forms.Label();
            this.cmserial = new System.Windows.Forms.MaskedTextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.warStromIndikator = new System.Windows.Forms.ComboBox();
            this.label37 = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.daylight = new System.Windows.Forms.ComboBox();
            this.label39 = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.label46 = new System.Windows.Forms.Label();
            this.label44 = new System.Windows.Forms.Label();
            this.label42 = new System.Windows.Forms.Label();
            this.label40 = new System.Windows.Forms.Label();
            this.maskedTextBox32 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox33 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox34 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox35 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox36 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox37 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox38 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox39 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox40 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox28 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox29 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox30 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox31 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox21 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox22 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox23 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox24 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox25 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox26 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox27 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox11 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox12 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox13 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox14 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox15 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox16 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox17 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox18 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox19 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox9 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox10 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox8 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox7 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox6 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox5 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox4 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox3 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox2 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox1 = new System.Windows.Forms.MaskedTextBox();
            this.openFLPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFLPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flp_upload = new System.Windows.Forms.Button();
            this.flp_download = new System.Windows.Forms.Button();
            this.label48 = new System.Windows.Forms.Label();
            this.label47 = new System.Windows.Forms.Label();
            this.label66 = new System.Windows.Forms.Label();
            this.label67 = new System.Windows.Forms.Label();
            this.label68 = new System.Windows.Forms.Label();
            this.label69 = new System.Windows.Forms.Label();
            this.label60 = new System.Windows.Forms.Label();
            this.label61 = new System.Windows.Forms.Label();
            this.label62 = new System.Windows.Forms.Label();
            this.label63 = new System.Windows.Forms.Label();
            this.label64 = new System.Windows.Forms.Label();
            this.label55 = new System.Windows.Forms.Label();
            this.label56 = new System.Windows.Forms.Label();
            this.label57 = new System.Windows.Forms.Label();
            this.label58 = new System.Windows.Forms.Label();
            this.label59 = new System.Windows.Forms.Label();
            this.label54 = new System.Windows.Forms.Label();
            this.label53 = new System.Windows.Forms.Label();
            this.label52 = new System.Windows.Forms.Label();
            this.label51 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.label65 = new System.Windows.Forms.Label();
            this.label70 = new System.Windows.Forms.Label();
            this.label71 = new System.Windows.Forms.Label();
            this.label72 = new System.Windows.Forms.Label();
            this.label73 = new System.Windows.Forms.Label();
            this.label74 = new System.Windows.Forms.Label();
            this.label79 = new System.Windows.Forms.Label();
            this.label80 = new System.Windows.Forms.Label();
            this.label88 = new System.Windows.Forms.Label();
            this.label75 = new System.Windows.Forms.Label();
            this.label76 = new System.Windows.Forms.Label();
            this.label77 = new System.Windows.Forms.Label();
            this.label78 = new System.Windows.Forms.Label();
            this.label81 = new System.Windows.Forms.Label();
            this.label82 = new System.Windows.Forms.Label();
            this.label83 = new System.Windows.Forms.Label();
            this.label84 = new System.Windows.Forms.Label();
            this.label85 = new System.Windows.Forms.Label();
            this.label86 = new System.Windows.Forms.Label();
            this.label87 = new System.Windows.Forms.Label();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.butDebug_oem = new System.Windows.Forms.Button();
            this.butDebug_debug = new System.Windows.Forms.Button();
            this.butDebug_config = new System.Windows.Forms.Button();
            this.label89 = new System.Windows.Forms.Label();
            this.maskedTextBox41 = new System.Windows.Forms.MaskedTextBox();
            this.label94 = new System.Windows.Forms.Label();
            this.label91 = new System.Windows.Forms.Label();
            this.mB_tempOffset = new System.Windows.Forms.MaskedTextBox();
            this.cB_tempSensor = new System.Windows.Forms.ComboBox();
            this.label93 = new System.Windows.Forms.Label();
            this.label90 = new System.Windows.Forms.Label();
            this.cB_tempFkt = new System.Windows.Forms.ComboBox();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.opModeStart = new System.Windows.Forms.ComboBox();
            this.label95 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.einheit19 = new System.Windows.Forms.Label();
            this.einheit18 = new System.Windows.Forms.Label();
            this.einheit17 = new System.Windows.Forms.Label();
            this.einheit16 = new System.Windows.Forms.Label();
            this.boxErrOffsetMin = new System.Windows.Forms.MaskedTextBox();
            this.boxErrOffsetMax = new System.Windows.Forms.MaskedTextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.boxErrSteigungMin = new System.Windows.Forms.MaskedTextBox();
            this.boxErrSteigungMax = new System.Windows.Forms.MaskedTextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.einheit15 = new System.Windows.Forms.Label();
            this.einheit14 = new System.Windows.Forms.Label();
            this.einheit13 = new System.Windows.Forms.Label();
            this.einheit12 = new System.Windows.Forms.Label();
            this.boxWarOffsetMin = new System.Windows.Forms.MaskedTextBox();
            this.boxWarOffsetMax = new System.Windows.Forms.MaskedTextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.boxWarSteigungMin = new System.Windows.Forms.MaskedTextBox();
            this.boxWarSteigungMax = new System.Windows.Forms.MaskedTextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.b_scan = new System.Windows.Forms.Button();
            this.getErrorLog100 = new System.Windows.Forms.Button();
            this.SyncSysTime1 = new System.Windows.Forms.Button();
            this.time_96mu = new System.Windows.Forms.MaskedTextBox();
            this.windowsTime = new System.Windows.Forms.MaskedTextBox();
            this.label111 = new System.Windows.Forms.Label();
            this.label112 = new System.Windows.Forms.Label();
            this.ResetToDefaultState = new System.Windows.Forms.MaskedTextBox();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getErrorLog20 = new System.Windows.Forms.Button();
            this.importAnalyzeLog = new System.Windows.Forms.Button();
            this.SuspendLayout();

            // connection
            this.Place(this, this.gbConfig, 12, 30, 300, "Connection");
            this.gbConfig.Height = 160;
            this.gbConfig.BackColor = System.Drawing.Color.Gainsboro;
            this.Place(this.gbConfig, this.label2, 10, 25, 45, "Port:");
            this.label2.AutoSize = true;
            this.Place(this.gbConfig, this.cbPort, 60, 21, 226, "");
            this.Place(this.gbConfig, this.ComConnect, 10, 52, 88, "Connect");
            this.Place(this.gbConfig, this.autoDetect, 104, 52, 88, "auto detect");
            this.Place(this.gbConfig, this.b_scan, 198, 52, 88, "Scan");
            this.Place(this.gbConfig, this.unlock_com_port, 10, 52, 88, "Disconnect");
            this.unlock_com_port.Visible = false;
            this.Place(this.gbConfig, this.b_download, 10, 88, 135, "Download");
            this.b_download.Enabled = false;
            this.Place(this.gbConfig, this.buttonUpload, 151, 88, 135, "Upload");
            this.buttonUpload.Enabled = false;
            this.Place(this.gbConfig, this.label10, 10, 129, 60, "Progress");
            this.Place(this.gbConfig, this.progress_readbuffer, 72, 126, 214, "");

            // unit information
            this.Place(this, this.groupBox1, 320, 30, 480, "Unit information");
            this.groupBox1.Height = 160;
            this.Row(this.groupBox1, 10, 20, this.label3, "Serial no.", this.seriennr, 125, null, null);
            this.Row(this.groupBox1, 10, 46, this.label22, "CM serial no.", this.cmserial, 125, null, null);
            this.Row(this.groupBox1, 10, 72, this.label36, "FM serial no.", this.fmserial, 125, null, null);
            this.Row(this.groupBox1, 10, 98, this.label5, "SW version", this.swversion, 125, null, null);
            this.Row(this.groupBox1, 10, 124, this.label4, "Unit type", this.cunittype, 125, null, null);
            this.Row(this.groupBox1, 245, 20, this.label1, "Language", this.tb_language, 125, null, null);
            this.Row(this.groupBox1, 245, 46, this.label9, "User text", this.usrtxt, 125, null, null);
            this.Row(this.groupBox1, 245, 72, this.label8, "Display intensity", this.intensity, 125, null, null);
            this.Row(this.groupBox1, 245, 98, this.label39, "Daylight saving", this.daylight, 125, null, null);
            this.seriennr.ReadOnly = true;
            this.cmserial.ReadOnly = true;
            this.fmserial.ReadOnly = true;
            this.swversion.ReadOnly = true;
            this.cunittype.SelectedIndexChanged += new System.EventHandler(this.cunittype_SelectedIndexChanged);
            this.tb_language.Items.AddRange(new object[] { "German", "English", "Niederlande" });
            this.intensity.Items.AddRange(new object[] { "LOW", "MID", "HIGH", "MAX" });
            this.daylight.Items.AddRange(new object[] { "ON", "OFF" });
            this.pictureBox2.Location = new System.Drawing.Point(808, 38);
            this.pictureBox2.Size = new System.Drawing.Size(80, 80);
            this.Controls.Add(this.pictureBox2);

            // tabs
            this.Place(this, this.tabControl1, 12, 198, 876, "");
            this.tabControl1.Height = 452;
            this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] { this.tabPage2, this.tabPage6, this.tabPage3, this.tabPage1, this.tabPage4, this.tabPage5 });
            this.tabPage2.Text = "Parameter";
            this.tabPage6.Text = "Limits";
            this.tabPage3.Text = "Error log";
            this.tabPage1.Text = "FLP";
            this.tabPage4.Text = "Debug";
            this.tabPage5.Text = "tabPage5";

            // parameter tab
            this.Place(this.tabPage2, this.groupBox5, 6, 6, 270, "Switch points");
            this.groupBox5.Height = 184;
            this.Row(this.groupBox5, 10, 20, this.label17, "PP1", this.tb_pp1, 100, this.einheit4, "");
            this.Row(this.groupBox5, 10, 46, this.label20, "SP1", this.tb_sp1, 100, this.einheit5, "");
            this.Row(this.groupBox5, 10, 72, this.label25, "SP2", this.tb_sp2, 100, this.einheit6, "");
            this.Row(this.groupBox5, 10, 98, this.label24, "PP2", this.tb_pp2, 100, this.einheit7, "");
            this.Row(this.groupBox5, 10, 124, this.label45, "Pulse duration", this.tb_impulsdauer, 100, this.label49, "s");
            this.Row(this.groupBox5, 10, 150, this.label7, "Cycles", this.tb_cycles, 100, null, null);

            this.Place(this.tabPage2, this.groupBox8, 6, 196, 270, "Current output");
            this.groupBox8.Height = 106;
            this.Row(this.groupBox8, 10, 20, this.label14, "Current start", this.tb_ib, 100, this.einheit10, "");
            this.Row(this.groupBox8, 10, 46, this.label15, "Current end", this.tb_ie, 100, this.einheit11, "");
            this.Row(this.groupBox8, 10, 72, this.label6, "Current function", this.StromFkt, 100, null, null);
            this.StromFkt.Items.AddRange(new object[] { "0-20 mA", "4-20 mA" });

            this.Place(this.tabPage2, this.groupBox7, 282, 6, 270, "Calibration");
            this.groupBox7.Height = 132;
            this.Row(this.groupBox7, 10, 20, this.label26, "Cal 1", this.tb_cal1, 100, this.einheit1, "");
            this.Row(this.groupBox7, 10, 46, this.label27, "Cal 2", this.tb_cal2, 100, this.einheit2, "");
            this.Row(this.groupBox7, 10, 72, this.label28, "Temperature", this.tb_temp, 100, this.label35, "°C");
            this.Row(this.groupBox7, 10, 98, this.label30, "TC", this.tb_tc, 100, null, null);
            this.tb_cal1.ReadOnly = true;
            this.tb_cal2.ReadOnly = true;

            this.Place(this.tabPage2, this.groupBox10, 282, 144, 270, "Alarm");
            this.groupBox10.Height = 158;
            this.Row(this.groupBox10, 10, 20, this.label29, "Alarm time", this.tb_altime, 100, this.label43, "s");
            this.Row(this.groupBox10, 10, 46, this.label33, "Alarm function", this.alarmFkt, 100, null, null);
            this.Row(this.groupBox10, 10, 72, this.label31, "MAN warning", this.manWarnung, 100, null, null);
            this.Row(this.groupBox10, 10, 98, this.label37, "Warning with", this.warStromIndikator, 100, null, null);
            this.Place(this.groupBox10, this.label38, 10, 127, 250, "current raise (24 mA)");
            this.alarmFkt.Items.AddRange(new object[] { "Permanent", "Momentary" });
            this.manWarnung.Items.AddRange(new object[] { "ON", "OFF" });
            this.warStromIndikator.Items.AddRange(new object[] { "ON", "OFF" });

            this.Place(this.tabPage2, this.groupBox11, 558, 6, 270, "Current calibration");
            this.groupBox11.Height = 80;
            this.Row(this.groupBox11, 10, 20, this.label32, "Gradient", this.tb_grad_akt, 100, this.einheit8, "");
            this.Row(this.groupBox11, 10, 46, this.label34, "Offset", this.tb_offset_akt, 100, this.einheit9, "");
            this.tb_grad_akt.ReadOnly = true;
            this.tb_offset_akt.ReadOnly = true;

            this.Row(this.tabPage2, 568, 96, this.label90, "Temp. function", this.cB_tempFkt, 100, null, null);
            this.Row(this.tabPage2, 568, 122, this.label91, "Temp. sensor", this.cB_tempSensor, 100, null, null);
            this.Row(this.tabPage2, 568, 148, this.label93, "Temp. offset", this.mB_tempOffset, 100, this.label94, "°C");
            this.cB_tempFkt.Items.AddRange(new object[] { "AUTO", "MAN" });
            this.cB_tempSensor.Items.AddRange(new object[] { "PT100", "PT1000" });

            this.Place(this.tabPage2, this.BTsetToDefault, 568, 196, 207, "Set to default");
            this.Row(this.tabPage2, 568, 228, this.label41, "State", this.ResetToDefaultState, 100, null, null);
            this.ResetToDefaultState.ReadOnly = true;
            this.BTsetToDefault.Click += new System.EventHandler(this.BTsetToDefault_Click);

            // limits tab
            this.Place(this.tabPage6, this.groupBox2, 6, 6, 270, "Warning level");
            this.groupBox2.Height = 130;
            this.Row(this.groupBox2, 10, 20, this.label12, "Gradient Min", this.boxWarSteigungMin, 100, this.einheit12, "");
            this.Row(this.groupBox2, 10, 46, this.label13, "Gradient Max", this.boxWarSteigungMax, 100, this.einheit13, "");
            this.Row(this.groupBox2, 10, 72, this.label11, "Offset Min", this.boxWarOffsetMin, 100, this.einheit14, "");
            this.Row(this.groupBox2, 10, 98, this.label16, "Offset Max", this.boxWarOffsetMax, 100, this.einheit15, "");

            this.Place(this.tabPage6, this.groupBox3, 282, 6, 270, "Error level");
            this.groupBox3.Height = 130;
            this.Row(this.groupBox3, 10, 20, this.label21, "Gradient Min", this.boxErrSteigungMin, 100, this.einheit16, "");
            this.Row(this.groupBox3, 10, 46, this.label23, "Gradient Max", this.boxErrSteigungMax, 100, this.einheit17, "");
            this.Row(this.groupBox3, 10, 72, this.label18, "Offset Min", this.boxErrOffsetMin, 100, this.einheit18, "");
            this.Row(this.groupBox3, 10, 98, this.label19, "Offset Max", this.boxErrOffsetMax, 100, this.einheit19, "");

            this.Place(this.tabPage6, this.groupBox6, 6, 142, 270, "Start mode");
            this.groupBox6.Height = 54;
            this.Row(this.groupBox6, 10, 20, this.label95, "Mode at start", this.opModeStart, 100, null, null);
            this.opModeStart.Items.AddRange(new object[] { "AUTO", "MAN", "LAST" });

            this.Row(this.tabPage6, 292, 150, this.label111, "Unit time", this.time_96mu, 130, null, null);
            this.Row(this.tabPage6, 292, 176, this.label112, "PC time", this.windowsTime, 130, null, null);
            this.time_96mu.ReadOnly = true;
            this.windowsTime.ReadOnly = true;
            this.Place(this.tabPage6, this.SyncSysTime1, 394, 204, 130, "Sync time");
            this.SyncSysTime1.Click += new System.EventHandler(this.SyncSysTime1_Click);

            // error log tab
            this.Place(this.tabPage3, this.errorLogBox, 6, 6, 700, "");
            this.errorLogBox.Height = 400;
            this.errorLogBox.HorizontalScrollbar = true;
            this.Place(this.tabPage3, this.getErrorLog, 716, 6, 140, "Read all");
            this.Place(this.tabPage3, this.getErrorLog100, 716, 38, 140, "Last 100");
            this.Place(this.tabPage3, this.getErrorLog20, 716, 70, 140, "Last 20");
            this.Place(this.tabPage3, this.buttonSaveErrorLog, 716, 112, 140, "Save log");
            this.Place(this.tabPage3, this.importAnalyzeLog, 716, 144, 140, "Import log");
            this.getErrorLog.Click += new System.EventHandler(this.getErrorLog_Click);
            this.getErrorLog100.Click += new System.EventHandler(this.getErrorLog100_Click);
            this.getErrorLog20.Click += new System.EventHandler(this.getErrorLog20_Click);
            this.buttonSaveErrorLog.Click += new System.EventHandler(this.buttonSaveErrorLog_Click);
            this.importAnalyzeLog.Click += new System.EventHandler(this.importAnalyzeLog_Click);

            // FLP tab: four columns, each entry captioned with its key
            System.Windows.Forms.Label[] flpLabels = {
                this.label48, this.label50, this.label51, this.label52, this.label53, this.label54, this.label55, this.label56, this.label57, this.label58,
                this.label59, this.label60, this.label61, this.label62, this.label63, this.label64, this.label65, this.label66, this.label67,
                this.label68, this.label69, this.label70, this.label71, this.label72, this.label73, this.label74, this.label75, this.label76, this.label77, this.label78,
                this.label79, this.label80, this.label81, this.label82, this.label83, this.label84, this.label85, this.label86, this.label87, this.label88 };
            System.Windows.Forms.MaskedTextBox[] flpBoxes = {
                this.maskedTextBox1, this.maskedTextBox2, this.maskedTextBox3, this.maskedTextBox4, this.maskedTextBox5, this.maskedTextBox6, this.maskedTextBox7, this.maskedTextBox8, this.maskedTextBox9, this.maskedTextBox10,
                this.maskedTextBox11, this.maskedTextBox12, this.maskedTextBox13, this.maskedTextBox14, this.maskedTextBox15, this.maskedTextBox16, this.maskedTextBox17, this.maskedTextBox18, this.maskedTextBox19,
                this.maskedTextBox21, this.maskedTextBox22, this.maskedTextBox23, this.maskedTextBox24, this.maskedTextBox25, this.maskedTextBox26, this.maskedTextBox27, this.maskedTextBox28, this.maskedTextBox29, this.maskedTextBox30, this.maskedTextBox31,
                this.maskedTextBox32, this.maskedTextBox33, this.maskedTextBox34, this.maskedTextBox35, this.maskedTextBox36, this.maskedTextBox37, this.maskedTextBox38, this.maskedTextBox39, this.maskedTextBox40, this.maskedTextBox41 };
            string[] flpKeys = {
                "INFO", "CAL1", "CAL2", "TEMP", "T-C", "PP1", "SP1", "SP2", "PP2", "I-b",
                "I-E", "I-FU", "AL-t", "AL-F", "d-t", "CI-1", "CI-2", "I-d", "CYC",
                "E1", "E2", "E3", "E4", "E5", "E6", "E7", "W1", "W2", "W3", "W4",
                "S1", "S2", "S3", "S4", "S5", "S6", "S7", "S8", "S9", "S10" };
            int[] flpColumnStart = { 0, 10, 19, 30, 40 };
            System.Windows.Forms.Label[] flpHeaders = { this.label40, this.label42, this.label44, this.label46 };
            string[] flpHeaderTexts = { "Measurement", "Outputs", "Errors and warnings", "S values" };
            for (int column = 0; column < 4; column++)
            {
                this.Place(this.tabPage1, flpHeaders[column], 6 + 214 * column, 6, 200, flpHeaderTexts[column]);
                for (int i = flpColumnStart[column]; i < flpColumnStart[column + 1]; i++)
                {
                    int y = 30 + 26 * (i - flpColumnStart[column]);
                    this.Place(this.tabPage1, flpLabels[i], 6 + 214 * column, y + 3, 60, flpKeys[i]);
                    this.Place(this.tabPage1, flpBoxes[i], 68 + 214 * column, y, 130, "");
                }
            }
            this.Place(this.tabPage1, this.flp_download, 6, 330, 140, "Download FLP");
            this.Place(this.tabPage1, this.flp_upload, 152, 330, 140, "Upload FLP");
            this.Place(this.tabPage1, this.label47, 304, 335, 300, "-");
            this.flp_download.Click += new System.EventHandler(this.flp_download_Click);
            this.flp_upload.Click += new System.EventHandler(this.flp_upload_Click);

            // debug tab
            this.Place(this.tabPage4, this.groupBox4, 6, 6, 350, "Adapter role");
            this.groupBox4.Height = 84;
            this.Place(this.groupBox4, this.label89, 10, 20, 330, "Role of the unit, shown by the next download:");
            this.Place(this.groupBox4, this.butDebug_debug, 10, 46, 100, "Debug");
            this.Place(this.groupBox4, this.butDebug_oem, 120, 46, 100, "OEM");
            this.Place(this.groupBox4, this.butDebug_config, 230, 46, 100, "Config");
            this.butDebug_debug.Click += new System.EventHandler(this.butDebug_debug_Click);
            this.butDebug_oem.Click += new System.EventHandler(this.butDebug_oem_Click);
            this.butDebug_config.Click += new System.EventHandler(this.butDebug_config_Click_1);

            // menu
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.fileToolStripMenuItem, this.infoToolStripMenuItem });
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.openConfigurationToolStripMenuItem, this.saveConfigAsToolStripMenuItem, this.openFLPToolStripMenuItem, this.saveFLPToolStripMenuItem });
            this.infoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripMenuItem1, this.aboutToolStripMenuItem });
            this.fileToolStripMenuItem.Text = "File";
            this.openConfigurationToolStripMenuItem.Text = "Open Configuration";
            this.saveConfigAsToolStripMenuItem.Text = "Save Config As";
            this.openFLPToolStripMenuItem.Text = "Open FLP";
            this.saveFLPToolStripMenuItem.Text = "Save FLP";
            this.infoToolStripMenuItem.Text = "Info";
            this.toolStripMenuItem1.Text = "Check for update";
            this.aboutToolStripMenuItem.Text = "About";
            this.openConfigurationToolStripMenuItem.Click += new System.EventHandler(this.openConfigurationToolStripMenuItem_Click);
            this.saveConfigAsToolStripMenuItem.Click += new System.EventHandler(this.saveConfigAsToolStripMenuItem_Click);
            this.openFLPToolStripMenuItem.Click += new System.EventHandler(this.openFLPToolStripMenuItem_Click);
            this.saveFLPToolStripMenuItem.Click += new System.EventHandler(this.saveFLPToolStripMenuItem_Click);
            this.infoToolStripMenuItem.Click += new System.EventHandler(this.infoToolStripMenuItem_Click);
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);

            // status bar
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.toolStripStatusLabel_version, this.toolStripStatusLabel1, this.toolStripStatusLabel_configFile, this.toolStripStatusLabel_rx_log, this.toolStripStatusLabel_adaptertype });
            this.toolStripStatusLabel1.Text = "|";

            // connection events
            this.ComConnect.Click += new System.EventHandler(this.ComConnect_Click);
            this.autoDetect.Click += new System.EventHandler(this.autoDetect_Click);
            this.b_scan.Click += new System.EventHandler(this.b_scan_Click);
            this.unlock_com_port.Click += new System.EventHandler(this.unlock_com_port_Click_1);
            this.b_download.Click += new System.EventHandler(this.b_download_Click);
            this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);

            // form
            this.ClientSize = new System.Drawing.Size(900, 680);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Text = "96mu-conf";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Puts c on parent at x, y with the given width and text. Labels take one line's height,
        /// other controls keep their own.
        /// </summary>
        private void Place(System.Windows.Forms.Control parent, System.Windows.Forms.Control c, int x, int y, int width, string text)
        {
            c.Location = new System.Drawing.Point(x, y);
            c.Size = new System.Drawing.Size(width, c is System.Windows.Forms.Label ? 20 : c.Height);
            c.Text = text;
            parent.Controls.Add(c);
        }

        /// <summary>
        /// One line of a group: the caption at x, the box beside it and, where given, the unit
        /// label after the box.
        /// </summary>
        private void Row(System.Windows.Forms.Control parent, int x, int y, System.Windows.Forms.Label caption, string text,
            System.Windows.Forms.Control box, int boxWidth, System.Windows.Forms.Label unit, string unitText)
        {
            this.Place(parent, caption, x, y + 3, 100, text);
            this.Place(parent, box, x + 102, y, boxWidth, "");
            if (unit != null)
                this.Place(parent, unit, x + 106 + boxWidth, y + 3, 50, unitText);
        }
    }
}
