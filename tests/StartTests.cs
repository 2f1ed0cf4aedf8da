using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using AppSelect;
using ELNODOR.UI;
using ELNODOR.UI.Containers;
using ELNODOR.VDAS.Forms;
using Microsoft.CSharp;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// The program's start: VDAS.exe runs as a child process in a temporary copy of bin/ and is watched from
    /// outside (window titles and keys through xdotool, its settings file VDAS.xml, its exit); the module
    /// window's own jobs run in this process.
    /// </summary>
    public class StartTests : IDisposable
    {
        private const string Gt = "GT100RS Turbojet Trainer with Reheat";
        private const string Select = "Select Application";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
        private readonly HashSet<string> seen = new HashSet<string>();
        private Process program;

        public void Dispose()
        {
            if (program != null)
            {
                if (!program.HasExited)
                    program.Kill();
                program.WaitForExit();
                program.Dispose();
            }
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            // Sends the X requests of the windows disposed here.
            Application.DoEvents();
        }

        /// <summary>
        /// Copies bin/ (its files and Resources/) to the temporary folder, with GT100RS.dll again as copy unless that
        /// is null, and stores selection in the settings file unless it is null.
        /// </summary>
        private void Install(string selection, string copy = null)
        {
            string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../bin"));
            Directory.CreateDirectory(Path.Combine(dir, "Resources"));
            foreach (string file in Directory.GetFiles(bin).Concat(Directory.GetFiles(Path.Combine(bin, "Resources"))))
                File.Copy(file, dir + file.Substring(bin.Length));
            if (copy != null)
                File.Copy(Path.Combine(bin, "GT100RS.dll"), Path.Combine(dir, copy));
            if (selection != null)
                new XElement("profile", new XElement("section", new XAttribute("name", "ELNODOR Application"),
                    new XElement("entry", new XAttribute("name", "Current Selection"), selection))).Save(Path.Combine(dir, "VDAS.xml"));
        }

        private string Stored()
        {
            string file = Path.Combine(dir, "VDAS.xml");
            return File.Exists(file) ? XDocument.Load(file).Descendants("entry").Single().Value : null;
        }

        private void Start()
        {
            seen.UnionWith(Xdotool("search --name .").Split('\n'));
            ProcessStartInfo info = new ProcessStartInfo("mono", "VDAS.exe") { WorkingDirectory = dir, UseShellExecute = false };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            program = Process.Start(info);
        }

        private static string Xdotool(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                string output = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// A shown window, new since the program started, whose title starts with title; waited for up to 15 s, null
        /// when none comes. Under Mono each control's window is named after its text.
        /// </summary>
        private string Window(string title)
        {
            for (int i = 0; i < 150; i++, Thread.Sleep(100))
            {
                string id = Xdotool("search --onlyvisible --name \"^" + title + "\"").Split('\n').FirstOrDefault(w => w.Length > 0 && !seen.Contains(w));
                if (id != null)
                {
                    seen.Add(id);
                    return id;
                }
            }
            return null;
        }

        /// <summary>
        /// Focuses the window once it has settled and presses the keys one after another (a menu's mnemonic, then its
        /// item's).
        /// </summary>
        private static void Keys(string window, params string[] keys)
        {
            Thread.Sleep(500);
            Xdotool("windowfocus " + window);
            foreach (string key in keys)
            {
                Xdotool("key " + key);
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// The GT100RS module as the program opens it: found by ModuleFinder, created by AppEnumerator, shown.
        /// </summary>
        private static Form Open(params string[] args)
        {
            IDEHelper.DesignTime = false;
            AppEnumerator app = new AppEnumerator();
            app.AssignArgs(args);
            Assert.True(app.CreateNewAppForm(new ModuleFinder().GetFormRef(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GT100RS.dll"))));
            app.CurrentActiveForm.Show();
            Application.DoEvents();
            return app.CurrentActiveForm;
        }

        [Fact]
        public void Gt100rsOpensLaidOutAndCalculatesWithTheCalorificValueDefault()
        {
            using (Form form = Open())
            {
                TQGroupBox[] groups = All(form).OfType<TQGroupBox>().Where(g => g.IsExpanded).ToArray();
                Assert.Equal(7, groups.Length);
                foreach (TQGroupBox group in groups)
                    foreach (TQDataControl control in group.Controls.OfType<TQDataControl>())
                        Assert.True(control.Visible && group.ClientRectangle.Contains(control.Bounds), group.Caption + ": " + control.Field.Caption);

                // No reading has come yet: only the user-editable Fuel Calorific Value holds its default, and
                // every calculated field needs a reading. Readings equal to the designer's defaults come in.
                TQDataControl[] controls = All(form).OfType<TQDataControl>().ToArray();
                Assert.Equal("43600", controls.Single(c => c.Field.Caption == "Fuel Calorific Value").DisplayControl.Text);
                foreach (TQDataControl c in controls.Where(c => c.Field.DataByteOffset >= 0))
                    c.Field.Table.Rows[0][c.Field] = (double)c.DefaultDataVal;
                Assert.Equal(new[] { "585", "75.7", "0.29038", "84", "100", "404", "33269", "77", "2.462", "36110", "81", "92", "97", "0.011" },
                    controls.Where(c => c.Field.Calculation != null).Select(c => c.DisplayControl.Text));
            }
        }

        [Theory]
        [InlineData(null, null, false)]
        [InlineData("GT100RSCopy.dll", null, true)]
        [InlineData("GT100RSCopy.dll", "Missing.dll", true)]
        public void StartAsksForTheModuleOnlyWithoutAUsableStoredOneAndCancelEnds(string copy, string selection, bool asks)
        {
            Install(selection, copy);
            Start();
            if (!asks)
            {
                Assert.NotNull(Window(Gt));
                return;
            }
            Keys(Window(Select), "Escape");
            Assert.True(program.WaitForExit(10000));
            Assert.Equal(selection, Stored());
        }

        [Fact]
        public void ChosenModuleIsStoredTheNextStartOpensItWithoutAskingAndExitEnds()
        {
            Install(null, "GT100RSCopy.dll");
            File.Copy(Path.Combine(dir, "ptyshim.so"), Path.Combine(dir, "Native.dll"));    // a native library is passed over
            Start();
            Keys(Window(Select), "Return");
            Assert.NotNull(Window(Gt));
            // The dialog lists the modules in the folder's order with the first selected.
            Assert.Equal(Directory.GetFiles(dir, "GT100RS*.dll").Select(Path.GetFileName).First(), Stored());
            program.Kill();
            program.WaitForExit();

            Start();
            Keys(Window(Gt), "alt+f", "x");
            Assert.True(program.WaitForExit(10000));
        }

        /// <summary>
        /// Builds a second module, Other.dll, whose form runs body after the base constructor (by default titling its
        /// window "Other module"), into the temporary folder.
        /// </summary>
        private void BuildOther(string body = "Text = \"Other module\";")
        {
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll", Path.Combine(dir, "VDAS.exe"), Path.Combine(dir, "ELNODOR.dll") }, Path.Combine(dir, "Other.dll")),
                "[assembly: System.Reflection.AssemblyVersion(\"" + typeof(AppEnumerator).Assembly.GetName().Version + "\")]\n" +
                "[ELNODOR.VDAS.Forms.VDASForm(FormName = \"Other\")]\n" +
                "public class OtherForm : ELNODOR.VDAS.Forms.VDASBaseForm\n{\n\tpublic OtherForm(AppSelect.AppEnumerator a) : base(a) { " + body + " }\n}\n");
            Assert.Empty(built.Errors);
        }

        /// <summary>Selects the module in the shown selection dialog (of two) and presses OK.</summary>
        private void Choose(string module)
        {
            bool first = Directory.GetFiles(dir, "*.dll").Select(Path.GetFileName).First(n => n == "Other.dll" || n.StartsWith("GT100RS")) == module;
            Keys(Window(Select), first ? "Home" : "End", "Return");
        }

        [Fact]
        public void MenuSwitchesTheModuleRestartsItAndAboutShowsItsNameAndVersion()
        {
            Install("GT100RS.dll");
            Version version = typeof(AppEnumerator).Assembly.GetName().Version;
            BuildOther();
            Start();

            string gt = Window(Gt);
            Keys(gt, "alt+s", "a");
            Choose("Other.dll");
            string other = Window("Other module");
            Assert.NotNull(other);
            Assert.Equal("", Xdotool("getwindowname " + gt));
            Assert.Equal("Other.dll", Stored());

            Keys(other, "alt+s", "r");
            string restarted = Window("Other module");
            Assert.NotNull(restarted);

            Keys(restarted, "alt+h", "a");
            Assert.NotNull(Window("Other Version: " + version + "$"));
        }

        [Theory]
        [InlineData("Other.dll", "Other module")]
        [InlineData("GT100RSCopy.dll", Gt)]
        [InlineData(null, null)]
        public void RestartWithTheStoredModuleGoneOpensOneWindowOfTheChosenOneOrEndsOnCancel(string module, string title)
        {
            Install("GT100RS.dll", "GT100RSCopy.dll");
            BuildOther();
            Start();
            string gt = Window(Gt);
            File.Delete(Path.Combine(dir, "GT100RS.dll"));
            Keys(gt, "alt+s", "r");
            if (module == null)
            {
                Keys(Window(Select), "Escape");
                Assert.True(program.WaitForExit(10000));
                return;
            }
            Choose(module);
            Assert.NotNull(Window(title));
            Thread.Sleep(2000);
            Assert.Empty(Xdotool("search --onlyvisible --name \"^" + title + "\"").Split('\n').Where(w => w.Length > 0 && !seen.Contains(w)));
            Assert.Equal(module, Stored());
        }

        [Fact]
        public void RestartOfAModuleThatCannotBeCreatedAgainEnds()
        {
            Install("Other.dll");
            BuildOther("Text = System.IO.File.ReadAllText(\"Other.cfg\");");
            File.WriteAllText(Path.Combine(dir, "Other.cfg"), "Other module");
            Start();
            string other = Window("Other module");
            File.Delete(Path.Combine(dir, "Other.cfg"));
            Keys(other, "alt+s", "r");
            Keys(Window("Application Error"), "Return");    // the message saying why
            Assert.True(program.WaitForExit(10000));
        }

        [Theory]
        [InlineData("-Diagnostic", true)]
        [InlineData("data.csv", false)]
        public void DiagnosticArgumentOffersTheTestBoxOnThePanelMenu(string arg, bool offered)
        {
            using (Form form = Open(arg))
            {
                TQPanelGroup panel = All(form).OfType<TQPanelGroup>().First();
                ContextMenu menu = panel.ContextMenu;
                string[] items = null;
                // Read once the panel's own handler has filled the menu, then emptied so that Show does not stay open.
                menu.Popup += (s, e) =>
                {
                    items = menu.MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray();
                    menu.MenuItems.Clear();
                };
                menu.Show(panel, new Point(5, 5));
                Assert.Equal(offered, items.Contains("Add Test Box - Temperature and Flow"));
            }
        }
    }
}
