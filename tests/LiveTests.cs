using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppSelect;
using ELNODOR.Communications;
using ELNODOR.Data;
using ELNODOR.UI;
using ELNODOR.UI.Containers;
using ELNODOR.VDAS.Forms;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// Live readings over a serial line from the rig stand-in (stubs/rig/rig.py), linked as COMn in a
    /// temporary working folder; test.sh preloads the pty shim.
    /// </summary>
    public class LiveTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder and COM link.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "live-" + Guid.NewGuid().ToString("N"));
        private readonly string oldDir = Environment.CurrentDirectory;
        private Process rig;
        private TQCommsComponent comms;

        public LiveTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            // The port closes while the rig's line still exists.
            if (comms != null)
                comms.ClosePort();
            if (rig != null)
            {
                rig.Kill();
                rig.WaitForExit();
                rig.Dispose();
            }
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Starts the rig on COMport (readings: header line and lines, or null for its sample) and
        /// waits for its link.
        /// </summary>
        private void StartRig(int port, string args, params string[] readings)
        {
            if (readings.Length > 0)
            {
                File.WriteAllLines(Path.Combine(dir, "readings.csv"), readings);
                // The file name is relative to the working folder the rig starts in.
                args += " --readings readings.csv";
            }
            rig = Ui.StartRig(dir, port, args);
        }

        private static TQField Field(Control parent, string caption)
        {
            return All(parent).OfType<TQDataControl>().Single(c => c.Field.Caption == caption).Field;
        }

        private static object Value(TQField field)
        {
            return field.Table.Rows[0][field];
        }

        [Fact]
        public void Gt100rsShowsTheRigReadingsRestartsAfterAResetAndStops()
        {
            // Column names, then one reading.
            StartRig(1, "", "Ta,Pa,T3a,T3b,dP1,mf,mfa,F,Na", "20,1013,720,730,12.5,2.1,0,38,90");
            using (GT100RSForm form = new GT100RSForm(new AppEnumerator()))
            {
                comms = form.CommsComponent;
                TQField ta = Field(form, "Ta - Ambient air");
                int frames = 0, found = 0;
                // Each change of Ta counts as one frame.
                ta.Table.ColumnChanged += (s, e) => frames += e.Column == ta ? 1 : 0;
                form.LogicComponent.DeviceFoundEvent += (s, e) => found++;

                form.StartComms();
                Assert.True(PumpUntil(() => frames >= 2, 3000));
                Assert.Equal(20.0, (double)Value(ta), 0.05);
                Assert.Equal(1013.0, (double)Value(Field(form, "Pa - Ambient air")), 0.1);
                Assert.Equal(90.0, (double)Value(Field(form, "Na - % Open")), 0.05);
                // 725 is the mean of T3a 720 and T3b 730.
                Assert.Equal(725.0, (double)Value(Field(form, "T<sub>3</sub> - Turbine inlet average")), 0.1);
                Assert.Equal(0.17936, (double)Value(Field(form, "ṁ<sub>a</sub> - Air Mass Flow")), 0.0001);
                Assert.Equal(198.95, (double)Value(Field(form, "Specific Fuel Consumption")), 0.05);

                // About ten frames wait back to back in one read; each is taken.
                int before = frames;
                // The window thread sleeps without pumping, so frames pile up. One 30 ms pump must
                // then deliver at least 8 of them.
                Thread.Sleep(1000);
                PumpUntil(() => false, 30);
                Assert.True(frames - before >= 8);

                // A unit reset: the rig stops sampling and announces "Ready.." until the handshake.
                Process.Start("kill", "-USR1 " + rig.Id).WaitForExit();
                Assert.True(PumpUntil(() => found == 2, 5000));
                before = frames;
                Assert.True(PumpUntil(() => frames >= before + 3, 2000));

                form.StopComms();
                before = frames;
                // 400 ms of pumping with no new Ta frame shows that reading has stopped.
                PumpUntil(() => false, 400);
                Assert.Equal(before, frames);

                // Starting again reopens the same line.
                form.StartComms();
                Assert.True(PumpUntil(() => frames >= before + 2, 3000));
            }
        }

        /// <summary>
        /// A plain rig is found by GTdata logic, and a hub rig only by hub logic. With no rig
        /// linked, the port is absent and nothing is found.
        /// </summary>
        [Theory]
        [InlineData("", false, true)]
        [InlineData("--hub", false, false)]
        [InlineData(null, false, false)]
        [InlineData("--hub", true, true)]
        public void OptionsDialogFindsTheRigOnlyOnItsPort(string rigArgs, bool hubLogic, bool found)
        {
            if (rigArgs != null)
                StartRig(3, rigArgs);
            using (Form owner = new Form())
            {
                comms = new TQCommsFreeSerial { SyncObject = owner };
                // Port 3 is available only when a rig is linked on it.
                Assert.Equal(rigArgs != null, comms.QueryPortAvail(3));
                TQLogicComponent logic = hubLogic ? (TQLogicComponent)new VDASLogicComponent() : new GTdataLogic();
                logic.CommsComponent = comms;
                using (CommsOptionsDialog dialog = new CommsOptionsDialog(logic))
                {
                    dialog.Show();
                    dialog.Controls.OfType<ComboBox>().Single().SelectedItem = "COM3";
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "&Test").PerformClick();
                    Label status = dialog.Controls.OfType<Label>().Last();
                    Assert.True(PumpUntil(() => !status.Text.StartsWith("Testing"), 3000));
                    Assert.Equal(found, status.Text.StartsWith("Device found on COM3"));
                    // Testing must leave the port closed.
                    Assert.False(comms.IsConnected());
                }
            }
        }

        [Fact]
        public void HubBlocksFillOnlyTheirInstanceOfTheTestBox()
        {
            // Two hub readings: instance 2, then instance 4, which the test box lacks.
            StartRig(12, "--hub --version V2.07", "instance,Temperature 1,Temperature 2,Temperature 3,Temperature 4,Flow",
                "2,60.5,58.2,45.1,40.3,2.5", "4,2156.9,1817.6,0,0,0");
            using (Form host = new Form())
            {
                TQDataSource source = new TQDataSource();
                TQPanelGroup panel = new TQPanelGroup { DataSource = source };
                host.Controls.Add(panel);
                // Adds the test boxes through their private menu handler. Boxes for instances 2
                // and 3 are expected.
                typeof(TQPanelGroup).GetMethod("mi2_Click_AddTestFields", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(panel, new object[] { null, EventArgs.Empty });
                TQGroupBox hot = panel.Controls.OfType<TQGroupBox>().Single(g => g.DeviceInstance == 2);
                TQGroupBox cold = panel.Controls.OfType<TQGroupBox>().Single(g => g.DeviceInstance == 3);
                comms = new TQCommsFreeSerial { SyncObject = host, ComPort = "COM12" };
                VDASLogicComponent logic = new VDASLogicComponent { CommsComponent = comms, DataSource = source };
                TQField flow = Field(hot, "Flow");
                int blocks = 0;
                flow.Table.ColumnChanged += (s, e) => blocks += e.Column == flow ? 1 : 0;

                logic.StartComms();
                Assert.True(PumpUntil(() => Value(Field(hot, "Flow")) != DBNull.Value, 3000));

                Assert.Equal("V2.07", logic.HubVersion);
                Assert.Equal(new[] { 60.5, 58.2, 45.1, 40.3, 2.5 },
                    new[] { "Temperature 1", "Temperature 2", "Temperature 3", "Temperature 4", "Flow" }
                        .Select(c => Math.Round((double)Value(Field(hot, c)), 2)));
                // Instance 3 gets no reading, so every field in its box stays empty.
                Assert.All(All(cold).OfType<TQDataControl>(), c => Assert.Equal(DBNull.Value, Value(c.Field)));

                // The second reading, for an instance the box lacks, reads "TAG" and then no known tag; the blocks
                // after it still come in.
                int before = blocks;
                Assert.True(PumpUntil(() => blocks > before, 3000));
            }
        }
    }
}
