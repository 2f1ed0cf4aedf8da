using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// What several test classes reach the program's windows and the rig stand-in with.
    /// </summary>
    static class Ui
    {
        /// <summary>The control and all controls inside it.</summary>
        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>Pumps messages until done is true or ms have passed; false on time-out.</summary>
        public static bool PumpUntil(Func<bool> done, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>An instance field, public or not, as the UI code holds it.</summary>
        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>
        /// Starts the rig stand-in (stubs/rig/rig.py) linked as COMport in dir and waits for its link.
        /// </summary>
        public static Process StartRig(string dir, int port, string args)
        {
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../stubs/rig/rig.py"));
            Process rig = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" --dir \"" + dir + "\" --port " + port + " " + args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            rig.StandardOutput.ReadLine();
            return rig;
        }
    }
}
