/*
 * Static flags about the hosting environment. DesignTime is a plain settable value that starts as
 * true. RunningInVS is computed on first read and then cached: it is true when the process has no
 * managed entry assembly or when the application's product name contains "Visual Studio".
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.Remoting;

namespace ELNODOR.UI
{
    public class IDEHelper
    {
        private IDEHelper() { }

        private static bool _designTime = true;

        public static bool DesignTime
        {
            get { return _designTime; }
            set { _designTime = value; }
        }

        private static bool testedForVS = false;
        private static bool runningInVS = false;

        public static bool RunningInVS
        {
            get
            {
                if (!testedForVS)
                {
                    runningInVS = System.Reflection.Assembly.GetEntryAssembly() == null ||
                        Application.ProductName.Contains("Visual Studio");
                    testedForVS = true;
                }

                return runningInVS;
            }
        }
    }
}
