using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DrasaTo.Tests
{
    /// <summary>
    /// One UI thread for every test: Form1 lives there, and a timer answers the modal dialogs that
    /// its handlers open, as an operator would, noting what each one said.
    /// </summary>
    static class Ui
    {
        static readonly Control marshal;
        static readonly Queue<string> answers = new Queue<string>();
        static readonly HashSet<Form> answered = new HashSet<Form>();
        public static readonly List<string> Seen = new List<string>();

        static Ui()
        {
            var ready = new ManualResetEvent(false);
            Control control = null;
            var thread = new Thread(() =>
            {
                // Mono opens a file dialog in the folder that the last one was left in, kept in
                // ~/.mono/mwf_config. If that folder has gone since (an earlier checkout's), the
                // dialog opens on ~/Desktop, and where that is missing too, its Save only complains in
                // a box of its own. The tests' dialogs start where a first one does: here.
                typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue")
                    .Invoke(null, new object[] { "FileDialog", "LastFolder", Environment.CurrentDirectory });
                control = new Control();
                control.CreateControl();
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => AnswerDialogs();
                timer.Start();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            marshal = control;
        }

        public static T Run<T>(Func<T> f)
        {
            return (T) marshal.Invoke(f);
        }

        public static void Run(Action a)
        {
            marshal.Invoke(a);
        }

        /// <summary>
        /// The answers to the next dialogs, in order: a button's text, or a file's path for a file
        /// dialog. A dialog with no answer queued gets "OK".
        /// </summary>
        public static void Answer(params string[] texts)
        {
            Run(() => { answers.Clear(); Seen.Clear(); foreach (string t in texts) answers.Enqueue(t); });
        }

        public static List<string> Messages
        {
            get { return Run(() => Seen.ToList()); }
        }

        static void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !answered.Contains(f)).ToList())
            {
                answered.Add(form);
                string answer = answers.Count > 0 ? answers.Dequeue() : "OK";
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Seen.Add(text != null ? (string) text.GetValue(form) : form.Text);
                var dialog = Private(form, "owner") as FileDialog;
                if (dialog != null)
                {
                    ((ComboBox) Private(dialog, "fileNameComboBox")).Text = answer;
                    ((Button) Private(dialog, "openSaveButton")).PerformClick();
                }
                else
                    form.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick();
            }
        }

        public static object Private(object o, string field)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                    return f.GetValue(o);
            }
            return null;
        }
    }

    /// <summary>
    /// A shown Form1, driven through its own controls and handlers on the UI thread.
    /// </summary>
    sealed class App : IDisposable
    {
        public readonly Form1 Form;

        public App()
        {
            Ui.Answer();
            Form = Ui.Run(() => { var f = new Form1(); f.Show(); return f; });
        }

        public T Get<T>(string field)
        {
            return (T) Ui.Private(Form, field);
        }

        /// <summary>
        /// Sets fields of Form1 itself, or of its unitData when the name starts with "unitData.".
        /// </summary>
        public void Set(params object[] namesAndValues)
        {
            Ui.Run(() =>
            {
                object data = Ui.Private(Form, "unitData");
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    string name = (string) namesAndValues[i];
                    object target = name.StartsWith("unitData.") ? data : Form;
                    target.GetType().GetField(name.Replace("unitData.", ""), BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                        .SetValue(target, namesAndValues[i + 1]);
                }
                typeof(Form1).GetField("unitData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, data);
            });
        }

        public string this[string control]
        {
            get { return Ui.Run(() => Get<Control>(control).Text); }
            set { Ui.Run(() => { Get<Control>(control).Text = value; }); }
        }

        public void Click(string button)
        {
            Ui.Run(() => Get<Button>(button).PerformClick());
        }

        public void Menu(string item)
        {
            Ui.Run(() => Get<ToolStripMenuItem>(item).PerformClick());
        }

        public object Call(string method, params object[] args)
        {
            return Ui.Run(() => typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Form, args));
        }

        public T On<T>(Func<Form1, T> f)
        {
            return Ui.Run(() => f(Form));
        }

        public void Tab(string page)
        {
            Ui.Run(() => { Get<TabControl>("tabControl1").SelectedTab = Get<TabPage>(page); });
        }

        public string[] Tabs
        {
            get { return Ui.Run(() => Get<TabControl>("tabControl1").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray()); }
        }

        public string[] LogLines
        {
            get { return Ui.Run(() => Get<ListBox>("errorLogBox").Items.Cast<object>().Select(i => i.ToString().TrimEnd('\r')).ToArray()); }
        }

        public void Connect(string port = StandIn.Port)
        {
            this["cbPort"] = port;
            Click("ComConnect");
        }

        /// <summary>
        /// Asks the unit directly through Form1's own command path, as the download does.
        /// </summary>
        public string Unit(string command)
        {
            return (string) Call("SendCmd", command);
        }

        public void Dispose()
        {
            Ui.Run(() => Form.Close());
        }
    }

    /// <summary>
    /// A stand-in program of stubs/ run beside the tests: the unit on its serial port, or the
    /// update server.
    /// </summary>
    sealed class StandIn : IDisposable
    {
        public const string Port = "/dev/ttyUSB0";
        readonly Process process;
        string link;

        public StandIn(string arguments = "") : this("UnitStandIn.exe", Port + " " + arguments)
        {
            link = Port;
        }

        public StandIn(string program, string arguments)
        {
            var info = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            process = Process.Start(info);
            process.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Holds the stand-in still: its port stays open, but nothing answers on it.
        /// </summary>
        public void Stop()
        {
            Process.Start("kill", "-STOP " + process.Id).WaitForExit();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            if (link != null)
                File.Delete(link);
        }
    }
}
