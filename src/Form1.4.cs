/*
 * Moves unit parameters between this form and the connected device using serial commands.
 * download_data reads the parameters one "pg" command at a time into unitData. It also adapts
 * widgets and tabs to the adapter and unit type, then formats the raw digit strings with decimal
 * commas and refreshes the table. buttonUpload_Click requires such a download first and sends only
 * the fields whose text differs from unitData; when the language or unit type changed, it resets
 * the device and downloads again. addDecpointsToTable and GetDecpointCount hold the same
 * decimal-count table keyed on unitType and subUnitType, and a log import reads a text file into
 * the error log list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DrasaTo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Compares each editable field with the value last downloaded into unitData and pushes
        /// only the differing ones, either through sendParameterUpdate with a short parameter name
        /// or through a set call followed by its get call. Each check steps progress_readbuffer
        /// down by one, so its Maximum has to cover the steps on the path taken, because setting
        /// Value below Minimum throws. String.Compare is case-sensitive here, so a change of letter
        /// case alone counts as a change.
        /// </summary>
        private void checkIfParapeterUpdateNeeded()
        {
            // Kept as three flags so that changes found by CheckPPvsSP and CheckIEvsIB also lead
            // to the table refresh at the end.
            bool Update = false;
            bool Update_PP_SP = false;
            bool Update_IE_IB = false;


            // The bar starts full and each following check counts it down towards zero.
            progress_readbuffer.Value = progress_readbuffer.Maximum;

            if (String.Compare(usrtxt.Text, unitData.usrtxt) != 0)
            {
                // Spaces become underscores only after the comparison, which ran on the text as
                // typed. For example, "a b" against a stored "a_b" counts as changed and is sent
                // as "a_b".
                this.usrtxt.Text = this.usrtxt.Text.Replace(" ", "_");
                sendParameterUpdate("usrtxt", usrtxt.Text);
                Update = true;
            }

            progress_readbuffer.Value--;

            if (String.Compare(intensity.Text, unitData.displayintensity) != 0)
            {
                // Each set call is followed by its matching get call, the same get methods
                // download_data uses when reading.
                setDisplayIntensity();
                getDisplayIntensity();
                Update = true;
            }
            progress_readbuffer.Value--;

            if (String.Compare(daylight.Text, unitData.Daylightsaving) != 0)
            {
                setDaylightsaving();
                getDaylightsaving();
                Update = true;
            }

            progress_readbuffer.Value--;

            if (String.Compare(tb_language.Text, unitData.language) != 0)
            {
                setLanguage();
                getLanguage();
                Update = true;
                // A language change, like a unit type change, sets unitNeedReset, which makes
                // buttonUpload_Click reset the device and download again after this method
                // returns.
                unitNeedReset = true;
            }

            progress_readbuffer.Value--;


            // A unit type change ends the method early. The remaining fields are not compared or
            // sent in this pass, the bar is not set to zero, and the "Nothing to upload" message
            // cannot appear.
            if (String.Compare(cunittype.Text, unitData.unittype) != 0)
            {
                Update = true;
                unitNeedReset = true;
                setUnitType();
                // Adapter type 1 uses UnitType and any other value UnitTypeOEM, the same split
                // download_data makes on checkadapterType.
                if (adapterType == 1)
                    UnitType();
                else
                    UnitTypeOEM();

                // Separators are stripped before being put back, because addDecPoint counts a
                // separator already in the string as a digit.
                removeDecpointsFromTable();
                addDecpointsToTable();

                updateTable();
                return;
            }
            progress_readbuffer.Value--;

            #region PP and SP

            // These two results stay apart from Update and only join it in the final test that
            // decides on the table refresh.
            Update_PP_SP = CheckPPvsSP();
            progress_readbuffer.Value--;

            #endregion

            #region IE and IB

            Update_IE_IB = CheckIEvsIB();
            progress_readbuffer.Value--;

            #endregion

            #region alarm time

            if (String.Compare(tb_altime.Text, unitData.al_time) != 0)
            {
                // Alarm time, pulse duration and cycles go out as "alt", "id" and "cyc"; for these
                // names GetDecpointCount gives 0, 1 and 0 decimals.
                sendParameterUpdate("alt", tb_altime.Text);
                Update = true;
            }
            progress_readbuffer.Value--;

            #endregion

            #region impulsdauer

            if (String.Compare(tb_impulsdauer.Text, unitData.impdauer) != 0)
            {
                sendParameterUpdate("id", tb_impulsdauer.Text);
                Update = true;
            }
            progress_readbuffer.Value--;

            #endregion

            #region cycles

            if (String.Compare(tb_cycles.Text, unitData.cycle) != 0)
            {
                sendParameterUpdate("cyc", tb_cycles.Text);
                Update = true;
            }
            progress_readbuffer.Value--;

            #endregion

            #region temperatur

            // Temperature is skipped for unitType 2, matching download_data, which reads no temp
            // for that type; the progress step is skipped with it.
            if (unitType != 2)
            {
                if (String.Compare(tb_temp.Text, unitData.temp) != 0)
                {
                    sendParameterUpdate("temp", tb_temp.Text);
                    Update = true;
                }
                progress_readbuffer.Value--;
            }

            #endregion

            #region TC

            // tc is compared only for unitType 3, the only type for which download_data reads it.
            if (unitType == 3)
            {
                if (String.Compare(tb_tc.Text, unitData.tc) != 0)
                {
                    sendParameterUpdate("tc", tb_tc.Text);
                    Update = true;
                }

                progress_readbuffer.Value--;
            }

            #endregion

            #region errors and warnings

            // The eight limits are not sent for adapter type 2; download_data disables the same
            // boxes for that adapter.
            if (adapterType != 2)
            {
                if (String.Compare(boxWarSteigungMax.Text, unitData.warGmax) != 0)
                {
                    sendParameterUpdate("gmaxw", boxWarSteigungMax.Text);
                    Update = true;
                }
                progress_readbuffer.Value--;

                if (String.Compare(boxWarSteigungMin.Text, unitData.warGmin) != 0)
                {
                    sendParameterUpdate("gminw", boxWarSteigungMin.Text);
                    Update = true;
                }
                progress_readbuffer.Value--;

                if (String.Compare(boxWarOffsetMax.Text, unitData.warOmax) != 0)
                {
                    sendParameterUpdate("omaxw", boxWarOffsetMax.Text);
                    Update = true;
                }
                progress_readbuffer.Value--;

                if (String.Compare(boxWarOffsetMin.Text, unitData.warOmin) != 0)
                {
                    sendParameterUpdate("ominw", boxWarOffsetMin.Text);
                    Update = true;
                }
                progress_readbuffer.Value--;

                if (String.Compare(boxErrSteigungMax.Text, unitData.errGmax) != 0)
                {
                    sendParameterUpdate("gmaxe", boxErrSteigungMax.Text);
                    Update = true;
                }
                progress_readbuffer.Value--;

                if (String.Compare(boxErrSteigungMin.Text, unitData.errGmin) != 0)
                {
                    sendParameterUpdate("gmine", boxErrSteigungMin.Text);
                    Update = true;
                }
                progress_readbuffer.Value--;

                if (String.Compare(boxErrOffsetMax.Text, unitData.errOmax) != 0)
                {
                    sendParameterUpdate("omaxe", boxErrOffsetMax.Text);
                    Update = true;
                }
                progress_readbuffer.Value--;

                if (String.Compare(boxErrOffsetMin.Text, unitData.errOmin) != 0)
                {
                    sendParameterUpdate("omine", boxErrOffsetMin.Text);
                    Update = true;
                }
            }
            // This decrement sits outside the block, so adapter type 2 still takes one step here.
            progress_readbuffer.Value--;

            #endregion

            #region funktionen

            #region StromFkt

            if (String.Compare(StromFkt.Text, unitData.i_fct) != 0)
            {
                setStromFunktion();
                getStromFunktion();
                Update = true;
            }
            progress_readbuffer.Value--;
            #endregion

            #region AlarmFkt

            if (String.Compare(alarmFkt.Text, unitData.al_fct) != 0)
            {
                setAlarmFunktion();
                getAlarmFunktion();
                Update = true;
            }
            progress_readbuffer.Value--;

            #endregion

            #endregion

            #region ManWarnung

            if (String.Compare(manWarnung.Text, unitData.manuelWarnung) != 0)
            {
                setManWarning();
                getManWarning();
                Update = true;
            }
            progress_readbuffer.Value--;

            #region Warning Current Indicator

            if (String.Compare(warStromIndikator.Text, unitData.WarningCurrentIndicator) != 0)
            {
                setWarningCurrentIndicator();
                getWarningCurrentIndicator();
                Update = true;
            }
            progress_readbuffer.Value--;

            #endregion Warning Current Indicator

            #region OpModeStart

            // Unlike the checks around it, this one takes no progress step.
            if (String.Compare(opModeStart.Text, unitData.opModeStart) != 0)
            {
                SetOpModeStart();
                GetOpModeStart();
                Update = true;
            }

            #endregion OpModeStart

            #endregion


            #region Optional HW Temperature
            // The block takes three steps off the bar: one on entry and one after each of the
            // first two checks.
            if (HWTempOption != 0)
            {
                progress_readbuffer.Value--;

                #region temprature funkctions
                if (String.Compare(cB_tempFkt.Text, unitData.tempFunction) != 0)
                {
                    setTempFunktion();
                    getTempFunktion();
                    Update = true;
                }

                progress_readbuffer.Value--;
                #endregion

                #region temprature Sensor
                if (String.Compare(cB_tempSensor.Text, unitData.tempSensor) != 0)
                {
                    setTempSensor();
                    getTempSensor();
                    Update = true;
                }

                progress_readbuffer.Value--;
                #endregion

                #region Temperature Offset
                if (String.Compare(mB_tempOffset.Text, unitData.tempOffset) != 0)
                {
                    // The temperature offset goes out as "toset", the same name download_data
                    // reads with "pg toset".
                    sendParameterUpdate("toset", mB_tempOffset.Text);
                    Update = true;
                }

                #endregion
            }
            // On every path except the unit type return, the bar is forced to zero however many
            // steps were taken.
            progress_readbuffer.Value = 0;
            #endregion

            // Any sent change leads to reformatting unitData and redrawing the table; with none,
            // the user is told there is nothing to upload.
            if (Update || Update_PP_SP || Update_IE_IB)
            {
                removeDecpointsFromTable();
                addDecpointsToTable();

                updateTable();
            }
            else
                MessageBox.Show("Nothing to upload.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        /// <summary>
        /// Turns the separator-free digit strings in unitData into display text with a decimal
        /// comma. The decimal count comes from unitType and, for type 3, subUnitType, using the
        /// same table as GetDecpointCount. Both must be changed together, or a value shown with n
        /// decimals would be scaled by a different n when sent. Fields must be free of separators
        /// first, which is why callers run removeDecpointsFromTable just before.
        /// </summary>
        private void addDecpointsToTable()
        {
            int decpt_pp_sp = 1, decpt_others = 1;

            // Resulting counts: unitType 2 gives none anywhere. For unitType 3, subUnitType 2
            // gives none, 1 or 4 give one for the pp/sp group, and any other gives two. unitType 4
            // gives one and one, and unitType 1 or any other value gives two and two.
            switch(unitType)
            {
                case 2:
                    decpt_pp_sp = 0;
                    decpt_others = 0;
                    break;
                case 3:
                    switch (subUnitType)
                    {
                        case 1:
                            decpt_pp_sp = 1;
                            decpt_others = 0;
                            break;
                        case 2:
                            decpt_pp_sp = 0;
                            decpt_others = 0;
                            break;
                        // The default label stands before case 4, but C# matches case labels by
                        // value, so subUnitType 4 still lands in case 4.
                        default:
                            decpt_pp_sp = 2;
                            decpt_others = 0;
                            break;
                        case 4:
                            decpt_pp_sp = 1;
                            decpt_others = 0;
                            break;
                    }
                    break;
                case 4:
                    decpt_pp_sp = 1;
                    decpt_others = 1;
                    break;
                case 1:
                default:
                    decpt_pp_sp = 2;
                    decpt_others = 2;
                    break;
            }

            // Setpoints, calibration points and ib/ie all use the pp/sp decimal count.
            unitData.pp1 = addDecPoint(unitData.pp1, decpt_pp_sp);
            unitData.sp1 = addDecPoint(unitData.sp1, decpt_pp_sp);
            unitData.pp2 = addDecPoint(unitData.pp2, decpt_pp_sp);
            unitData.sp2 = addDecPoint(unitData.sp2, decpt_pp_sp);
            unitData.cal1 = addDecPoint(unitData.cal1, decpt_pp_sp);
            unitData.cal2 = addDecPoint(unitData.cal2, decpt_pp_sp);
            unitData.ib = addDecPoint(unitData.ib, decpt_pp_sp);
            unitData.ie = addDecPoint(unitData.ie, decpt_pp_sp);

            // temp, tc and impdauer always take one decimal whatever the type, matching
            // GetDecpointCount returning 1 for "temp", "tc" and "id".
            if (unitType != 2)
                unitData.temp = addDecPoint(unitData.temp, 1);

            if (unitType == 3)
                unitData.tc = addDecPoint(unitData.tc, 1);

            unitData.impdauer = addDecPoint(unitData.impdauer, 1);

            // For unitType 3 only the gradient limits are formatted, and the offset limits, which
            // download_data does not read for this type, keep their text. grad_akt gets three
            // decimals and offset_akt one, whatever subUnitType is.
            if (unitType == 3)
            {
                unitData.warGmax = addDecPoint(unitData.warGmax, decpt_others);
                unitData.warGmin = addDecPoint(unitData.warGmin, decpt_others);

                unitData.errGmax = addDecPoint(unitData.errGmax, decpt_others);
                unitData.errGmin = addDecPoint(unitData.errGmin, decpt_others);

                // For unitType 3 the minimum gradient limits are always shown as negative. As for
                // the offsets below, the minus is added only when the value does not already start
                // with one, so the pairing after an upload keeps a single minus.
                if (unitData.warGmin.IndexOf("-") != 0)
                    unitData.warGmin = "-" + unitData.warGmin;
                if (unitData.errGmin.IndexOf("-") != 0)
                    unitData.errGmin = "-" + unitData.errGmin;
                unitData.grad_akt = addDecPoint(unitData.grad_akt, 3);
                unitData.offset_akt = addDecPoint(unitData.offset_akt, 1);

            }
            else
            {
                unitData.warGmax = addDecPoint(unitData.warGmax, decpt_others);
                unitData.warGmin = addDecPoint(unitData.warGmin, decpt_others);
                unitData.warOmax = addDecPoint(unitData.warOmax, decpt_others);
                unitData.errGmax = addDecPoint(unitData.errGmax, decpt_others);
                unitData.errGmin = addDecPoint(unitData.errGmin, decpt_others);
                unitData.errOmax = addDecPoint(unitData.errOmax, decpt_others);
                unitData.errOmin = addDecPoint(unitData.errOmin, decpt_others);

                // Example with two decimals: raw "150" becomes "1,50" and then "-1,50". Raw "-150"
                // loses and regains its own minus inside addDecPoint and stays "-1,50".
                if (unitData.errOmin.IndexOf("-") != 0)
                {
                    unitData.errOmin = "-" + unitData.errOmin;
                }                
                unitData.warOmin = addDecPoint(unitData.warOmin, decpt_others);

                if (unitData.warOmin.IndexOf("-") != 0)
                {
                    unitData.warOmin = "-" + unitData.warOmin;
                }

                // Outside unitType 3, the live gradient and offset follow the limits' decimal
                // count.
                unitData.grad_akt = addDecPoint(unitData.grad_akt, decpt_others);
                unitData.offset_akt = addDecPoint(unitData.offset_akt, decpt_others);
            }


            // tempOffset is formatted only when download_data found the hardware temperature
            // option.
            if (Option_TempHw)
            {
                unitData.tempOffset = addDecPoint(unitData.tempOffset, 1);
            }
        }

        /// <summary>
        /// Strips the decimal separator from each formatted field and keeps any minus, giving back
        /// the digit strings addDecPoint expects. For example, "-0,05" becomes "-005", which
        /// addDecPoint with two decimals turns back into "-0,05", so running the remove and add
        /// pair on formatted data leaves it unchanged. Unlike addDecpointsToTable, it strips the
        /// offset limits for every unit type.
        /// </summary>
        private void removeDecpointsFromTable()
        {
            unitData.pp1 = removeDecPoint(unitData.pp1);
            unitData.sp1 = removeDecPoint(unitData.sp1);
            unitData.pp2 = removeDecPoint(unitData.pp2);
            unitData.sp2 = removeDecPoint(unitData.sp2);
            unitData.cal1 = removeDecPoint(unitData.cal1);
            unitData.cal2 = removeDecPoint(unitData.cal2);
            unitData.ib = removeDecPoint(unitData.ib);
            unitData.ie = removeDecPoint(unitData.ie);

            if (unitType != 2)
                unitData.temp = removeDecPoint(unitData.temp);
            if (unitType == 3)
                unitData.tc = removeDecPoint(unitData.tc);
            unitData.impdauer = removeDecPoint(unitData.impdauer);
            unitData.warGmax = removeDecPoint(unitData.warGmax);
            unitData.warGmin = removeDecPoint(unitData.warGmin);
            unitData.warOmax = removeDecPoint(unitData.warOmax);
            unitData.warOmin = removeDecPoint(unitData.warOmin);
            unitData.errGmax = removeDecPoint(unitData.errGmax);
            unitData.errGmin = removeDecPoint(unitData.errGmin);
            unitData.errOmax = removeDecPoint(unitData.errOmax);
            unitData.errOmin = removeDecPoint(unitData.errOmin);
            unitData.grad_akt = removeDecPoint(unitData.grad_akt);
            unitData.offset_akt = removeDecPoint(unitData.offset_akt);

            if (Option_TempHw)
            {
                unitData.tempOffset = removeDecPoint(unitData.tempOffset);
            }
        }

        /// <summary>
        /// Inserts a comma so that the last decpoint digits become decimals, left-padding with
        /// zeros so at least one digit stands before the comma. For example, "1234" with 2 gives
        /// "12,34", "5" with 2 gives "0,05" and "12" with 3 gives "0,012". Strings of length 0 or
        /// over six come back unchanged, as does any string when decpoint is 0. buffer must not be
        /// null, since its Length is read first.
        /// </summary>
        string addDecPoint(string buffer, int decpoint)
        {
            int i = 0;
            string str = "";
            int negative_flag = 0;

            i = buffer.Length;

            // A signed value loses its minus, is padded to at least three digits when two or more
            // decimals are wanted, and gets the minus back in front of the result. For example,
            // "-5" with 2 decimals gives "-0,05", and with 1 decimal "-0,5".
            if (buffer.IndexOf("-") == ZERO)
            {
                negative_flag = 1;
                buffer = RemoveSubString(buffer, "-");

                // Padding here applies only for two or more decimals. For example, "-5" with 2
                // becomes "005", which the length-3 case below keeps as is.
                if (decpoint > 1)
                {
                    if (buffer.Length == 2)
                    {
                        str = buffer;
                        buffer = "0" + str;
                    }
                    if (buffer.Length == 1)
                    {
                        str = buffer;
                        buffer = "00" + str;
                    }
                }
                i = buffer.Length;
            }

            // For each length, str gets zeros in front until it has at least decpoint + 1
            // characters. The insert position below is computed from the unpadded length i and
            // clamped to 1, which lands just after the single leading digit in every padded case.
            switch (i)
            {
                case 1:
                    switch (decpoint)
                    {
                        case 0:
                            break;
                        case 1:
                            str = "0" + buffer;
                            break;
                        case 2:
                            str = "00" + buffer;
                            break;
                        case 3:
                            str = "000" + buffer;
                            break;
                        default:
                            break;
                    }
                    break;
                case 2:
                    switch (decpoint)
                    {
                        case 0:
                            break;
                        case 1:
                            str = buffer;
                            break;
                        case 2:
                            str = "0" + buffer;
                            break;
                        case 3:
                            str = "00" + buffer;
                            break;
                        default:
                            break;
                    }
                    break;
                case 3:
                    switch (decpoint)
                    {
                        case 0:
                            break;
                        case 1:
                        case 2:
                            str = buffer;
                            break;
                        case 3:
                            str = "0" + buffer;
                            break;
                        default:
                            break;
                    }
                    break;
                case 4:
                case 5:
                case 6:
                    switch (decpoint)
                    {
                        case 0:
                            break;
                        case 1:
                        case 2:
                        case 3:
                            str = buffer;
                            break;
                        default:
                            break;
                    }
                    break;
                case 0:
                default:
                    return buffer;
            }
            if (decpoint == ZERO)
            {
                str = buffer;
            }
            else
            {
                // Example: "12" with 2 decimals makes str "012"; 2 - 2 gives 0, clamped to 1, so
                // the result is "0,12".
                decpoint = i - decpoint;
                if (decpoint <= 0)
                    decpoint = 1;
                str = str.Insert(decpoint, ",");
            }

            // The minus removed at the start goes back in front of the finished text.
            if (negative_flag == 1)
            {
                buffer = "-" + str;
                str = buffer;
            }

            return str;
        }

        /// <summary>
        /// Null becomes an empty string. All commas are removed, or all periods if there is no
        /// comma, and any other text passes through unchanged. For example, "12,34" becomes "1234"
        /// and "1.5" becomes "15".
        /// </summary>
        string removeDecPoint(string buffer)
        {
            if (buffer == null)
                return "";
            if (buffer.Contains(","))
            {
                buffer = buffer.Replace(",", "");
            }
            else if (buffer.Contains("."))
            {
                buffer = buffer.Replace(".", "");
            }
            else
                return buffer;

            return buffer;
        }

        /// <summary>
        /// Turns a typed value into the separator-free digit string for a parameter, padding the
        /// typed decimals with zeros or cutting them to GetDecpointCount(parameter) places, then
        /// trimming leading zeros. With 2 decimals, "12,5" gives "1250", "12" gives "1200" and
        /// "0,50" gives "50". Null gives an empty string, and an empty value gives "0".
        /// </summary>
        string HandleDecPoint(string parameter, string value)
        {

            int i = 0;
            int position = 0;
            int count = 0;

            if (value == null)
                return "";
            // i is the index of the last character, so i - position is the count of typed
            // decimals: "12,5" gives 3 - 2 = 1.
            i = value.Length - 1;
            // A comma is looked for first; a period is used only when there is no comma.
            if (value.Contains(","))
            {
                position = value.IndexOf(",");
                value = value.Replace(",", "");
                if ((i - position) <= GetDecpointCount(parameter))
                {
                    count = GetDecpointCount(parameter) - (i - position);
                }
                else
                {
                    // With more typed decimals than allowed, the joined digits go to Truncate with
                    // position plus the allowed count, and no zeros are added.
                    value = Truncate(value, position + GetDecpointCount(parameter));
                    count = 0;
                }
            }
            else if (value.Contains("."))
            {
                position = value.IndexOf(".");
                value = value.Replace(".", "");
                if ((i - position) <= GetDecpointCount(parameter))
                {
                    count = GetDecpointCount(parameter) - (i - position);
                }
                else
                {
                    value = Truncate(value, position + GetDecpointCount(parameter));
                    count = 0;
                }
            }
            else
            {
                count = GetDecpointCount(parameter);
            }
            // count is the number of zeros still missing. Counts 0 to 3 are handled; a larger
            // count adds nothing.
            switch (count)
            {
                case 0:
                    break;
                case 1:
                    value = value + "0";
                    break;
                case 2:
                    value = value + "00";
                    break;
                case 3:
                    value = value + "000";
                    break;
                default:
                    break;
            }

            // Leading zeros are dropped from anything longer than one character, and an all-zero
            // result becomes "0", so "00" gives "0". A leading minus stops the trimming, so "-050"
            // stays as it is.
            if (value.Length > 1)
            {
                value = value.Trim();
                value = value.TrimStart(new Char[] { '0' });
                if (value.Length == 0)
                {
                    value = "0";
                }
            }


            return value;
        }

        /// <summary>
        /// Returns how many decimals the device value of a parameter carries, using the same
        /// unitType/subUnitType table as addDecpointsToTable. unitType 1 gives 2 for "pp1", 2 for
        /// "gmaxw" and 0 for "cyc". unitType 3 with subUnitType 1 gives 1 for "pp1" and 0 for
        /// "gmaxw".
        /// </summary>
        int GetDecpointCount(string parameter)
        {

            int decpt_pp_sp = 1, decpt_others = 1;

            switch (unitType)
            {
                case 2:
                    decpt_pp_sp = 0;
                    decpt_others = 0;
                    break;
                case 3:
                    switch (subUnitType)
                    {
                        case 1:
                            decpt_pp_sp = 1;
                            decpt_others = 0;
                            break;
                        case 2:
                            decpt_pp_sp = 0;
                            decpt_others = 0;
                            break;
                        default:
                            decpt_pp_sp = 2;
                            decpt_others = 0;
                            break;
                        case 4:
                            decpt_pp_sp = 1;
                            decpt_others = 0;
                            break;
                    }
                    break;
                case 4:
                    decpt_pp_sp = 1;
                    decpt_others = 1;
                    break;
                case 1:
                default:
                    decpt_pp_sp = 2;
                    decpt_others = 2;
                    break;
            }

            // Names ending in x are mapped to their base name, so "pp1x" gets the same count as
            // "pp1".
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
                default:
                    break;
            }

            switch (parameter)
            {
                case "pp1":
                case "pp2":
                case "sp1":
                case "sp2":
                case "ib":
                case "ie":
                case "cal1":
                case "cal2":
                    return decpt_pp_sp;
                case "gmaxw":
                case "gminw":
                case "omaxw":
                case "ominw":
                case "gmaxe":
                case "gmine":
                case "omaxe":
                case "omine":
                    return decpt_others;
                // temp, id, tc and toset always carry one decimal, matching the fixed one-decimal
                // formatting in addDecpointsToTable. alt, cyc and any name not listed carry none.
                case "temp":
                case "id":
                case "tc":
                case "toset":
                    return 1;
                case "alt":
                case "cyc":
                default:
                    return 0;
            }

        }

        /// <summary>
        /// Opens the set-to-default dialog on the form's serial port. On a Yes answer it waits
        /// until the dialog's BTState contains "finished" and then reloads the values with
        /// download_data.
        /// </summary>
        private void BTsetToDefault_Click(object sender, EventArgs e)
        {
            if (!UnitConnected)
            {
                MessageBox.Show("Please first connect to device.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            Form_setDefault frm = new Form_setDefault();
            frm.setSerialPort(serialPort1);
            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
            {
                // back off until bt formula calculation is finished
                do
                {
                } while (!frm.BTState.Contains("finished"));
                
                // when calculation is done download data
                download_data();
            }
        }

        private void b_download_Click(object sender, EventArgs e)
        {
            // download_data makes its own connection and re-entry checks.
            download_data();
        }

        /// <summary>
        /// Communication download
        /// </summary>
        private void download_data()
        {
            // Reads the device parameters into unitData one "pg" command at a time, stepping
            // progress_readbuffer down after most reads, and sets up widgets, tabs and labels for
            // the adapter and unit type. Values are stored as returned and are given decimal
            // commas only at the end.
            if (!UnitConnected)
            {
                MessageBox.Show("Please first connect to device.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // A disabled download button means a download or upload is under way, and returning
            // keeps calls from overlapping. That is why buttonUpload_Click enables it again before
            // its own call.
            if (b_download.Enabled == false)
                return;

            // Both buttons stay off until the end, so neither transfer can start midway.
            b_download.Enabled = false;
            buttonUpload.Enabled = false;
            progress_readbuffer.Value = progress_readbuffer.Maximum;

            // The software version is read first and takes one progress step.
            unitData.sw_version = getSwVersion();
            progress_readbuffer.Value--;

            #region Option Temp HW

            // When the device reports the hardware temperature option, its widgets are enabled and
            // its three values read. Option_TempHw then makes both table formatters include
            // tempOffset.
            if(checkHwTempOption() !=0)
            {
                Option_TempHw = true;
                label90.Enabled = true;
                label91.Enabled = true;
                label93.Enabled = true;
                label94.Enabled = true;
                cB_tempSensor.Enabled = true;
                cB_tempFkt.Enabled = true;
                mB_tempOffset.Enabled = true;
                getTempFunktion();
                // tb_temp stays editable only when TempFct is not 1, checked right after
                // getTempFunktion.
                if (TempFct == 1)
                    this.tb_temp.Enabled = false;
                else
                    this.tb_temp.Enabled = true;
                progress_readbuffer.Value--;
                getTempSensor();
                progress_readbuffer.Value--;

                unitData.tempOffset = SendCmd("pg toset");
                progress_readbuffer.Value--;
            }
            #endregion

            // reset color to white
            tb_sp1.BackColor = Color.White;
            tb_pp1.BackColor = Color.White;
            tb_sp2.BackColor = Color.White;
            tb_pp2.BackColor = Color.White;
            tb_sp2.Refresh();
            tb_pp2.Refresh();
            tb_sp1.Refresh();
            tb_pp1.Refresh();


            #region enable/disable view

            // All limit boxes are enabled first; the adapter switch below may disable them again.
            boxWarSteigungMin.Enabled = true;
            boxWarSteigungMax.Enabled = true;
            boxWarOffsetMin.Enabled = true;
            boxWarOffsetMax.Enabled = true;
            boxErrSteigungMin.Enabled = true;
            boxErrSteigungMax.Enabled = true;
            boxErrOffsetMin.Enabled = true;
            boxErrOffsetMax.Enabled = true;

            label28.Visible = true;
            label35.Visible = true;
            label30.Visible = true;

            toolStripStatusLabel_adaptertype.Visible = true;

            openFLPToolStripMenuItem.Enabled = false;
            openFLPToolStripMenuItem.Visible = false;
            saveFLPToolStripMenuItem.Enabled = false;
            saveFLPToolStripMenuItem.Visible = false;

            #endregion

            #region set EditBoxes based on UserType
            // Adapter 1 enables every widget, five tabs and the FLP menu items, and 3 and 4 get
            // four tabs and the menu. 2, 12 and any other value get three tabs, disabled limit
            // boxes and no FLP transfer, and tabPage1 is removed.
            switch (checkadapterType())
            {
                case 1:
                    UnitType();
                    #region Widgets for SUPER_USER
                    boxWarSteigungMin.Enabled = true;
                    boxWarSteigungMax.Enabled = true;
                    boxWarOffsetMin.Enabled = true;
                    boxWarOffsetMax.Enabled = true;
                    boxErrSteigungMin.Enabled = true;
                    boxErrSteigungMax.Enabled = true;
                    boxErrOffsetMin.Enabled = true;
                    boxErrOffsetMax.Enabled = true;
                    getErrorLog.Enabled = true;
                    buttonSaveErrorLog.Enabled = true;
                    flp_download.Enabled = true;
                    flp_upload.Enabled = true;
                    cunittype.Enabled = true;
                    tb_language.Enabled = true;
                    cmserial.Visible = true;
                    fmserial.Visible = true;
                    label22.Visible = true;
                    label36.Visible = true;

                    // tabsEnabled makes these inserts happen only once; later downloads do not
                    // insert the pages again.
                    if (tabsEnabled == false)
                    {
                        tabControl1.TabPages.Insert(0, tabPage2);
                        tabControl1.TabPages.Insert(1, tabPage6);
                        tabControl1.TabPages.Insert(2, tabPage3);
                        tabControl1.TabPages.Insert(3, tabPage1);
                        tabControl1.TabPages.Insert(4, tabPage4);
                        tabsEnabled = true;
                    }

                    openFLPToolStripMenuItem.Enabled = true;
                    openFLPToolStripMenuItem.Visible = true;
                    saveFLPToolStripMenuItem.Enabled = true;
                    saveFLPToolStripMenuItem.Visible = true;

                    toolStripStatusLabel_adaptertype.Text = "Debug User";
                    #endregion
                    break;
                case 3:
                case 4:
                    UnitTypeOEM();
                    #region Widgets for OEM_USER
                    boxWarSteigungMin.Enabled = true;
                    boxWarSteigungMax.Enabled = true;
                    boxWarOffsetMin.Enabled = true;
                    boxWarOffsetMax.Enabled = true;
                    boxErrSteigungMin.Enabled = true;
                    boxErrSteigungMax.Enabled = true;
                    boxErrOffsetMin.Enabled = true;
                    boxErrOffsetMax.Enabled = true;
                    getErrorLog.Enabled = true;
                    buttonSaveErrorLog.Enabled = true;
                    flp_download.Enabled = true;
                    flp_upload.Enabled = true;
                    cunittype.Enabled = true;
                    tb_language.Enabled = true;

                    if (tabsEnabled == false)
                    {
                        tabControl1.TabPages.Insert(0, tabPage2);
                        tabControl1.TabPages.Insert(1, tabPage6);
                        tabControl1.TabPages.Insert(2, tabPage3);
                        tabControl1.TabPages.Insert(3, tabPage1);
                        tabsEnabled = true;
                    }

                    openFLPToolStripMenuItem.Enabled = true;
                    openFLPToolStripMenuItem.Visible = true;
                    saveFLPToolStripMenuItem.Enabled = true;
                    saveFLPToolStripMenuItem.Visible = true;

                    toolStripStatusLabel_adaptertype.Text = "OEM User";
                    #endregion
                    break;
                case 2:
                case 12:
                default:
                    UnitTypeOEM();
                    #region Widgets for CONF_USER AND BTCONF_USER
                    boxWarSteigungMin.Enabled = false;
                    boxWarSteigungMax.Enabled = false;
                    boxWarOffsetMin.Enabled = false;
                    boxWarOffsetMax.Enabled = false;
                    boxErrSteigungMin.Enabled = false;
                    boxErrSteigungMax.Enabled = false;
                    boxErrOffsetMin.Enabled = false;
                    boxErrOffsetMax.Enabled = false;
                    getErrorLog.Enabled = true;
                    buttonSaveErrorLog.Enabled = true;
                    flp_download.Enabled = false;
                    flp_upload.Enabled = false;
                    cunittype.Enabled = true;
                    tb_language.Enabled = true;

                    if (tabsEnabled == false)
                    {
                        tabControl1.TabPages.Insert(0, tabPage2);
                        tabControl1.TabPages.Insert(1, tabPage6);
                        tabControl1.TabPages.Insert(2, tabPage3);
                        tabsEnabled = true;
                    }
                    openFLPToolStripMenuItem.Enabled = false;
                    openFLPToolStripMenuItem.Visible = false;
                    saveFLPToolStripMenuItem.Enabled = false;
                    saveFLPToolStripMenuItem.Visible = false;

                    // This removal runs on every download through this branch, outside the
                    // tabsEnabled check.
                    tabControl1.TabPages.Remove(tabPage1);

                    // Only 2 and 12 set the status text here; other values that reach the default
                    // case leave the previous text.
                    if (adapterType == 2)
                        toolStripStatusLabel_adaptertype.Text = "Config User";
                    if (adapterType == 12)
                        toolStripStatusLabel_adaptertype.Text = "Bluetooth Config User";
                    #endregion
                    break;           
            }
            #endregion
            setEinheit();
            progress_readbuffer.Value--;

            #region System parameters

              // The three serial reads share one progress step.
              unitData.serial = SendCmd("pg serial");
              unitData.cmserial = SendCmd("pg cmserial");
              unitData.fmserial = SendCmd("pg fmserial");
              progress_readbuffer.Value--;

            getLanguage();
            progress_readbuffer.Value--;

            unitData.usrtxt = SendCmd("pg usrtxt");
            progress_readbuffer.Value--;

            getDisplayIntensity();
            progress_readbuffer.Value--;

            getDaylightsaving();
            progress_readbuffer.Value--;
            #endregion

            #region Measurement Parameter
            // Measurement values are stored as the device returns them; the separator handling at
            // the end of this method formats them.
            unitData.pp1 = SendCmd("pg pp1");
            progress_readbuffer.Value--;

            unitData.sp1 = SendCmd("pg sp1");
            progress_readbuffer.Value--;

            unitData.pp2 = SendCmd("pg pp2");
            progress_readbuffer.Value--;

            unitData.sp2 = SendCmd("pg sp2");
            progress_readbuffer.Value--;

            unitData.cal1 = SendCmd("pg cal1");
            progress_readbuffer.Value--;

            unitData.cal2 = SendCmd("pg cal2");
            progress_readbuffer.Value--;

            unitData.ib = SendCmd("pg ib");
            progress_readbuffer.Value--;

            unitData.ie = SendCmd("pg ie");
            progress_readbuffer.Value--;

            unitData.al_time = SendCmd("pg alt");
            progress_readbuffer.Value--;

            unitData.impdauer = SendCmd("pg id");
            progress_readbuffer.Value--;

            unitData.cycle = SendCmd("pg cyc");
            progress_readbuffer.Value--;

            // The live gradient and offset come from commands named per unitType:
            // grad_akt/offset_akt for 1, GRAD_AKT_PROZ/OFFSET_AKT_MV for 2, and LF_AKT/LF_ALT for
            // every other type. That last branch also blanks the offset limit labels.
            if (unitType == 1)
            {
                this.label32.Text = "Gradient";
                this.label34.Text = "Offset";
                unitData.grad_akt = SendCmd("pg grad_akt");
                progress_readbuffer.Value--;

                unitData.offset_akt = SendCmd("pg offset_akt");
                progress_readbuffer.Value--;

                this.label11.Text = "Offset Min";
                this.label16.Text = "Offset Max";
                this.label18.Text = "Offset Min";
                this.label19.Text = "Offset Max";
                this.tb_temp.Visible = true;
                this.tb_tc.Visible = true;
            }
            else if (unitType == 2)
            {
                this.label32.Text = "Gradient";
                this.label34.Text = "Offset";
                unitData.grad_akt = SendCmd("pg GRAD_AKT_PROZ");
                progress_readbuffer.Value--;

                unitData.offset_akt = SendCmd("pg OFFSET_AKT_MV");
                progress_readbuffer.Value--;

                this.label11.Text = "Offset Min";
                this.label16.Text = "Offset Max";
                this.label18.Text = "Offset Min";
                this.label19.Text = "Offset Max";

                this.tb_temp.Visible = false;
                this.tb_tc.Visible = false;
            }
            else
            {
                this.label32.Text = "C act";
                this.label34.Text = "C aging";
                unitData.grad_akt = SendCmd("pg LF_AKT");
                progress_readbuffer.Value--;

                unitData.offset_akt = SendCmd("pg LF_ALT");
                progress_readbuffer.Value--;

                this.label11.Text = "";
                this.label16.Text = "";
                this.label18.Text = "";
                this.label19.Text = "";
                this.tb_temp.Visible = true;
                this.tb_tc.Visible = true;
            }


            // unitType 2 reads no temperature and hides its box and labels;
            // checkIfParapeterUpdateNeeded and both table formatters skip temp for that type too.
            if (unitType != 2)
            {
                unitData.temp = SendCmd("pg temp");
                progress_readbuffer.Value--;
            }
            else
            {
                this.tb_temp.Visible = false;
                this.label28.Visible = false;
                this.label35.Visible = false;
            }


            unitData.warGmax = SendCmd("pg GMAXW");
            progress_readbuffer.Value--;

            unitData.warGmin = SendCmd("pg GMINW");
            progress_readbuffer.Value--;

            unitData.errGmax = SendCmd("pg GMAXE");
            progress_readbuffer.Value--;

            unitData.errGmin = SendCmd("pg GMINE");
            progress_readbuffer.Value--;

            // Offset limits are read and shown only outside unitType 3, and tc only for it;
            // addDecpointsToTable formats matching fields per type.
            if (unitType == 3)
            {
                unitData.tc = SendCmd("pg tc");
                progress_readbuffer.Value--;

                this.boxWarOffsetMin.Visible = false;
                this.boxWarOffsetMax.Visible = false;
                this.boxErrOffsetMin.Visible = false;
                this.boxErrOffsetMax.Visible = false;
            }
            else
            {
                this.tb_tc.Visible = false;
                this.label30.Visible = false;
                this.boxWarOffsetMin.Visible = true;
                this.boxWarOffsetMax.Visible = true;
                this.boxErrOffsetMin.Visible = true;
                this.boxErrOffsetMax.Visible = true;
                unitData.warOmax = SendCmd("pg OMAXW");
                progress_readbuffer.Value--;

                unitData.warOmin = SendCmd("pg OMINW");
                progress_readbuffer.Value--;

                unitData.errOmax = SendCmd("pg OMAXE");
                progress_readbuffer.Value--;

                unitData.errOmin = SendCmd("pg OMINE");
                progress_readbuffer.Value--;
            }
            #endregion

            #region funktionen 
            #region StromFkt

            // Function settings are read with the same get methods checkIfParapeterUpdateNeeded
            // calls after each set.
            getStromFunktion();
            progress_readbuffer.Value--;
            #endregion

            #region AlarmFkt
            getAlarmFunktion();
            progress_readbuffer.Value--;

            #endregion

            #endregion

            // getManWarning and getWarningCurrentIndicator take no progress step.
            getManWarning();

            #region Warning Currrent Indicator

            getWarningCurrentIndicator();

            #endregion Warning Currrent Indicator

            #region operation Mode

            GetOpModeStart();
            progress_readbuffer.Value--;

            #endregion operation Mode

            #region Timer Values
            GetTimeValueWindows96MU();
            #endregion

            progress_readbuffer.Value = 0;

            b_download.Enabled = true;
            buttonUpload.Enabled = true;

            // downloadHappened is the flag buttonUpload_Click requires before any upload.
            downloadHappened = true;

            // Stripping comes first so that a separator already present in a raw string cannot
            // shift the insert position in addDecPoint.
            removeDecpointsFromTable();
            addDecpointsToTable();

            updateTable();
        }

        /// <summary>
        /// Checks in order that the button is enabled, a device is connected, a download has
        /// happened and the user confirms. checkIfParapeterUpdateNeeded then sends the changes. If
        /// it set unitNeedReset, the device is reset and everything downloaded again, so the form
        /// shows the values read after the reset.
        /// </summary>
        private void buttonUpload_Click(object sender, EventArgs e)
        {
            if (buttonUpload.Enabled == false)
                return;

            if (!UnitConnected)
            {
                MessageBox.Show("Please first connect to device.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!downloadHappened)
            {
                MessageBox.Show("Please download unit data or load config file before uploading data.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show("Upload data to connected device?", "INFO", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
                return;

            b_download.Enabled = false;
            buttonUpload.Enabled = false;

            checkIfParapeterUpdateNeeded();

            if (unitNeedReset)
            {
                resetDevice();
                unitNeedReset = false;
                // download_data returns at once while b_download is disabled, so it is enabled
                // before the call.
                b_download.Enabled = true;
                download_data();
            }

            b_download.Enabled = true;
            buttonUpload.Enabled = true;
        } // buttonUpload_Click()

        /// <summary>
        /// Evaluates a cubic polynomial in i: f(0) = 59894, and f(1) = 59894 - 8128 + 262 - 1.6 =
        /// 52026.4.
        /// </summary>
        double f (int i)
        {
            return 59894 + (-8128) * i + 262 * i * i + (-1.6) * i * i * i;
        }

        /// <summary>
        /// Lets the user pick a text file and appends each line to errorLogBox, selecting the
        /// newest item after each line so the list follows the end of the file. Lines added before
        /// a read failure stay in the list, and the failure is shown in a message box.
        /// </summary>
        private void importAnalyzeLog_Click(object sender, EventArgs e)
        {
            Stream myStream = null;
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            StringBuilder log = new StringBuilder();
            string line = " ";

            openFileDialog1.Filter = "syslog files (*.txt)|*.txt";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    if ((myStream = openFileDialog1.OpenFile()) != null)
                    {
                        using (myStream)
                        {
                            try
                            {
                                using (StreamReader sw = new StreamReader(openFileDialog1.InitialDirectory + openFileDialog1.FileName))
                                {
                                    // Peek returns -1 at the end of the file, which ends the loop.
                                    while (sw.Peek() >= 0)
                                    {
                                        line = sw.ReadLine();

                                        errorLogBox.Items.Add(line);
                                        errorLogBox.SelectedIndex = errorLogBox.Items.Count - 1;
                                    }
                                }
                            }

                            catch (Exception ex)
                            {
                                // Both catch blocks show the same message; this one covers reading
                                // the lines, the outer one opening the file.
                                MessageBox.Show("Could not read file from disk. Original error: " + ex.Message,
                                    "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not read file from disk. Original error: " + ex.Message,
                        "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
