namespace DrasaTo
{
    /// <summary>
    /// The unit's settings as Form1 shows them: download_data fills it, the upload checks compare
    /// the boxes with it, and the configuration file is written from it.
    /// </summary>
    public struct unit_info
    {
        public string serial;
        public string cmserial;
        public string fmserial;
        public string unittype;
        public string sw_version;
        public string language;
        public string usrtxt;
        public string displayintensity;
        public string Daylightsaving;
        public string cal1;
        public string cal2;
        public string temp;
        public string tc;
        public string sp1;
        public string pp1;
        public string sp2;
        public string pp2;
        public string impdauer;
        public string cycle;
        public string al_time;
        public string al_fct;
        public string ib;
        public string ie;
        public string i_fct;
        public string grad_akt;
        public string offset_akt;
        public string warGmin;
        public string warGmax;
        public string warOmin;
        public string warOmax;
        public string errGmin;
        public string errGmax;
        public string errOmin;
        public string errOmax;
        public string manuelWarnung;
        public string WarningCurrentIndicator;
        public string opModeStart;
        public string tempFunction;
        public string tempSensor;
        public string tempOffset;
    }

    /// <summary>
    /// The unit's factory parameter list as last downloaded, one field per entry. Entry 20 does
    /// not exist.
    /// </summary>
    public struct flp_info
    {
        public string _1, _2, _3, _4, _5, _6, _7, _8, _9, _10;
        public string _11, _12, _13, _14, _15, _16, _17, _18, _19;
        public string _21, _22, _23, _24, _25, _26, _27, _28, _29, _30;
        public string _31, _32, _33, _34, _35, _36, _37, _38, _39, _40, _41;
    }

    /// <summary>
    /// Calibration values taken from the error log by analyzeErrorLog_ph.
    /// </summary>
    public struct analyzeData
    {
        public int cal1data;
        public int cal2data;
        public int cal1gradient;
        public int cal1offset;
        public int cal2gradient;
        public int cal2offset;
    }
}
