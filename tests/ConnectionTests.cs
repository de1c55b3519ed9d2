using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DrasaTo.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void Start_OpensWithTabsHiddenAndThePortListed()
        {
            using (new StandIn())
            using (var app = new App())
            {
                Assert.Empty(app.Tabs);
                Assert.Contains(StandIn.Port, app.On(f => app.Get<ComboBox>("cbPort").Items.Cast<string>().ToList()));
                Assert.Equal(new[] { "File", "Info" }, app.On(f => app.Get<MenuStrip>("menuStrip1").Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
                Assert.False(app.On(f => app.Get<Button>("b_download").Enabled || app.Get<Button>("unlock_com_port").Visible));
            }
        }

        [Fact]
        public void Scan_RelabelsThePortWhereAUnitAnswers_AndConnectTakesThatEntry()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Click("b_scan");

                string entry = StandIn.Port + "- 96mu-123456";
                Assert.Contains(entry, app.On(f => app.Get<ComboBox>("cbPort").Items.Cast<string>().ToList()));
                // Scanning probes the port but must leave it closed and the form unlocked.
                Assert.False(app.On(f => app.Get<SerialPort>("serialPort1").IsOpen));
                Assert.Equal("Port:", app["label2"]);

                app.Connect(entry);
                Assert.Equal("Port locked to: " + StandIn.Port, app["label2"]);
            }
        }

        [Fact]
        public void Connect_LocksTheFormToTheUnit()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();

                Assert.Equal("Port locked to: " + StandIn.Port, app["label2"]);
                Assert.Equal(Color.SpringGreen, app.On(f => app.Get<GroupBox>("gbConfig").BackColor));
                Assert.True(app.On(f => app.Get<Button>("unlock_com_port").Visible && !app.Get<Button>("ComConnect").Visible));
                Assert.True(app.On(f => app.Get<Button>("b_download").Enabled && app.Get<Button>("buttonUpload").Enabled));
                Assert.Equal("123456", app["seriennr"]);
            }
        }

        [Fact]
        public void Connect_WhereNoUnitAnswers_SaysSoAndLeavesTheFormUsable()
        {
            using (var unit = new StandIn())
            using (var app = new App())
            {
                unit.Stop();
                Ui.Answer("OK");
                app.Connect();

                Assert.Equal(new[] { "Could not connect, please check connection!" }, Ui.Messages);
                Assert.Equal("Port:", app["label2"]);
                Assert.True(app.On(f => app.Get<Button>("ComConnect").Visible && app.Get<ComboBox>("cbPort").Visible));
                Assert.Empty(app.Tabs);
            }
        }

        [Fact]
        public void AutoDetect_ConnectsToTheUnit()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Click("autoDetect");

                Assert.Equal("Port locked to: " + StandIn.Port, app["label2"]);
                Assert.Equal("123456", app["seriennr"]);
            }
        }

        [Fact]
        public void Disconnect_UnlocksTheFormAndClosesThePort()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                var port = app.Get<SerialPort>("serialPort1");
                app.Click("unlock_com_port");

                Assert.Empty(app.Tabs);
                Assert.Equal("Port:", app["label2"]);
                Assert.True(app.On(f => app.Get<Button>("ComConnect").Visible && !app.Get<Button>("b_download").Enabled));
                // Polls at most 20 times at 100 ms, about two seconds, because the port may close
                // some time after the click returns.
                for (int i = 0; i < 20 && port.IsOpen; i++)
                    Thread.Sleep(100);
                Assert.False(port.IsOpen);
            }
        }

        [Fact]
        public void Closing_ClosesThePort()
        {
            using (new StandIn())
            {
                // The form is not in a using block, so it can be disposed partway through the test
                // and the port checked right after.
                var app = new App();
                app.Connect();
                var port = app.Get<SerialPort>("serialPort1");
                Assert.True(port.IsOpen);

                app.Dispose();

                Assert.False(port.IsOpen);
            }
        }
    }
}
