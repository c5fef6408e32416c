using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANNOTRA.Tests
{
    // The I-7080 stand-in in a process of its own, on a port of its own, and a CIO connected to it.
    public class Device : IDisposable
    {
        /// <summary>
        /// Ports count up from 17080 and are not reused within a run.
        /// </summary>
        static int nextPort = 17080;
        public readonly int port = nextPort++;
        public readonly CIO io = new CIO();
        Process process;

        public Device(string args = "")
        {
            process = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "I7080.exe") + " " + port + " " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.StandardOutput.ReadLine();
            io.stream = new TcpClient("127.0.0.1", port).GetStream();
        }

        public string Address
        {
            get { return "127.0.0.1:" + port; }
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
        }

        // The grades of the config events that an action raises.
        public static List<int> Grades(Action action)
        {
            List<int> grades = new List<int>();
            EventCenter.ConfigEventHandler handler = (grade, title, message) => grades.Add(grade);
            EventCenter.doConfigEvent += handler;
            try
            {
                action();
            }
            finally
            {
                // The handler is removed in finally, so a failed assertion inside the action
                // leaves no handler behind to catch later tests' events.
                EventCenter.doConfigEvent -= handler;
            }
            return grades;
        }

        public static T Field<T>(object owner, string name)
        {
            // With NonPublic and Instance, private fields declared on base types are not found; a
            // wrong name makes GetField return null and this line throw.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        // Starts PluginHost with args. One timer closes every message box (its caption and texts are returned),
        // another, once the dialog runs, does one step a tick, then closes the dialog.
        public static List<string> Dialog(string args, params Action<UI_CntFreq>[] steps)
        {
            List<string> boxes = new List<string>();
            int next = 0;
            // These are Windows Forms timers, so their ticks run on the UI thread whenever Main's
            // dialog or a message box is pumping messages.
            using (Timer closer = new Timer { Interval = 200 })
            using (Timer stepper = new Timer { Interval = 300 })
            {
                closer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !(f is UI_CntFreq)).ToList())
                    {
                        boxes.Add(box.Text + ": " + string.Join(" ", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(f => f.GetValue(box)).OfType<string>()));
                        box.Close();
                    }
                };
                stepper.Tick += (s, e) =>
                {
                    UI_CntFreq form = Application.OpenForms.OfType<UI_CntFreq>().FirstOrDefault();
                    // Steps wait for the dialog's own activated flag, and then one runs per 300 ms
                    // tick; if a step makes the dialog close, the run ends and any later steps
                    // never run.
                    if (form != null && Field<bool>(form, "activated"))
                    {
                        if (next < steps.Length)
                            steps[next++](form);
                        else
                            form.Close();
                    }
                };
                closer.Start();
                stepper.Start();
                Assert.Equal(0, PluginHost.Main(args.Split(' ')));
            }
            return boxes;
        }
    }
}
