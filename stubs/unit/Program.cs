// Stand-in for the measuring unit, not part of the program. The real unit is a device that is
// not here; this console program owns a pseudo-terminal, links it at the serial-port path given
// on its command line and answers there as ../../../shared/unit-protocol.md describes: a
// parameter table written by "ps" and read by "pg", a clock, an event log that grows with use,
// the adapter code, the syntax mode, the FLP copy and the factory values for "ps default".
//
// mono UnitStandIn.exe /dev/ttyUSB0 [--version 10.05] [--hw RV2.0] [--type 1] [--subtype 1] [--adapter 1]
//   --type: 1 pH, 2 redox, 3 temperature, 4 LF; --adapter: 1 debug, 3/4 OEM, 2/12 config.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace UnitStandIn
{
    class Program
    {
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);

        const int O_RDWR = 2, O_NOCTTY = 0x100;

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: UnitStandIn.exe PORT [--version 10.05] [--hw RV2.0] [--type 1] [--subtype 1] [--adapter 1]");
                return 2;
            }
            var options = new Dictionary<string, string> { { "--version", "10.05" }, { "--hw", "RV2.0" }, { "--type", "1" }, { "--subtype", "1" }, { "--adapter", "1" } };
            for (int i = 1; i + 1 < args.Length; i += 2)
                options[args[i]] = args[i + 1];
            var unit = new Unit(options["--version"], options["--hw"], options["--type"], options["--subtype"], options["--adapter"]);

            int master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            string slavePath = Marshal.PtrToStringAnsi(ptsname(master));
            // The slave stays open here, so the line does not hang up between the program's opens.
            int slave = open(slavePath, O_RDWR | O_NOCTTY);
            var termios = new byte[256];
            tcgetattr(slave, termios);
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);

            File.Delete(args[0]);
            if (symlink(slavePath, args[0]) != 0)
                throw new IOException("cannot link " + args[0] + ": errno " + Marshal.GetLastWin32Error());
            Console.WriteLine("unit on " + args[0] + " (" + slavePath + ")");

            var buffer = new byte[256];
            var line = new StringBuilder();
            while (true)
            {
                int n = (int) read(master, buffer, (IntPtr) buffer.Length);
                if (n <= 0)
                    continue;
                foreach (char c in Encoding.ASCII.GetString(buffer, 0, n))
                {
                    if (c == '\n')
                        continue;
                    if (c != '\r')
                    {
                        line.Append(c);
                        continue;
                    }
                    byte[] reply = Encoding.ASCII.GetBytes(unit.Handle(line.ToString()));
                    line.Clear();
                    if (reply.Length > 0)
                        write(master, reply, (IntPtr) reply.Length);
                }
            }
        }
    }

    /// <summary>
    /// The unit's state and its answers, one command line at a time.
    /// </summary>
    class Unit
    {
        const string NL = "\r\n";

        static readonly string[] FlpKeys = {
            "INFO", "CAL1", "CAL2", "TEMP", "T-C", "PP1", "SP1", "SP2", "PP2", "I-b", "I-E", "I-FU", "AL-t", "AL-F", "d-t",
            "CI-1", "CI-2", "I-d", "CYC", "E1", "E2", "E3", "E4", "E5", "E6", "E7", "W1", "W2", "W3", "W4",
            "S1", "S2", "S3", "S4", "S5", "S6", "S7", "S8", "S9", "S10" };
        static readonly string[] ReadOnly = { "serial", "cmserial", "fmserial", "typid", "adapter", "TOPT",
            "grad_akt", "offset_akt", "GRAD_AKT_PROZ", "OFFSET_AKT_MV", "LF_AKT", "LF_ALT" };
        static readonly Dictionary<string, string[]> Choices = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase) {
            { "lang", new[] { "1", "2", "3" } }, { "DISP", new[] { "0", "1", "2", "3" } },
            { "typ", new[] { "1", "2", "3", "4" } }, { "SUBTYP", new[] { "1", "2", "3", "4" } },
            { "DAYLIGHTSAVING", new[] { "ENABLE", "DISABLE" } }, { "OPMODESTORE", new[] { "ENABLE", "DISABLE" } },
            { "OPMODESTART", new[] { "AUTO", "MAN" } }, { "tcomp", new[] { "AUTO", "MAN" } },
            { "ttype", new[] { "PT100", "PT1000" } }, { "ifux", new[] { "1", "2" } }, { "alfx", new[] { "1", "2" } },
            { "manwarn", new[] { "1", "2" } }, { "warcur", new[] { "1", "2" } } };
        static readonly string[] TextValues = { "usrtxt" };

        readonly string version, hardware;
        readonly Dictionary<string, string> factory;
        Dictionary<string, string> parameters;
        Dictionary<string, string> flpMemory, flpWork;
        readonly List<string> log = new List<string>();
        Queue<string> paging;
        bool syntax, awaitingAdapter;
        TimeSpan clockOffset = new DateTime(2020, 1, 1) - DateTime.Now;

        public Unit(string version, string hardware, string type, string subtype, string adapter)
        {
            this.version = version;
            this.hardware = hardware;
            factory = FactoryValues(type);
            factory["typ"] = type;
            factory["SUBTYP"] = subtype;
            factory["adapter"] = adapter;
            parameters = new Dictionary<string, string>(factory, StringComparer.OrdinalIgnoreCase);
            flpMemory = new Dictionary<string, string>();
            for (int i = 0; i < FlpKeys.Length; i++)
                flpMemory[FlpKeys[i]] = i == 0 ? "96MU" : (10 * i).ToString();
            flpWork = new Dictionary<string, string>(flpMemory);
            Log("START");
        }

        static Dictionary<string, string> FactoryValues(string type)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string common = "serial=123456 cmserial=CM2211 fmserial=FM3322 typid=11 TOPT=DISABLE usrtxt=TANK_1 lang=2 DISP=2 " +
                "DAYLIGHTSAVING=ENABLE OPMODESTORE=DISABLE OPMODESTART=AUTO alt=30 id=5 cyc=10 temp=250 tc=20 ifux=2 alfx=1 " +
                "manwarn=2 warcur=2 tcomp=AUTO ttype=PT100 toset=0 grad_akt=5916 offset_akt=12 GRAD_AKT_PROZ=98 OFFSET_AKT_MV=5 LF_AKT=1234 LF_ALT=3";
            // Raw integers without separator, in the unit's own steps for each measuring type.
            string measurement;
            switch (type)
            {
                case "2":
                    measurement = "pp1=-300 sp1=-100 sp2=100 pp2=300 cal1=0 cal2=465 ib=-500 ie=500 " +
                        "GMAXW=110 GMINW=90 GMAXE=120 GMINE=80 OMAXW=30 OMINW=30 OMAXE=60 OMINE=60";
                    break;
                case "4":
                    measurement = "pp1=40 sp1=20 sp2=80 pp2=150 cal1=100 cal2=1413 ib=0 ie=200 " +
                        "GMAXW=110 GMINW=90 GMAXE=120 GMINE=80 OMAXW=30 OMINW=30 OMAXE=60 OMINE=60";
                    break;
                default:
                    measurement = "pp1=200 sp1=400 sp2=1000 pp2=1200 cal1=700 cal2=400 ib=400 ie=1000 " +
                        "GMAXW=6100 GMINW=5500 GMAXE=6300 GMINE=5000 OMAXW=3000 OMINW=3000 OMAXE=6000 OMINE=6000";
                    break;
            }
            foreach (string pair in (common + " " + measurement).Split(' '))
                values[pair.Split('=')[0]] = pair.Split('=')[1];
            return values;
        }

        DateTime Clock
        {
            get { return DateTime.Now + clockOffset; }
        }

        void Log(string text)
        {
            log.Add(string.Format("{0:0000} {1:dd.MM.yy/HH:mm:ss} {2}", log.Count + 1, Clock, text));
        }

        /// <summary>
        /// Answers one line received without its CR: the echo first, then the answer, in one piece.
        /// </summary>
        public string Handle(string line)
        {
            if (awaitingAdapter)
            {
                awaitingAdapter = false;
                Store("adapter", line.Trim());
                return "";
            }
            if (line.Length == 0)
                return paging != null ? NL + NextPage() : "cmd:" + NL;
            paging = null;
            return line + NL + Answer(line.Trim());
        }

        string Answer(string command)
        {
            string[] words = command.Split(new[] { ' ' }, 3);
            string verb = words[0];
            string name = words.Length > 1 ? words[1] : verb;
            string value = words.Length > 2 ? words[2] : "";
            switch (verb)
            {
                case "v":
                    return "SWVersion: " + version + " " + hardware + " build 7" + NL;
                case "tr":
                    return Clock.ToString("dd.MM.yy/HH:mm:ss", CultureInfo.InvariantCulture) + NL;
                case "ei":
                    int count = name == "all" ? log.Count : name == "100" ? 100 : name == "20" ? 20 : -1;
                    if (count < 0)
                        return Reply(verb, name, "unknown parameter", "");
                    paging = new Queue<string>(log.Skip(Math.Max(0, log.Count - count)));
                    return NextPage();
                case "bc":
                    if (name != "cxhal")
                        return Reply(verb, name, "unknown parameter", "");
                    awaitingAdapter = true;
                    return "adapter code?" + NL;
                case "xx":
                    string answer = Reply(verb, name, "OK", "");
                    syntax = false;
                    Log("RESET");
                    return answer;
                case "pg":
                    return Get(words.Length > 1 ? command.Substring(3).Trim() : "");
                case "ps":
                    return Reply(verb, name, Set(name, value), name == "editflp" ? value : Value(name));
                default:
                    return Reply(verb, name, "unknown parameter", "");
            }
        }

        string NextPage()
        {
            var page = new StringBuilder();
            for (int i = 0; i < 10 && paging.Count > 0; i++)
                page.Append(paging.Dequeue() + NL);
            if (paging.Count > 0)
                return page + "Press ENTER for more" + NL;
            paging = null;
            return page + NL;
        }

        string Reply(string verb, string name, string status, string value)
        {
            return (syntax ? string.Format("{0};{1};{2};{3};;;;;;END", verb, name, status, value) : status) + NL;
        }

        string Get(string name)
        {
            string value = null;
            if (name.StartsWith("getflp ", StringComparison.OrdinalIgnoreCase))
                flpWork.TryGetValue(name.Substring(7).Trim(), out value);
            else
                parameters.TryGetValue(name, out value);
            if (!syntax)
                return (value ?? "unknown parameter") + NL;
            return string.Format("pg;{0};{1};{2};END", name, value == null ? "unknown" : "OK", value) + NL;
        }

        string Value(string name)
        {
            string value;
            return parameters.TryGetValue(Key(name), out value) ? value : "";
        }

        static string Key(string name)
        {
            string[] written = { "sp1x", "pp1x", "sp2x", "pp2x", "ibx", "iex", "tempx", "altx" };
            return written.Contains(name.ToLowerInvariant()) ? name.Substring(0, name.Length - 1) : name;
        }

        /// <summary>
        /// Carries out a "ps" command and returns its status: OK, NOK or unknown parameter.
        /// </summary>
        string Set(string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "syntax":
                    if (value != "on" && value != "off")
                        return "NOK";
                    syntax = value == "on";
                    return "OK";
                case "time":
                    DateTime time;
                    if (value.Length != 13 || !DateTime.TryParseExact(value.Substring(0, 12), "yyMMddHHmmss",
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                        return "NOK";
                    clockOffset = time - DateTime.Now;
                    Log("TIME SET");
                    return "OK";
                case "default":
                    foreach (var pair in factory)
                        if (!ReadOnly.Contains(pair.Key))
                            parameters[pair.Key] = pair.Value;
                    Log("DEFAULT");
                    return "OK";
                case "fmflpinit":
                    flpWork = FlpKeys.ToDictionary(k => k, k => "");
                    return "OK";
                case "copy_flp_from_fm":
                    flpWork = new Dictionary<string, string>(flpMemory);
                    return "OK";
                case "editflp":
                    string[] entry = value.Split(new[] { ' ' }, 2);
                    if (!flpWork.ContainsKey(entry[0]))
                        return "unknown parameter";
                    flpWork[entry[0]] = entry.Length > 1 ? entry[1] : "";
                    return "OK";
                case "copy_flp_to_fm":
                    flpMemory = new Dictionary<string, string>(flpWork);
                    return "OK";
                case "writeflp":
                    Log("FLP STORED");
                    return "OK";
            }
            string key = Key(name);
            if (!parameters.ContainsKey(key))
                return "unknown parameter";
            if (ReadOnly.Contains(key, StringComparer.OrdinalIgnoreCase))
                return "NOK";
            string[] choices;
            int number;
            if (new[] { "gmine", "gminw", "omine", "ominw" }.Contains(key.ToLowerInvariant()) && value.StartsWith("-"))
                value = value.Substring(1);
            if (Choices.TryGetValue(key, out choices) ? !choices.Contains(value)
                    : TextValues.Contains(key) ? value.Length == 0 || value.Contains(" ") : !int.TryParse(value, out number))
                return "NOK";
            Store(key, value);
            return "OK";
        }

        void Store(string key, string value)
        {
            if (parameters[key] != value)
                Log("PARAM " + key.ToUpperInvariant() + " " + parameters[key] + "->" + value);
            parameters[key] = value;
        }
    }
}
