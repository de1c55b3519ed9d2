/*
 * Drives a shown Form1 against a StandIn unit process on its serial port and checks what a
 * download puts into the boxes, the tabs and the role label. Each test starts the StandIn before
 * the App, so the unit is already answering when Connect picks the port and clicks ComConnect.
 * Disposal runs in reverse: the form closes first, then the process is killed. Connect alone
 * already fills the boxes, as the tests that never click b_download show. The StandIn arguments
 * vary the unit type, subtype, adapter and firmware. Decimals are expected with a comma.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DrasaTo.Tests
{
    public class DownloadTests
    {
        [Fact]
        public void Download_FillsEveryBoxFromAPhUnitInTheDebugRole()
        {
            // With no arguments the StandIn reports a pH unit in the debug role, the case this
            // test checks field by field.
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // Both edits come after Connect's own download, so the second download must
                // overwrite them: 9,99 comes back as 4,00 and edited comes back as TANK_1.
                app["tb_sp1"] = "9,99";
                app["usrtxt"] = "edited";
                app.Click("b_download");

                // The debug role shows all five tabs; the next test expects three for a config
                // role and four, including FLP, for an OEM role.
                Assert.Equal(new[] { "Parameter", "Limits", "Error log", "FLP", "Debug" }, app.Tabs);
                Assert.Equal("Debug User", app.On(f => app.Get<ToolStripStatusLabel>("toolStripStatusLabel_adaptertype").Text));
                // The software version text joins the firmware and hardware texts and ends in a
                // space, so the expected text ends in one too.
                Assert.Equal(new[] { "123456", "CM2211", "FM3322", "10.05 RV2.0 ", "pH", "English", "TANK_1", "HIGH", "ON" },
                    new[] { "seriennr", "cmserial", "fmserial", "swversion", "cunittype", "tb_language", "usrtxt", "intensity", "daylight" }.Select(c => app[c]));
                // Each box comes back with its own number of decimals: two for most, one for
                // tb_impulsdauer and tb_temp, none for tb_cycles and tb_altime.
                Assert.Equal(new[] { "2,00", "4,00", "10,00", "12,00", "7,00", "4,00", "4,00", "10,00", "0,5", "10", "25,0", "30" },
                    new[] { "tb_pp1", "tb_sp1", "tb_sp2", "tb_pp2", "tb_cal1", "tb_cal2", "tb_ib", "tb_ie", "tb_impulsdauer", "tb_cycles", "tb_temp", "tb_altime" }.Select(c => app[c]));
                Assert.Equal(new[] { "55,00", "61,00", "-30,00", "30,00", "50,00", "63,00", "-60,00", "60,00", "59,16", "0,12" },
                    new[] { "boxWarSteigungMin", "boxWarSteigungMax", "boxWarOffsetMin", "boxWarOffsetMax", "boxErrSteigungMin", "boxErrSteigungMax",
                        "boxErrOffsetMin", "boxErrOffsetMax", "tb_grad_akt", "tb_offset_akt" }.Select(c => app[c]));
                Assert.Equal(new[] { "4-20 mA", "Permanent", "OFF", "OFF", "AUTO" },
                    new[] { "StromFkt", "alarmFkt", "manWarnung", "warStromIndikator", "opModeStart" }.Select(c => app[c]));
                Assert.Equal(new[] { "pH", "mV/pH", "mV" }, new[] { "einheit4", "einheit8", "einheit9" }.Select(c => app[c]));
                // The unit clock is matched only up to its minutes; the seconds are left free.
                Assert.StartsWith("01.01.20/00:00:", app["time_96mu"]);
                // windowsTime holds the PC clock in the same dd.MM.yy/ form, so its first nine
                // characters must be today's date.
                Assert.Equal(DateTime.Now.ToString("dd.MM.yy/"), app["windowsTime"].Substring(0, 9));
            }
        }

        [Fact]
        public void Download_RedoxAndLFUnits_ShowTheirUnitsDecimalsAndRoles()
        {
            // These arguments make the StandIn a redox unit that the form shows in the config
            // role.
            using (new StandIn("--type 2 --adapter 2"))
            using (var app = new App())
            {
                app.Connect();

                Assert.Equal(new[] { "Parameter", "Limits", "Error log" }, app.Tabs);
                Assert.Equal("Config User", app.On(f => app.Get<ToolStripStatusLabel>("toolStripStatusLabel_adaptertype").Text));
                // Redox switch points and limits carry no decimals, and the unit texts read mV and
                // %.
                Assert.Equal(new[] { "redox", "-300", "-100", "100", "300", "-30", "mV", "%" },
                    new[] { "cunittype", "tb_pp1", "tb_sp1", "tb_sp2", "tb_pp2", "boxWarOffsetMin", "einheit4", "einheit12" }.Select(c => app[c]));
                // One assertion covers both conditions: the temperature box must be hidden and the
                // warning slope minimum disabled, or the OR comes out true.
                Assert.False(app.On(f => app.Get<Control>("tb_temp").Visible || app.Get<Control>("boxWarSteigungMin").Enabled));
            }
            // The first StandIn is disposed before this one starts; both use the same port path,
            // which Dispose deletes.
            using (new StandIn("--type 4 --subtype 1 --adapter 4"))
            using (var app = new App())
            {
                app.Connect();

                Assert.Equal(new[] { "Parameter", "Limits", "Error log", "FLP" }, app.Tabs);
                Assert.Equal("OEM User", app.On(f => app.Get<ToolStripStatusLabel>("toolStripStatusLabel_adaptertype").Text));
                // The LF unit shows its switch points with one decimal, fills tb_tc, shows C act
                // in label32 and uses µS as its unit.
                Assert.Equal(new[] { "LF-1", "4,0", "2,0", "8,0", "15,0", "2,0", "-90", "C act", "µS", "%" },
                    new[] { "cunittype", "tb_pp1", "tb_sp1", "tb_sp2", "tb_pp2", "tb_tc", "boxWarSteigungMin", "label32", "einheit4", "einheit12" }.Select(c => app[c]));
                Assert.False(app.On(f => app.Get<Control>("boxWarOffsetMin").Visible));
            }
        }

        [Fact]
        public void Download_FromFirmwareBelow10_ReadsPlainAnswers()
        {
            // With firmware 9.02 the boxes must still read the same values that a 10.05 unit
            // gives.
            using (new StandIn("--version 9.02 --hw RV1.2 --adapter 1"))
            using (var app = new App())
            {
                app.Connect();

                Assert.Equal("9.02 RV1.2 ", app["swversion"]);
                // RV1.2 units are not asked for their adapter and count as config units.
                Assert.Equal("Config User", app.On(f => app.Get<ToolStripStatusLabel>("toolStripStatusLabel_adaptertype").Text));
                Assert.Equal(new[] { "123456", "English", "4,00", "55,00", "-30,00" },
                    new[] { "seriennr", "tb_language", "tb_sp1", "boxWarSteigungMin", "boxWarOffsetMin" }.Select(c => app[c]));
            }
        }

        [Fact]
        public void SyncTime_SetsTheUnitClockToThePCClock()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // tabPage6 is selected before the sync button is clicked.
                app.Tab("tabPage6");
                // The queued OK closes the single message that the sync shows, and its text is
                // checked next.
                Ui.Answer("OK");
                app.Click("SyncSysTime1");

                Assert.Equal(new[] { "Time Sync Done" }, Ui.Messages);
                var format = "dd.MM.yy/HH:mm:ss";
                var unit = DateTime.ParseExact(app["time_96mu"], format, null);
                var pc = DateTime.ParseExact(app["windowsTime"], format, null);
                // Both texts are parsed with the same format. The unit clock may trail the PC
                // clock by up to two seconds or lead it by one.
                Assert.InRange((pc - unit).TotalSeconds, -1, 2);
            }
        }

        [Fact]
        public void DebugButtons_SwitchTheRoleThatTheNextDownloadShows()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                app.Tab("tabPage4");
                // Each pair holds a debug button and the role label expected after the next
                // download. The list ends on the debug role the unit started in.
                foreach (var step in new[] { Tuple.Create("butDebug_oem", "OEM User"), Tuple.Create("butDebug_config", "Config User"), Tuple.Create("butDebug_debug", "Debug User") })
                {
                    app.Click(step.Item1);
                    // The role only shows after a download, so each click is followed by one.
                    app.Click("b_download");
                    Assert.Equal(step.Item2, app.On(f => app.Get<ToolStripStatusLabel>("toolStripStatusLabel_adaptertype").Text));
                }
            }
        }
    }
}
