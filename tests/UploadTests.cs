/*
 * Uploads edited boxes to a StandIn unit and checks the result three ways: SendCmd's pg queries, a
 * fresh download and the unit's error log. Each test connects first, so a download has already
 * filled the boxes. The OK for the upload confirmation is queued before the button is clicked.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DrasaTo.Tests
{
    public class UploadTests
    {
        [Fact]
        public void Upload_WritesTheChangedBoxesAndTheyOutliveAFreshDownload()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // The edits mix a one-decimal switch point, user text with a space, a negative
                // limit, a raised current range and the display intensity.
                app["tb_sp1"] = "4,5";
                app["usrtxt"] = "NEW TEXT";
                app["boxWarOffsetMin"] = "-25,00";
                app["tb_ib"] = "12,00";
                app["tb_ie"] = "20,00";
                app.On(f => app.Get<ComboBox>("intensity").SelectedIndex = 3);
                Ui.Answer("OK");
                app.Click("buttonUpload");

                Assert.Equal(new[] { "Upload data to connected device?" }, Ui.Messages);
                // The unit holds the values without decimal points, so 4,5 becomes 450 and -25,00
                // becomes 2500. The user text's space is turned into an underscore.
                Assert.Equal(new[] { "450", "NEW_TEXT", "2500", "1200", "2000", "3" }, new[] { "sp1", "usrtxt", "OMINW", "ib", "ie", "DISP" }.Select(p => app.Unit("pg " + p)));
                app.Click("b_download");
                // The download pads 4,5 to 4,50 and shows intensity index 3 as MAX.
                Assert.Equal(new[] { "4,50", "NEW_TEXT", "-25,00", "12,00", "20,00", "MAX" },
                    new[] { "tb_sp1", "usrtxt", "boxWarOffsetMin", "tb_ib", "tb_ie", "intensity" }.Select(c => app[c]));

                // The unit never held a start above its end: the end went first.
                app.Tab("tabPage3");
                app.Click("getErrorLog");
                var log = app.LogLines.ToList();
                // IB went from 4,00 to 12,00 and IE from 10,00 to 20,00. Raising IB first would
                // have put a start of 12,00 above the old end of 10,00.
                Assert.True(log.FindIndex(l => l.EndsWith("PARAM IE 1000->2000")) < log.FindIndex(l => l.EndsWith("PARAM IB 400->1200")));
            }
        }

        [Fact]
        public void Upload_OfAnotherLanguage_ResetsTheUnitAndDownloadsAgain()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // Index 0 of the language box shows German, which the unit stores as 1.
                app.On(f => app.Get<ComboBox>("tb_language").SelectedIndex = 0);
                Ui.Answer("OK");
                app.Click("buttonUpload");

                Assert.Equal("1", app.Unit("pg lang"));
                Assert.Equal("German", app["tb_language"]);
                app.Tab("tabPage3");
                app.Click("getErrorLog");
                // The log must hold a RESET entry, and both buttons must be enabled again
                // afterwards.
                Assert.Contains(app.LogLines, l => l.EndsWith("RESET"));
                Assert.True(app.On(f => app.Get<Button>("b_download").Enabled && app.Get<Button>("buttonUpload").Enabled));
            }
        }

        [Fact]
        public void Upload_WithNothingToSend_SaysSo()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // Connect's download leaves nothing changed, so the confirmation is followed by a
                // second message.
                Ui.Answer("OK", "OK");
                app.Click("buttonUpload");
                Assert.Equal(new[] { "Upload data to connected device?", "Nothing to upload." }, Ui.Messages);

                // With downloadHappened false the upload stops before its confirmation, so there
                // is only one message.
                app.Set("downloadHappened", false);
                Ui.Answer("OK");
                app.Click("buttonUpload");
                Assert.Equal(new[] { "Please download unit data or load config file before uploading data." }, Ui.Messages);
            }
        }

        [Fact]
        public void UnitTypeBox_DisablesTheTabsUntilTheUploadBringsTheNewType()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // Index 1 of cunittype selects redox, and choosing it disables the tabs.
                app.On(f => app.Get<ComboBox>("cunittype").SelectedIndex = 1);
                Assert.False(app.On(f => app.Get<TabControl>("tabControl1").Enabled));

                Ui.Answer("OK");
                app.Click("buttonUpload");

                Assert.Equal("2", app.Unit("pg typ"));
                // After the upload the form shows the redox unit, with sp1 shown without decimals.
                Assert.Equal(new[] { "redox", "mV", "400" }, new[] { "cunittype", "einheit4", "tb_sp1" }.Select(c => app[c]));
                Assert.True(app.On(f => app.Get<TabControl>("tabControl1").Enabled));
            }
        }

        [Fact]
        public void SetToDefault_BringsBackTheFactoryValuesOnlyOnYes()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // The unit is changed through SendCmd only, so the boxes still hold the downloaded
                // values.
                app.Unit("ps sp1 500");
                app.Unit("ps usrtxt CHANGED");
                Ui.Answer("Yes");
                app.Click("BTsetToDefault");

                // Yes restores the unit's sp1 of 400, and the box shows it as 4,00.
                Assert.Equal("400", app.Unit("pg sp1"));
                Assert.Equal(new[] { "4,00", "TANK_1" }, new[] { "tb_sp1", "usrtxt" }.Select(c => app[c]));

                app.Unit("ps sp1 500");
                // No leaves both the unit's 500 and the box's 4,00 as they were.
                Ui.Answer("No");
                app.Click("BTsetToDefault");
                Assert.Equal("500", app.Unit("pg sp1"));
                Assert.Equal("4,00", app["tb_sp1"]);
            }
        }
    }
}
