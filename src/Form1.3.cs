/*
 * Reads and writes a unit's settings over the serial port and mirrors them into the form's
 * controls and the cached unitData record, using "pg NAME" queries and "ps NAME VALUE" writes. The
 * get methods send a query, match the reply by substring or whole string, select a combo item, and
 * copy the shown text into unitData. The set methods turn the selected item into a code and hand
 * it to sendParameterUpdate. sendParameterUpdate writes once, reads back until the reply equals
 * the value, and on a match records it through updateUnitDataTable. CheckPPvsSP and CheckIEvsIB
 * validate edited values against unitData and then write only the changed ones, while updateTable
 * pushes the whole unitData record back into the controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;
using System.Collections.Generic;

namespace DrasaTo
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Queries the unit type and rebuilds the cunittype list to match. Reply codes are tested
        /// by substring in the order 1, 2, 3, 4, and the first hit wins. Codes 1 and 2 share the
        /// pH/redox list and differ only in which item is shown, and unitType becomes 1, 2 or 3 for
        /// pH, redox and LF. A reply without any of these digits leaves unitType unchanged and the
        /// list empty.
        /// </summary>
        void UnitTypeOEM()
        {
            string cOEMdata = " ";


            // Clearing first means the code-3 branch and an unmatched reply both leave cunittype
            // with no items.
            cunittype.Items.Clear();

            cOEMdata = SendCmd("pg typ");

            if (cOEMdata.Contains("1"))
            {
                cunittype.Items.AddRange(new object[] { "pH", "redox" });
                cunittype.Text = cunittype.Items[0].ToString();
                unitType = 1;
                unitData.unittype = cunittype.Text;

            }
            else if (cOEMdata.Contains("2"))
            {
                cunittype.Items.AddRange(new object[] { "pH", "redox" });
                cunittype.Text = cunittype.Items[1].ToString();
                unitType = 2;
                unitData.unittype = cunittype.Text;

            }
            else if (cOEMdata.Contains("3"))
            {
                // Code 3 sets unitType to 4 without filling the list or touching
                // unitData.unittype.
                unitType = 4;

            }
            else if (cOEMdata.Contains("4"))
            {

                // The four LF items must be in place before getLFMeasTypeOEM runs, since it picks
                // the shown text by index 0 to 3.
                cunittype.Items.AddRange(new object[] { "LF-1", "LF-2", "LF-3", "LF-4" });
                getLFMeasTypeOEM();
                unitType = 3;
                // This is read after getLFMeasTypeOEM, so the cached text is the chosen LF
                // subtype; for example, a SUBTYP reply of "2" stores "LF-2".
                unitData.unittype = cunittype.Text;
            }
        }
        /// <summary>
        /// Reads the LF subtype and shows the matching LF item, with subUnitType set to the item
        /// index plus one (1 to 4). Like UnitTypeOEM, it tests digits by substring in ascending
        /// order. With no digit 1 to 4 in the reply, neither the text nor subUnitType changes.
        /// </summary>
        void getLFMeasTypeOEM()
        {
            string cOEMdata = " ";

            cOEMdata = SendCmd("pg SUBTYP");

            if (cOEMdata.Contains("1"))
            {
                cunittype.Text = cunittype.Items[0].ToString();
                subUnitType = 1;
            }
            else if (cOEMdata.Contains("2"))
            {

                cunittype.Text = cunittype.Items[1].ToString();
                subUnitType = 2;

            }
            else if (cOEMdata.Contains("3"))
            {
                cunittype.Text = cunittype.Items[2].ToString();
                subUnitType = 3;
            }
            else if (cOEMdata.Contains("4"))
            {
                cunittype.Text = cunittype.Items[3].ToString();
                subUnitType = 4;
            }
        }

        /// <summary>
        /// Turns the selected cunittype item into the type code that UnitTypeOEM reads back: 1 for
        /// pH, 2 for redox and 4 for any LF item. For LF, the subtype 1 to 4 is written before the
        /// type, and each write waits for its own readback. The 100 ms pause separates the SUBTYP
        /// exchange from the TYP write.
        /// </summary>
        void setUnitType()
        {
            string cdata = " ";
            string subdata = " ";

            switch (cunittype.Items[cunittype.SelectedIndex].ToString())
            {
                case "redox":
                    cdata = "2";
                    break;

                case "LF-1":
                    cdata = "4";
                    subdata = "1";
                    sendParameterUpdate("SUBTYP", subdata);
                    break;

                case "LF-2":
                    cdata = "4";
                    subdata = "2";
                    sendParameterUpdate("SUBTYP", subdata);
                    break;
                case "LF-3":
                    cdata = "4";
                    subdata = "3";
                    sendParameterUpdate("SUBTYP", subdata);
                    break;
                case "LF-4":
                    cdata = "4";
                    subdata = "4";
                    sendParameterUpdate("SUBTYP", subdata);
                    break;
                // Any item text not listed above falls through to pH, code "1".
                case "pH":
                default:
                    cdata = "1";
                    break;
            }
            Delay(100);

            sendParameterUpdate("TYP", cdata);
        }
        /// <summary>
        /// Reads the display level code 0 to 3 and shows the intensity item with the same index, so
        /// the intensity list must hold its levels in code order. A reply containing none of these
        /// digits shows "error", and whatever is shown is cached in unitData.displayintensity.
        /// </summary>
        void getDisplayIntensity()
        {
            string spData = " ";


            spData = SendCmd("pg DISP");

            if (spData.Contains("0"))
            {
                intensity.Text = intensity.Items[0].ToString();
            }
            else if (spData.Contains("1"))
            {
                intensity.Text = intensity.Items[1].ToString();
            }
            else if (spData.Contains("2"))
            {
                intensity.Text = intensity.Items[2].ToString();
            }
            else if (spData.Contains("3"))
            {
                intensity.Text = intensity.Items[3].ToString();
            }
            else
            {
                intensity.Text = "error";
            }
            unitData.displayintensity = intensity.Text;
        }
        /// <summary>
        /// Maps the selected intensity item to code 0 to 3 by looking for LOW, MID, HIGH or MAX in
        /// its text, in that order. An item containing none of these words sends nothing.
        /// </summary>
        void setDisplayIntensity()
        {
            string dispData = " ";

            if (intensity.SelectedItem.ToString().Contains("LOW"))
            {
                dispData = "0";
            }
            else if (intensity.SelectedItem.ToString().Contains("MID"))
            {
                dispData = "1";
            }
            else if (intensity.SelectedItem.ToString().Contains("HIGH"))
            {
                dispData = "2";
            }
            else if (intensity.SelectedItem.ToString().Contains("MAX"))
            {
                dispData = "3";
            }
            else
            {
                return;
            }
            sendParameterUpdate("DISP", dispData);
        }
        /// <summary>
        /// Reads the daylight-saving state: ENABLE selects item 0 and DISABLE selects item 1, so
        /// the list must hold the on entry first. ENABLE is tested first, and since "DISABLE" does
        /// not contain "ENABLE" the two cannot be confused. Any other reply shows "error", which is
        /// cached as well.
        /// </summary>
        void getDaylightsaving()
        {
            string dlData = " ";

            dlData = SendCmd("pg DAYLIGHTSAVING");

            if (dlData.Contains("ENABLE"))
            {
                daylight.Text = daylight.Items[0].ToString();
            }
            else if (dlData.Contains("DISABLE"))
            {
                daylight.Text = daylight.Items[1].ToString();
            }
            else
            {
                daylight.Text = "error";
            }
            unitData.Daylightsaving = daylight.Text;
        }
        /// <summary>
        /// Writes ENABLE for an item containing ON and DISABLE for one containing OFF, testing ON
        /// first. Any other item sends nothing.
        /// </summary>
        void setDaylightsaving()
        {
            string dslData = " ";
            if (daylight.SelectedItem.ToString().Contains("ON"))
            {
                dslData = "ENABLE";
            }
            else if (daylight.SelectedItem.ToString().Contains("OFF"))
            {
                dslData = "DISABLE";
            }
            else
            {
                return;
            }
            sendParameterUpdate("DAYLIGHTSAVING", dslData);
        }
        /// <summary>
        /// Works out the start mode from two settings. When OPMODESTORE is ENABLE, the unit keeps
        /// its last mode and item 2 is shown without asking for OPMODESTART. If OPMODESTORE answers
        /// neither ENABLE nor DISABLE, the combo text is left as it was, and that old text is what
        /// gets cached.
        /// </summary>
        void GetOpModeStart()
        {
            string spData = " ";

            spData = SendCmd("pg OPMODESTORE");
            if (spData.Contains("ENABLE"))
            {
                opModeStart.Text = opModeStart.Items[2].ToString();
            }
            else if (spData.Contains("DISABLE"))
            {
                // OPMODESTART is read only here, so on DISABLE an AUTO reply selects item 0 and
                // MAN selects item 1.
                spData = SendCmd("pg OPMODESTART");
                if (spData.Contains("AUTO"))
                {
                    opModeStart.Text = opModeStart.Items[0].ToString();
                }
                else if (spData.Contains("MAN"))
                {
                    opModeStart.Text = opModeStart.Items[1].ToString();
                }
                else
                {
                    opModeStart.Text = "error";
                }
            }
            unitData.opModeStart = opModeStart.Text;
        }
        /// <summary>
        /// Reverses GetOpModeStart. AUTO and MAN write the start mode and then turn storing off,
        /// while LAST only turns storing on and leaves the unit's start mode as it is. Any other
        /// item text is treated as MAN.
        /// </summary>
        void SetOpModeStart()
        {
            switch (opModeStart.Items[opModeStart.SelectedIndex].ToString())
            {
                case "AUTO":
                    sendParameterUpdate("OPMODESTART", "AUTO");
                    sendParameterUpdate("OPMODESTORE", "DISABLE");
                    break;
                case "LAST":
                    sendParameterUpdate("OPMODESTORE", "ENABLE");
                    break;

                case "MAN":
                default:
                    sendParameterUpdate("OPMODESTART", "MAN");
                    sendParameterUpdate("OPMODESTORE", "DISABLE");
                    break;
            }
        }
        /// <summary>
        /// Reads the type id as hexadecimal text; for example, a reply of "1A" gives 26. Each
        /// conversion failure caught here writes a console message and sets TypID to 0, so 0 also
        /// stands for an unreadable id.
        /// </summary>
        void GetTypID()
        {
            string tID = " ";


            tID = SendCmd("pg typid");

            try
            {
                TypID = Convert.ToInt32(tID, 16);
            }
            catch (ArgumentException)
            {
                Console.WriteLine("Unable to convert.");
                TypID = 0;
                return;
            }
            catch (FormatException)
            {
                Console.WriteLine("Unable to convert.");
                TypID = 0;
                return;
            }
            catch (OverflowException)
            {
                Console.WriteLine("is out of range of the Int32 type.");
                TypID = 0;
                return;
            }
        }
        /// <summary>
        /// Asks for the firmware version by writing "v" and a carriage return straight to the port
        /// rather than through SendCmd, then waits 500 ms and takes whatever is buffered. The text
        /// goes through RemoveTailString with "b", loses its CR and LF characters, and then goes
        /// through RemoveFromIndexTillStart with the "SWVersion:" marker before being returned.
        /// </summary>
        string getSwVersion()
        {
            string rData = " ";
            int tempTime = 0;

            tempTime = serialPort1.ReadTimeout;
            // The 500 ms timeout applies only during this exchange; the saved value is put back
            // before returning.
            serialPort1.ReadTimeout = 500;
            serialPort1.Write("v\r");
            Delay(500);

            rData = ReadExisting();

            rData = RemoveTailString(rData, "b");
            rData = rData.Replace("\r", "");
            rData = rData.Replace("\n", "");
            rData = RemoveFromIndexTillStart(rData, "SWVersion:");
            serialPort1.ReadTimeout = tempTime;

            return rData;
        }
        /// <summary>
        /// Sends the reset command, then waits 4 s before checkAutoDetectAfterReset so the unit has
        /// time to restart before it is addressed again.
        /// </summary>
        void resetUnit()
        {
            serialPort1.Write("xx\r");
            Delay(4000);
            checkAutoDetectAfterReset();
        }
        /// <summary>
        /// Determines the interface adapter type, stores it in adapterType and returns it. A
        /// sw_version containing "RV1.2" gives 2 without asking the unit. Otherwise the whole reply
        /// is compared with the listed codes rather than searched by substring, so any other reply,
        /// including one with extra characters, ends in 7.
        /// </summary>
        int checkadapterType()
        {

            if (unitData.sw_version.Contains("RV1.2"))
            {
                adapterType = 2; //adapter 232 RJ25 - Chn.1
            }
            else
            {
                switch (SendCmd("pg adapter"))
                {
                    case "2":
                        adapterType = 2; //adapter 232 RJ25 - Chn.1
                        break;
                    case "12":
                        adapterType = 12; //adapter 232 RJ25 - Chn.2
                        break;
                    case "4":
                        adapterType = 4; //adapter RS485
                        break;
                    case "1":
                        adapterType = 1; //adapter PROFIBUS
                        break;
                    case "3":
                        adapterType = 3; //adapter PROFINET
                        break;
                    case "7":
                    default:
                        adapterType = 7; //adapter ETHERNET
                        break;
                }
            }
            return adapterType;
        }
        /// <summary>
        /// Follows the same pattern as checkadapterType for the temperature option. "RV1.2"
        /// firmware gives 0 without asking. Otherwise only an exact "ENABLE" reply gives 1, and any
        /// other reply gives 0; the result is kept in HWTempOption and returned.
        /// </summary>
        int checkHwTempOption()
        {

            if (unitData.sw_version.Contains("RV1.2"))
            {
                HWTempOption = 0; //TemperatureOption disable
            }
            else
            {
                switch (SendCmd("pg TOPT"))
                {
                    case "ENABLE":
                        HWTempOption = 1; //TemperatureOption enable
                        break;
                    case "DISABLE":
                    default:
                        HWTempOption = 0; //TemperatureOption disable
                        break;
                }
            }
            return HWTempOption;
        }
        /// <summary>
        /// Writes one parameter and confirms it by reading it back. The value is sent once with
        /// "ps", and the loop then reads with "pg" until the reply equals the value, with CR
        /// removed from both sides. A match caches the value in unitData under the read-back name
        /// and returns true. Only the readback is retried, never the write, and the read timeout
        /// stays at 500 ms until either return restores it.
        /// </summary>
        bool sendParameterUpdate(String parameter, String value)
        {
            String cmdBuff = " ";
            int count = 0;
            int tempTime = 0;

            tempTime = serialPort1.ReadTimeout;
            serialPort1.ReadTimeout = 500;

            // The value is converted before sending, so the later comparison is made against this
            // converted form, not the text the caller passed in.
            value = HandleDecPoint(parameter, value);

            SendCmd("ps " + parameter + " " + value);
            Delay(100);
            while (true)
            {
                // Names ending in x are written under their own name but read back and cached
                // under the plain name; for example, "pp1x" reads "pp1". Because parameter is
                // reassigned here, a retry pass finds the plain name and skips this mapping.
                switch (parameter)
                {
                    case "pp1x":
                        parameter = "pp1";
                        break;
                    case "pp2x":
                        parameter = "pp2";
                        break;
                    case "sp1x":
                        parameter = "sp1";
                        break;
                    case "sp2x":
                        parameter = "sp2";
                        break;
                    case "ibx":
                        parameter = "ib";
                        break;
                    case "iex":
                        parameter = "ie";
                        break;
                    case "tempx":
                        parameter = "temp";
                        break;
                    case "altx":
                        parameter = "alt";
                        break;
                    // For these four limits, a value starting with a minus goes through
                    // RemoveSubString with "-" before it is compared with the readback.
                    case "omine":
                        if (value.IndexOf('-') == 0)
                            value = RemoveSubString(value, "-");
                        break;
                    case "ominw":
                        if (value.IndexOf('-') == 0)
                            value = RemoveSubString(value, "-");
                        break;
                    case "gmine":
                        if (value.IndexOf('-') == 0)
                            value = RemoveSubString(value, "-");
                        break;
                    case "gminw":
                        if (value.IndexOf('-') == 0)
                            value = RemoveSubString(value, "-");
                        break;
                    // The readback for ifu is a text code, not the number written. "1" is expected
                    // back as STROMFKT_0_20 and anything else as STROMFKT_4_20. A later pass finds
                    // the code already in place and keeps it.
                    case "ifu":
                        if (String.Compare(value, "1") == 0)
                            value = "STROMFKT_0_20";
                        else if (!value.StartsWith("STROMFKT_"))
                            value = "STROMFKT_4_20";
                        break;
                }
                cmdBuff = SendCmd("pg " + parameter);
                cmdBuff = cmdBuff.Replace("\r", "");
                value = value.Replace("\r", "");
                Delay(200);
                // The comparison is ordinal and exact, so the readback must match character for
                // character, including case and the decimal form that HandleDecPoint produced.
                if (String.Compare(value, cmdBuff) == 0)
                {
                    updateUnitDataTable(parameter, value);
                    serialPort1.ReadTimeout = tempTime;
                    return true;
                }
                // count is tested before it is incremented, so failed reads with count 0 to 4 wait
                // 700 ms and retry. The sixth failed read, with count 5, reports the error and
                // returns false.
                if (count++ >= 5)
                {
                    MessageBox.Show("Communication error RX!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    serialPort1.ReadTimeout = tempTime;
                    return false;
                }
                Delay(700);
            }
        }
        /// <summary>
        /// Scans errorLogBox items in list order and matches each item's text against the
        /// calibration tags by substring. The number after ": " is taken by
        /// extractNumberAfterValue. The first item that matches any tag ends the scan.
        /// </summary>
        void analyzeErrorLog_ph()
        {
            analyzeData[] analyzeBuffer = new analyzeData[1000];

            int ae = 0;

            foreach (object test in errorLogBox.Items)
            {
                if (test.ToString().Contains("INFO_CAL1"))
                {
                    analyzeBuffer[ae].cal1data = extractNumberAfterValue(test.ToString());
                    ae++;
                    return;
                }
                else if (test.ToString().Contains("INFO_CAL2"))
                {
                    analyzeBuffer[ae].cal2data = extractNumberAfterValue(test.ToString());
                    ae++;
                    return;
                }
                else if (test.ToString().Contains("INFO_EICHUNG_GRADIENT"))
                {
                    analyzeBuffer[ae].cal1gradient = extractNumberAfterValue(test.ToString());
                    ae++;
                    return;

                }
                else if (test.ToString().Contains("INFO_EICHUNG_OFFSET"))
                {
                    analyzeBuffer[ae].cal1offset = extractNumberAfterValue(test.ToString());
                    ae++;
                    return;

                }
                else if (test.ToString().Contains("INFO_EICHUNG_GRADIENT"))
                {
                    analyzeBuffer[ae].cal2gradient = extractNumberAfterValue(test.ToString());
                    ae++;
                    return;

                }
                else if (test.ToString().Contains("INFO_EICHUNG_OFFSET"))
                {
                    analyzeBuffer[ae].cal2offset = extractNumberAfterValue(test.ToString());
                    ae++;
                    return;

                }
            }
        }
        /// <summary>
        /// Takes the integer after the first ": " in a log line. Remove keeps the text up to and
        /// including ": ", RemoveSubString is given that prefix, and what it returns is parsed with
        /// Convert.ToInt32. For "INFO_CAL1: 712", the prefix is "INFO_CAL1: " and the remaining
        /// "712" gives 712. Non-integer text makes Convert.ToInt32 throw, and nothing here catches
        /// it.
        /// </summary>
        int extractNumberAfterValue(string buffer)
        {
            string errBuffer = "";
            int checksum;
            // Without ": ", IndexOf returns -1, so the prefix becomes just the first character.
            checksum = buffer.IndexOf(": ") + 2;
            errBuffer = buffer.Remove(checksum);
            buffer = RemoveSubString(buffer, errBuffer);

            return Convert.ToInt32(buffer);

        }
        /// <summary>
        /// Validates the two switch-point pairs in tb_pp1, tb_sp1, tb_pp2 and tb_sp2, and writes
        /// only the boxes whose text differs from the cached unitData value. If nothing changed, it
        /// returns false with no port traffic. Otherwise all four boxes are parsed and checked
        /// together, and each violating box is painted OrangeRed. Any violation shows the rule and
        /// returns false before anything is sent. When all checks pass, the changed values are
        /// written and true is returned, whatever the writes report.
        /// </summary>
        bool CheckPPvsSP()
        {
            bool change = false;
            string checkstr;
            int MeasRange = 0;

            double PP1double = 0;
            double SP1double = 0;
            double PP2double = 0;
            double SP2double = 0;

            bool changePP1 = false;
            bool changeSP1 = false;
            bool changePP2 = false;
            bool changeSP2 = false;
            bool Time2return = true;

            if (String.Compare(tb_pp2.Text, unitData.pp2) != 0)
                changePP2 = true;

            if (String.Compare(tb_sp2.Text, unitData.sp2) != 0)
                changeSP2 = true;

            if (String.Compare(tb_pp1.Text, unitData.pp1) != 0)
                changePP1 = true;

            if (String.Compare(tb_sp1.Text, unitData.sp1) != 0)
                changeSP1 = true;

            if (changeSP1 | changePP1 | changeSP2 | changePP2)
                change = true;
            else
                return false; //nothing to do

            //PP2 check
            checkstr = HandleDecPoint("pp2", tb_pp2.Text);
            // Text that does not parse counts as below every range, so its box is refused in red.
            try { PP2double = double.Parse(checkstr); } catch { PP2double = double.MinValue; }

            //SP2 check
            checkstr = HandleDecPoint("sp2", tb_sp2.Text);
            try { SP2double = double.Parse(checkstr); } catch { SP2double = double.MinValue; }

            //PP1 check
            checkstr = HandleDecPoint("pp1", tb_pp1.Text);
            try { PP1double = double.Parse(checkstr); } catch { PP1double = double.MinValue; }

            //SP1 check
            checkstr = HandleDecPoint("sp1", tb_sp1.Text);
            try { SP1double = double.Parse(checkstr); } catch { SP1double = double.MinValue; }

            // All four boxes are reset to white first, so a box refused in an earlier check but
            // now valid loses its red colour.
            tb_sp1.BackColor = Color.White;
            tb_pp1.BackColor = Color.White;
            tb_sp2.BackColor = Color.White;
            tb_pp2.BackColor = Color.White;
            tb_sp2.Refresh();
            tb_pp2.Refresh();
            tb_sp1.Refresh();
            tb_pp1.Refresh();

            // For LF, the chain SP1 ≤ PP1 < SP2 ≤ PP2 must hold within 0 to 200, with at least 1
            // between PP1 and SP2. For example, SP1 10, PP1 50, SP2 51, PP2 150 passes, but SP2 50
            // paints both PP1 and SP2 red.
            if (unitType == 3) //LF
            {
                MeasRange = 200; //200mS, max 0-100%Imax

                if (SP1double < 0 || SP1double > PP1double)
                {
                    tb_sp1.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (PP1double < SP1double || PP1double > SP2double - 1)
                {
                    tb_pp1.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (SP2double < PP1double + 1 || SP2double > PP2double)
                {
                    tb_sp2.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (PP2double < SP2double || PP2double > MeasRange)
                {
                    tb_pp2.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
            }
            else if (unitType == 1) //pH
            {
                // For pH, each pair is checked only within itself: PP1 ≤ SP1 and SP2 ≤ PP2, all
                // within 0 to 1400, with no condition linking pair 1 to pair 2. The numbers
                // compared are the ones HandleDecPoint returned.
                if (PP1double < 0 || PP1double > SP1double)
                {
                    tb_pp1.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (SP1double < PP1double || SP1double > 1400)
                {
                    tb_sp1.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (SP2double < 0 || SP2double > PP2double)
                {
                    tb_sp2.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (PP2double < SP2double || PP2double > 1400)
                {
                    tb_pp2.BackColor = Color.OrangeRed;
                    Time2return = false;
                }

            }
            else
            {

                // Any other unit type, redox included, uses the same pairing as pH but with the
                // range -1500 to 1500.
                if (PP1double < -1500 || PP1double > SP1double)
                {
                    tb_pp1.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (SP1double < PP1double || SP1double > 1500)
                {
                    tb_sp1.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (SP2double < -1500 || SP2double > PP2double)
                {
                    tb_sp2.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
                if (PP2double < SP2double || PP2double > 1500)
                {
                    tb_pp2.BackColor = Color.OrangeRed;
                    Time2return = false;
                }
            }

            tb_sp2.Refresh();
            tb_pp2.Refresh();
            tb_sp1.Refresh();
            tb_pp1.Refresh();

            // The message depends only on whether the unit is LF and is the same whichever box
            // failed.
            if (Time2return == false)
            {
                if (unitType == 3) //LF
                {
                    MessageBox.Show("Rule: 0<SP1<PP1<SP2<PP2", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("Rule: 0<PP1<SP1<SP2<PP2", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }


            // Writes go out in the order SP1, PP1, SP2, PP2, each under its x-name so that
            // sendParameterUpdate reads back and caches the plain name. The raw box text is
            // passed, because sendParameterUpdate applies HandleDecPoint itself.
            if (changeSP1 == true)
            {
                sendParameterUpdate("sp1x", tb_sp1.Text);
            }
            if (changePP1 == true)
            {
                sendParameterUpdate("pp1x", tb_pp1.Text);
            }
            if (changeSP2 == true)
            {
                sendParameterUpdate("sp2x", tb_sp2.Text);
            }
            if (changePP2 == true)
            {
                sendParameterUpdate("pp2x", tb_pp2.Text);
            }
            return change;

        }
        /// <summary>
        /// Validates the current-output start (tb_ib) and end (tb_ie) against the cached unitData
        /// values and writes the ones that changed. If nothing changed, it returns false. A start
        /// not below the end paints both boxes red, shows the rule and returns false. Otherwise the
        /// changes are written in an order that keeps the unit's start below its end after each
        /// write, and true is returned.
        /// </summary>
        bool CheckIEvsIB()
        {
            bool change = false;
            string checkstr;
            double endstrom = 0;
            double anfang = 0;
            double IBdouble = 0;
            double IEdouble = 0;

            bool changeIE = false;
            bool changeIB = false;
            bool doneIE = false;
            bool doneIB = false;

            bool Time2return = true;

            if (String.Compare(tb_ie.Text, unitData.ie) != 0)
                changeIE = true;
            else
                doneIE = true;

            if (String.Compare(tb_ib.Text, unitData.ib) != 0)
                changeIB = true;
            else
                doneIB = true;

            if (changeIE | changeIB)
                change = true;
            else
                return false; //nothing to do

            //IB check
            checkstr = HandleDecPoint("ibx", tb_ib.Text);
            // Text that does not parse counts as a start above and an end below any other, so it is
            // refused in red.
            try { IBdouble = double.Parse(checkstr); } catch { IBdouble = double.MaxValue; }

            //IE check
            checkstr = HandleDecPoint("iex", tb_ie.Text);
            try { IEdouble = double.Parse(checkstr); } catch { IEdouble = double.MinValue; }

            // anfang and endstrom hold the start and end the unit currently has, taken from the
            // cached text through removeDecPoint; text that does not parse counts as 0.
            checkstr = removeDecPoint(unitData.ib);
            try { anfang = double.Parse(checkstr); } catch { anfang = 0; }

            checkstr = removeDecPoint(unitData.ie);
            try { endstrom = double.Parse(checkstr); } catch { endstrom = 0; }

            tb_ib.BackColor = Color.White;
            tb_ie.BackColor = Color.White;
            tb_ib.Refresh();
            tb_ie.Refresh();

            if (IBdouble >= IEdouble)
            {
                tb_ib.BackColor = Color.OrangeRed;
                tb_ie.BackColor = Color.OrangeRed;
                Time2return = false;
            }
            tb_ib.Refresh();
            tb_ie.Refresh();

            if (Time2return == false)
            {

                MessageBox.Show("Rule: Current Start<End", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Each pass writes a changed start only if it is below the unit's present end, and a
            // changed end only if it is above the present start, updating these after each write.
            // For example, with cached values 4 and 20 and new values 22 and 30, the first pass
            // skips the start because 22 is not below 20 and writes the end 30; the second pass
            // then writes the start 22. An unchanged value counts as done from the outset.
            do
            {
                if (changeIB == true & IBdouble < endstrom)
                {
                    sendParameterUpdate("ibx", tb_ib.Text);
                    anfang = IBdouble;
                    doneIB = true;
                }


                if (changeIE == true & IEdouble > anfang)
                {
                    sendParameterUpdate("iex", tb_ie.Text);
                    endstrom = IEdouble;
                    doneIE = true;
                }

            } while (doneIE == false | doneIB == false);



            return change;

        }
        /// <summary>
        /// Stores a confirmed value in the unitData field for the given read-back name. Most names
        /// copy the text as is. lang, ifux, alfx, tcomp and ttype translate a numeric code into
        /// display text and store "Error" for any unlisted code. A name not listed here changes
        /// nothing.
        /// </summary>
        void updateUnitDataTable(String index, String value)
        {
            switch (index)
            {
                case "usrtxt":
                    unitData.usrtxt = value;
                    break;
                case "pp1":
                    unitData.pp1 = value;
                    break;
                case "sp1":
                    unitData.sp1 = value;
                    break;
                case "pp2":
                    unitData.pp2 = value;
                    break;
                case "sp2":
                    unitData.sp2 = value;
                    break;
                case "ib":
                    unitData.ib = value;
                    break;
                case "ie":
                    unitData.ie = value;
                    break;
                case "alt":
                    unitData.al_time = value;
                    break;
                case "id":
                    unitData.impdauer = value;
                    break;
                case "cyc":
                    unitData.cycle = value;
                    break;
                case "temp":
                    unitData.temp = value;
                    break;
                case "tc":
                    unitData.tc = value;
                    break;
                case "gmaxw":
                    unitData.warGmax = value;
                    break;
                case "gminw":
                    unitData.warGmin = value;
                    break;
                case "omaxw":
                    unitData.warOmax = value;
                    break;
                case "ominw":
                    unitData.warOmin = value;
                    break;
                case "gmaxe":
                    unitData.errGmax = value;
                    break;
                case "gmine":
                    unitData.errGmin = value;
                    break;
                case "omaxe":
                    unitData.errOmax = value;
                    break;
                case "omine":
                    unitData.errOmin = value;
                    break;
                case "disp":
                    unitData.displayintensity = value;
                    break;
                case "lang":
                    switch (value)
                    {
                        case "1":
                            unitData.language = "German";
                            break;
                        case "2":
                            unitData.language = "English";
                            break;
                        case "3":
                            unitData.language = "Netherlands";
                            break;
                        default:
                            unitData.language = "Error";
                            break;
                    }

                    break;
                case "typ":
                    unitData.unittype = value;
                    break;
                case "ifux":
                    switch (value)
                    {
                        case "1":
                            unitData.i_fct = "0-20";
                            break;
                        case "2":
                            unitData.i_fct = "4-20";
                            break;

                        default:
                            unitData.i_fct = "Error";
                            break;
                    }
                    break;
                case "alfx":
                    switch (value)
                    {
                        case "1":
                            unitData.al_fct = "Daueralarm";
                            break;
                        case "2":
                            unitData.al_fct = "Wischalarm";
                            break;
                        default:
                            unitData.al_fct = "Error";
                            break;
                    }
                    break;
                case "tcomp":
                    switch (value)
                    {
                        case "1":
                            unitData.tempFunction = "AUTO";
                            break;
                        case "2":
                            unitData.tempFunction = "MAN";
                            break;

                        default:
                            unitData.tempFunction = "Error";
                            break;
                    }
                    break;
                case "ttype":
                    switch (value)
                    {
                        case "1":
                            unitData.tempSensor = "PT100";
                            break;
                        case "2":
                            unitData.tempSensor = "PT1000";
                            break;

                        default:
                            unitData.tempSensor = "Error";
                            break;
                    }
                    break;
                case "toset":
                    unitData.tempOffset = value;
                    break;
            }
        }
        /// <summary>
        /// Copies every cached unitData field into its control, the reverse of the get methods. The
        /// controls therefore show whatever unitData holds, including any "error" text the get
        /// methods cached.
        /// </summary>
        void updateTable()
        {
            seriennr.Text = unitData.serial;
            cmserial.Text = unitData.cmserial;
            fmserial.Text = unitData.fmserial;
            swversion.Text = unitData.sw_version;
            usrtxt.Text = unitData.usrtxt;
            tb_pp1.Text = unitData.pp1;
            tb_sp1.Text = unitData.sp1;
            tb_pp2.Text = unitData.pp2;
            tb_sp2.Text = unitData.sp2;
            tb_cal1.Text = unitData.cal1;
            tb_cal2.Text = unitData.cal2;
            tb_ib.Text = unitData.ib;
            tb_ie.Text = unitData.ie;
            tb_altime.Text = unitData.al_time;
            tb_impulsdauer.Text = unitData.impdauer;
            tb_cycles.Text = unitData.cycle;
            tb_temp.Text = unitData.temp;
            tb_tc.Text = unitData.tc;
            boxWarSteigungMax.Text = unitData.warGmax;
            boxWarSteigungMin.Text = unitData.warGmin;
            boxWarOffsetMax.Text = unitData.warOmax;
            boxWarOffsetMin.Text = unitData.warOmin;
            boxErrSteigungMax.Text = unitData.errGmax;
            boxErrSteigungMin.Text = unitData.errGmin;
            boxErrOffsetMax.Text = unitData.errOmax;
            boxErrOffsetMin.Text = unitData.errOmin;
            intensity.Text = unitData.displayintensity;
            tb_language.Text = unitData.language;
            cunittype.Text = unitData.unittype;
            StromFkt.Text = unitData.i_fct;
            alarmFkt.Text = unitData.al_fct;
            manWarnung.Text = unitData.manuelWarnung;
            warStromIndikator.Text = unitData.WarningCurrentIndicator;
            tb_grad_akt.Text = unitData.grad_akt;
            tb_offset_akt.Text = unitData.offset_akt;
            cB_tempFkt.Text = unitData.tempFunction;
            cB_tempSensor.Text = unitData.tempSensor;
            mB_tempOffset.Text = unitData.tempOffset;


        }
    }
}
