/*
 * Checks that what Form1 writes to files comes back the same way: configuration files, error logs
 * and FLP data. Each file goes to a fresh temp path that Ui types into the file dialog. Each test
 * runs against a StandIn unit and reads the written file directly for a few known lines. It then
 * alters boxes or the file and opens the file again to see which values win. One config file is
 * shared by two sessions to compare how the debug and config roles treat its limits.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DrasaTo.Tests
{
    public class FileTests
    {
        /// <summary>
        /// A new GUID as the name keeps every call's file apart in the temp folder. The file is not
        /// created here; Form1's save writes it.
        /// </summary>
        static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
        }

        [Fact]
        public void Config_SavedFileOpensBackIntoTheBoxes_AndUploadWritesWhatChanged()
        {
            string path = TempFile(".cnf");
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // The path answers the save dialog that the menu item opens.
                Ui.Answer(path);
                app.Menu("saveConfigAsToolStripMenuItem");

                var lines = File.ReadAllLines(path);
                // A config file starts with the serial line and ends with an END marker. Each line
                // holds a key, a space and colon, then the value as the box shows it.
                Assert.Equal(new[] { "serial :123456", "END :" }, new[] { lines.First(), lines.Last() });
                Assert.Contains("sp1 :4,00", lines);
                Assert.Contains("warGmax :61,00", lines);

                // These edits happen before the open, so the file's TANK_1 and 61,00 must replace
                // them, while sp1 takes the altered line's 4,20.
                app["usrtxt"] = "OTHER";
                app["boxWarSteigungMax"] = "1,00";
                File.WriteAllLines(path, lines.Select(l => l == "sp1 :4,00" ? "sp1 :4,20" : l));
                Ui.Answer(path);
                app.Menu("openConfigurationToolStripMenuItem");
                Assert.Equal(new[] { "TANK_1", "61,00", "4,20" }, new[] { "usrtxt", "boxWarSteigungMax", "tb_sp1" }.Select(c => app[c]));

                // OK confirms the upload. Only sp1 now differs from the unit, and it is stored
                // without its decimal point, so 4,20 becomes 420.
                Ui.Answer("OK");
                app.Click("buttonUpload");
                Assert.Equal("420", app.Unit("pg sp1"));
                // The file now holds a warning slope maximum of 1,00 for the next session to
                // ignore.
                File.WriteAllLines(path, File.ReadAllLines(path).Select(l => l.StartsWith("warGmax :") ? "warGmax :1,00" : l));
            }
            // A unit in a config role takes the file's values but not its limits.
            using (new StandIn("--adapter 2"))
            using (var app = new App())
            {
                app.Connect();
                Ui.Answer(path);
                app.Menu("openConfigurationToolStripMenuItem");
                // The new unit's download gives 61,00, so reading 61,00 after the open shows the
                // file's 1,00 was not applied, while its sp1 of 4,20 was.
                Assert.Equal(new[] { "4,20", "61,00" }, new[] { "tb_sp1", "boxWarSteigungMax" }.Select(c => app[c]));
            }
            File.Delete(path);
        }

        [Fact]
        public void ErrorLog_ListsAllOrTheLastEntriesNewestLast_OnlyWhenConnected()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                // Each write of the user text through SendCmd adds one log entry; together with
                // the unit's START entry that makes 25.
                for (int i = 1; i <= 24; i++)
                    app.Unit("ps usrtxt LOG" + i);
                app.Tab("tabPage3");

                app.Click("getErrorLog");
                var all = app.LogLines;
                Assert.Equal(25, all.Length);
                Assert.EndsWith("START", all.First());
                Assert.EndsWith("PARAM USRTXT LOG23->LOG24", all.Last());
                // The 20 button keeps only the newest 20 of the 25 entries, so the first five drop
                // out.
                app.Click("getErrorLog20");
                Assert.Equal(all.Skip(5), app.LogLines);
                // With fewer than 100 entries, the 100 button lists them all.
                app.Click("getErrorLog100");
                Assert.Equal(all, app.LogLines);
            }
            // No StandIn and no Connect here, so the form has no unit.
            using (var app = new App())
            {
                // Each handler opens one message, and the three OKs close them in call order.
                Ui.Answer("OK", "OK", "OK");
                // The handlers are invoked by name with a null sender. The first one's text
                // differs from the other two.
                foreach (string handler in new[] { "getErrorLog_Click", "getErrorLog100_Click", "getErrorLog20_Click" })
                    app.Call(handler, null, EventArgs.Empty);
                Assert.Equal(new[] { "Please first connect to device.", "Please connect to device.", "Please connect to device." }, Ui.Messages);
            }
        }

        [Fact]
        public void ErrorLog_SavedAsTextImportsBack()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                app.Tab("tabPage3");
                app.Click("getErrorLog");
                var read = app.LogLines;
                string path = TempFile(".txt");
                Ui.Answer(path);
                app.Click("buttonSaveErrorLog");

                // The saved file separates entries with carriage returns, so splitting on them and
                // dropping empties gives back the listed lines.
                Assert.Equal(read, File.ReadAllText(path).Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries));
                Ui.Answer(path);
                app.Click("importAnalyzeLog");
                // An import appends to the list instead of replacing it, so every line appears
                // twice.
                Assert.Equal(read.Concat(read), app.LogLines);
                File.Delete(path);
            }
        }

        [Fact]
        public void Flp_EditSurvivesUploadAndDownload_AndTheSavedFileOpensBack()
        {
            using (new StandIn())
            using (var app = new App())
            {
                app.Connect();
                app.Tab("tabPage1");
                app.Click("flp_download");
                Assert.Equal(new[] { "96MU", "10", "390" }, new[] { "maskedTextBox1", "maskedTextBox2", "maskedTextBox41" }.Select(c => app[c]));

                app["maskedTextBox2"] = "77";
                app.Click("flp_upload");
                // label47 reports the upload result: done after a change, and no update needed
                // when the boxes match the unit.
                Assert.Equal("done", app["label47"]);
                // Clearing the box before the next download proves that the 77 comes from the
                // unit.
                app["maskedTextBox2"] = "";
                app.Click("flp_download");
                Assert.Equal("77", app["maskedTextBox2"]);
                app.Click("flp_upload");
                Assert.Equal("no update needed", app["label47"]);

                string path = TempFile(".flp");
                Ui.Answer(path);
                app.Menu("saveFLPToolStripMenuItem");
                // maskedTextBox2 is saved under the CAL1 key.
                Assert.Contains("CAL1 :77", File.ReadAllLines(path));
                // Both boxes are changed before the open, so matching values can only come from
                // the file.
                app["maskedTextBox2"] = "1";
                app["maskedTextBox41"] = "";
                Ui.Answer(path);
                app.Menu("openFLPToolStripMenuItem");
                Assert.Equal(new[] { "77", "390" }, new[] { "maskedTextBox2", "maskedTextBox41" }.Select(c => app[c]));
                File.Delete(path);
            }
        }
    }
}
