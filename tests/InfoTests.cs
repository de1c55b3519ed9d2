/*
 * Checks the update check and the About window on a form with no unit. The update test serves a
 * version text from a file through the UpdateServer StandIn, which the process reaches as its HTTP
 * proxy on port 18123. The test rewrites that file between calls and reads the resulting message.
 * The form's own version is 4.5, as the About window shows.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DrasaTo.Tests
{
    public class InfoTests
    {
        [Fact]
        public void CheckForUpdate_ComparesTheServedVersionWith45()
        {
            // Mono reads the proxy setting once, at the first request of the process.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:18123/");
            string file = Path.GetTempFileName();
            using (var app = new App())
            {
                using (new StandIn("UpdateServer.exe", "18123 " + file))
                {
                    // A newer minor version gives one message that names it, and the form stays
                    // open afterwards.
                    File.WriteAllText(file, "v:4.6\r\n");
                    Ui.Answer("OK");
                    app.Menu("toolStripMenuItem1");
                    Assert.Contains("New version: 4.6", Ui.Messages.Single());
                    Assert.StartsWith("Update available.", Ui.Messages.Single());
                    Assert.True(app.On(f => f.Visible && Application.OpenForms.Cast<Form>().Contains(f)));
                    // Cancel answers the prompt, and the call must then return false.
                    Ui.Answer("Cancel");
                    Assert.False((bool) app.Call("CheckForSwUpdate"));

                    // An equal version, here served without a line ending, gives the
                    // latest-version message.
                    File.WriteAllText(file, "v:4.5");
                    Ui.Answer("OK");
                    Assert.False((bool) app.Call("CheckForSwUpdate"));
                    Assert.StartsWith("You are using the latest version.", Ui.Messages.Single());

                    // An older major version is passed over silently; an older minor one of major 4
                    // takes the "latest version" branch above.
                    File.WriteAllText(file, "v:3.9");
                    Ui.Answer();
                    Assert.False((bool) app.Call("CheckForSwUpdate"));
                    Assert.Empty(Ui.Messages);
                }
                // The server process is gone after its block, so the same call must report that it
                // cannot connect.
                Ui.Answer("OK");
                Assert.False((bool) app.Call("CheckForSwUpdate"));
                Assert.Equal(new[] { "Unable to connect to update server." }, Ui.Messages);
            }
            File.Delete(file);
        }

        [Fact]
        public void About_OpensTheInfoWindowWithTheVersion()
        {
            using (var app = new App())
            {
                app.Menu("aboutToolStripMenuItem");

                // The info window must be the only FormInfo open; its labelVersion field is read
                // through Ui.Private.
                var info = Ui.Run(() => Application.OpenForms.OfType<FormInfo>().Single());
                Assert.Equal("Version: 4.5", Ui.Run(() => ((Label) Ui.Private(info, "labelVersion")).Text));
                // It is closed here because App.Dispose closes only Form1.
                Ui.Run(() => info.Close());
            }
        }
    }
}
