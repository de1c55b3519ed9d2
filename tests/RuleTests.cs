/*
 * Exercises Form1's input checks and decimal-point conversions by setting its fields through
 * reflection. Check writes stored switch points into unitData and edited ones into the boxes, then
 * runs CheckPPvsSP. It reads back which boxes turned OrangeRed, and the dialog texts come from
 * Ui.Messages. The decimal tests call the conversion helpers directly on pairs of input and
 * expected output.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DrasaTo.Tests
{
    /// <summary>
    /// The rules that the upload rests on, on a form without a unit: a refused value is never sent.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The four switch-point boxes in the order PP1, SP1, SP2, PP2, which is also the order of
        /// the arrays Check takes.
        /// </summary>
        static string[] SwitchPoints = { "tb_pp1", "tb_sp1", "tb_sp2", "tb_pp2" };

        /// <summary>
        /// CheckPPvsSP returns false for every input used here, valid or not, so a refusal shows
        /// only through red boxes and the message.
        /// </summary>
        static string[] Check(App app, int unitType, string[] stored, string[] boxes)
        {
            // Subtype is 1 throughout. The stored values go into unitData as comma texts.
            app.Set("unitType", unitType, "subUnitType", 1, "unitData.pp1", stored[0], "unitData.sp1", stored[1], "unitData.sp2", stored[2], "unitData.pp2", stored[3]);
            for (int i = 0; i < 4; i++)
                app[SwitchPoints[i]] = boxes[i];
            // An empty queue clears earlier messages and lets every dialog close with OK.
            Ui.Answer();
            Assert.False((bool) app.Call("CheckPPvsSP"));
            return SwitchPoints.Where(b => app.On(f => app.Get<Control>(b).BackColor) == Color.OrangeRed).ToArray();
        }

        [Fact]
        public void CheckPPvsSP_RefusesABadOrderInRedPerUnitType()
        {
            using (var app = new App())
            {
                string[] ph = { "2,00", "4,00", "10,00", "12,00" };
                // Boxes equal to the stored pH values pass with no red box and no message.
                Assert.Empty(Check(app, 1, ph, ph));
                Assert.Empty(Ui.Messages);

                // PP1 at 5,00 above SP1 at 4,00 breaks the pH order, and both boxes of that pair
                // are marked.
                Assert.Equal(new[] { "tb_pp1", "tb_sp1" }, Check(app, 1, ph, new[] { "5,00", "4,00", "10,00", "12,00" }));
                Assert.Equal(new[] { "Rule: 0<PP1<SP1<SP2<PP2" }, Ui.Messages);
                // A PP2 of 14,01 is flagged on its own, even though the order is right.
                Assert.Equal(new[] { "tb_pp2" }, Check(app, 1, ph, new[] { "2,00", "4,00", "10,00", "14,01" }));

                string[] redox = { "-300", "-100", "100", "300" };
                // For redox, a PP1 of -1600 is refused alone and the other three stay unmarked.
                Assert.Equal(new[] { "tb_pp1" }, Check(app, 2, redox, new[] { "-1600", "-100", "100", "300" }));
                // SP2 at 400 above PP2 at 300 marks both boxes.
                Assert.Equal(new[] { "tb_sp2", "tb_pp2" }, Check(app, 2, redox, new[] { "-300", "-100", "400", "300" }));

                string[] lf = { "4,0", "2,0", "8,0", "15,0" };
                // LF units put SP1 below PP1. SP2 equal to PP1 at 4,0 counts as a bad order, so
                // the rule is strict.
                Assert.Equal(new[] { "tb_pp1", "tb_sp2" }, Check(app, 3, lf, new[] { "4,0", "2,0", "4,0", "15,0" }));
                Assert.Equal(new[] { "Rule: 0<SP1<PP1<SP2<PP2" }, Ui.Messages);
                // A PP2 of 20,1 is refused for an LF unit even though the order is right.
                Assert.Equal(new[] { "tb_pp2" }, Check(app, 3, lf, new[] { "4,0", "2,0", "8,0", "20,1" }));
            }
        }

        [Fact]
        public void CheckIEvsIB_RefusesAStartNotBelowTheEnd()
        {
            using (var app = new App())
            {
                // The stored ib and ie are in order; only the boxes hold a start of 20,00 above an
                // end of 4,00.
                app.Set("unitType", 1, "unitData.ib", "4,00", "unitData.ie", "10,00");
                app["tb_ib"] = "20,00";
                app["tb_ie"] = "4,00";
                Ui.Answer();

                Assert.False((bool) app.Call("CheckIEvsIB"));
                Assert.Equal(new[] { "Rule: Current Start<End" }, Ui.Messages);
                Assert.Equal(Color.OrangeRed, app.On(f => app.Get<Control>("tb_ib").BackColor));
                Assert.Equal(Color.OrangeRed, app.On(f => app.Get<Control>("tb_ie").BackColor));
            }
        }

        [Fact]
        public void DecimalPoints_FollowTheUnitTypeAndKeepTheSign()
        {
            using (var app = new App())
            {
                // addDecPoint pads with zeros and keeps the sign: 5 with two decimals becomes
                // 0,05, and -5 becomes -0,05. A seven-digit value and an empty text come back
                // unchanged.
                Assert.Equal(new[] { "0,05", "-0,05", "1,23", "12,34", "0,5", "12", "1234567", "" },
                    new[] { ("5", 2), ("-5", 2), ("123", 2), ("1234", 2), ("5", 1), ("12", 0), ("1234567", 2), ("", 2) }
                        .Select(c => (string) app.Call("addDecPoint", c.Item1, c.Item2)));
                // removeDecPoint drops a comma or a point but keeps leading zeros, and it turns
                // null into an empty text.
                Assert.Equal(new[] { "-005", "15", "7", "" }, new[] { "-0,05", "1.5", "7", null }.Select(v => (string) app.Call("removeDecPoint", v)));

                app.Set("unitType", 1);
                // For a pH unit the listed fields are scaled to two decimals: 7 becomes 700, 1,234
                // loses its third decimal as 123, and -25 becomes -2500. For alt and id, 30 stays
                // 30 and 0.5 only loses its point.
                Assert.Equal(new[] { "150", "700", "5", "123", "-2500", "0", "30", "5" },
                    new[] { ("sp1x", "1,5"), ("sp1", "7"), ("pp1", "0,05"), ("ie", "1,234"), ("ominw", "-25"), ("sp2", "0,00"), ("alt", "30"), ("id", "0.5") }
                        .Select(c => (string) app.Call("HandleDecPoint", c.Item1, c.Item2)));
                app.Set("unitType", 2);
                // Redox values have no decimals, so -100 passes unchanged.
                Assert.Equal("-100", app.Call("HandleDecPoint", "sp1x", "-100"));
                // LF subtype 3 falls to the default case with two decimals, subtype 4 has one.
                app.Set("unitType", 3, "subUnitType", 3);
                Assert.Equal("150", app.Call("HandleDecPoint", "sp1", "1,5"));
                app.Set("subUnitType", 4);
                Assert.Equal("15", app.Call("HandleDecPoint", "sp1", "1,5"));
            }
        }

        [Fact]
        public void DecimalPoints_SurviveTheRoundTripAfterAnUpload()
        {
            using (var app = new App())
            {
                // As download_data leaves an LF unit's limits, then the pairing every upload runs.
                app.Set("unitType", 3, "subUnitType", 1, "unitData.sp1", "2,0", "unitData.warGmin", "-90", "unitData.errGmin", "-80", "unitData.temp", "25,0");
                // For an LF unit, removing the points and adding them back must give each text
                // back exactly, including the whole negative limits.
                app.Call("removeDecpointsFromTable");
                app.Call("addDecpointsToTable");
                Assert.Equal(new[] { "2,0", "-90", "-80", "25,0" }, app.On(f =>
                {
                    var data = Ui.Private(f, "unitData");
                    return new[] { "sp1", "warGmin", "errGmin", "temp" }.Select(n => (string) data.GetType().GetField(n).GetValue(data)).ToArray();
                }));
            }
        }
    }
}
