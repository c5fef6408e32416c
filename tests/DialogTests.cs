using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LANNOTRA.Tests
{
    // What the dialog does, started as PluginHost starts it, against the stand-in.
    public class DialogTests
    {
        static T Get<T>(UI_CntFreq form, string name)
        {
            return Device.Field<T>(form, name);
        }

        [Fact]
        public void OpenTheDialog()
        {
            using (Device device = new Device())
            {
                string title = null;
                string[] tabs = null, about = null;
                // The title writes firmware B2.07 as B207.
                Device.Dialog(device.Address + " --debug", form =>
                {
                    title = form.Text;
                    tabs = Get<TabControl>(form, "tabCF").TabPages.Cast<TabPage>().Select(t => t.Name).ToArray();
                    about = Get<ListBox>(form, "lstAbout").Items.Cast<string>().ToArray();
                });
                Assert.Equal("7080B Firmware[B207]", title);
                Assert.Equal(new[] { "tbConfiguration", "tbCF", "tabDO", "tbWDT", "tbEvent", "tbAbout", "tbHelp" }, tabs);
                Assert.Equal(new[] { "CounterFreq_8417", "IOModule", "Utility", "ModuleCtrl", "ModuleCtrl", "ModuleCtrl" }, about.Select(a => a.Substring(0, a.IndexOf(".dll"))));
            }
            // Against firmware B2.06, the same dialog is expected to lack the watchdog and event
            // tabs.
            using (Device device = new Device("--firmware B2.06"))
            {
                string[] tabs = null;
                Device.Dialog(device.Address, form => tabs = Get<TabControl>(form, "tabCF").TabPages.Cast<TabPage>().Select(t => t.Name).ToArray());
                Assert.Equal(new[] { "tbConfiguration", "tbCF", "tabDO", "tbAbout", "tbHelp" }, tabs);
            }
        }

        [Fact]
        public void ReadTheConfiguration()
        {
            using (Device device = new Device())
            {
                device.io.SendCmd("%0101510604");
                object[] shown = null;
                Device.Dialog(device.Address, form => shown = new object[]
                {
                    Get<ComboBox>(form, "cboTypeCode").Text, Get<ComboBox>(form, "cboGateTime").SelectedIndex, Get<Label>(form, "lbFreqDisable").Visible,
                    Get<ConfigCtrl>(form, "ioConfig").Controls["txtAddress"].Text, Get<ConfigCtrl>(form, "ioConfig").Controls["cboBaudRate"].Text
                });
                // FF 0x04 is read back as gate time index 1, and type 0x51 also makes
                // lbFreqDisable visible.
                Assert.Equal(new object[] { "[51] Frequency", 1, true, "01", "9600" }, shown);
            }
        }

        static void Select(UI_CntFreq form, int typeCode, int gateTime)
        {
            Get<ComboBox>(form, "cboTypeCode").SelectedIndex = typeCode;
            Get<ComboBox>(form, "cboGateTime").SelectedIndex = gateTime;
        }

        static void Set(UI_CntFreq form)
        {
            Get<Button>(form, "btnSetting").PerformClick();
        }

        [Fact]
        public void WriteAConfigurationAndBeToldAboutINIT()
        {
            using (Device device = new Device())
            {
                Device.Dialog(device.Address, form => Select(form, 1, 1), Set);
                Assert.Equal("!01510604", device.io.SendCmd("$012"));

                bool stillOpen = false;
                List<string> boxes = Device.Dialog(device.Address,
                    form => ((ComboBox)Get<ConfigCtrl>(form, "ioConfig").Controls["cboBaudRate"]).SelectedIndex = 7, Set, form => stillOpen = true);
                Assert.False(stillOpen);
                Assert.Contains(boxes, box => box.StartsWith("%0101510A04") && box.Contains("INIT*"));
                Assert.Equal("!01510604", device.io.SendCmd("$012"));
            }
        }

        [Fact]
        public void WatchTheCountsChange()
        {
            using (Device device = new Device())
            {
                uint first = 0, second = 0;
                // Channel 1 counts up at 7 Hz toward 0xFFFFFFFF, so a read at least one 300 ms
                // tick later should show about 2 more pulses.
                Device.Dialog(device.Address, form => first = uint.Parse(Get<i7080Ctrl>(form, "i7080").Controls["txtValue1"].Text),
                    form => second = uint.Parse(Get<i7080Ctrl>(form, "i7080").Controls["txtValue1"].Text));
                Assert.True(second > first);
            }
        }

        [Fact]
        public void WatchTheAlarmAndDO()
        {
            using (Device device = new Device())
            {
                bool[] shown = null;
                // The 2.1 s sleep takes channel 0, counting at 500 Hz from 0, past its maximum of
                // 1000, which latches alarm 0 and is expected to set DO0 as well. Channel 1 cannot
                // pass 0xFFFFFFFF. The empty step gives the dialog one more tick before the check.
                Device.Dialog(device.Address, form => Thread.Sleep(2100), form => { },
                    form => shown = new[] { "ckAlarm0", "ckDO0", "ckAlarm1" }.Select(n => ((CheckBox)Get<i7080Alarm>(form, "alarmConfig").Controls[n]).Checked).ToArray());
                Assert.Equal(new[] { true, true, false }, shown);
            }
        }

        [Fact]
        public void WatchTheHostWatchdog()
        {
            using (Device device = new Device())
            {
                object[] shown = null;
                Device.Dialog(device.Address, form =>
                {
                    WDTCtrl wdt = Get<WDTCtrl>(form, "wdt");
                    shown = new object[] { ((CheckBox)wdt.Controls["ckWDTEnabled"]).Checked, wdt.Controls["txtTimeout"].Text };
                });
                Assert.Equal(new object[] { true, "3.0 s" }, shown);
            }
        }

        [Fact]
        public void EventLogListsSavesAndClears()
        {
            using (Device device = new Device())
            {
                // The file is deleted first so the check below sees only what this run writes.
                string log = Path.Combine(Document.logPath, "7080B.log");
                File.Delete(log);
                int listed = 0, cleared = -1;
                Device.Dialog(device.Address + " --debug", form =>
                {
                    Get<TabControl>(form, "tabCF").SelectedTab = Get<TabPage>(form, "tbEvent");
                    Get<CheckBox>(form, "ckLogOption").Checked = true;
                }, form =>
                {
                    listed = Get<ListBox>(form, "lstEvent").Items.Count;
                    Get<Button>(form, "btnSaveEvent").PerformClick();
                    Get<Button>(form, "btnClear").PerformClick();
                    cleared = Get<ListBox>(form, "lstEvent").Items.Count;
                });
                Assert.True(listed > 0);
                Assert.Equal(0, cleared);
                // #010 is the read command for channel 0 at address 01, so the saved log must hold
                // a command the dialog sent.
                Assert.Contains("#010==>>", File.ReadAllText(log));
            }
        }

        [Fact]
        public void AModuleThatStopsAnsweringClosesTheDialog()
        {
            using (Device device = new Device())
            {
                bool stillOpen = false;
                List<string> boxes = Device.Dialog(device.Address, form => device.Dispose(), form => Thread.Sleep(500), form => stillOpen = true);
                Assert.False(stillOpen);
                Assert.Contains(boxes, box => box.StartsWith("No response") && box.Contains("does not respond"));
            }
        }

        [Fact]
        public void RemoteWritesTheOfflineConfiguration()
        {
            using (Device device = new Device())
            {
                string title = null;
                // With --remote the title is marked as an offline configuration, yet Set still
                // writes 51 and 04 to the module, as the read below shows.
                Device.Dialog(device.Address + " --remote --slot 1", form => Select(form, 1, 1), form => title = form.Text, Set);
                Assert.Equal("7080B Firmware[B207] [Offline Configuration]", title);
                Assert.Equal("!01510604", device.io.SendCmd("$012"));
            }
            using (Device device = new Device())
            {
                // In an RU-87K unit the dialog has no iniComment: the setting is kept as MODULE_CONFIG.
                Assert.Empty(Device.Dialog(device.Address + " --remote --slot 3 --ru87k", form => Select(form, 1, 1), Set));
                int index = -1;
                // Set replaces the MODULE_CONFIG that PluginHost stored for slot 3 from the
                // module's 01500600.
                Assert.Equal("2501510604", OffLineIO.GetCmd(3, "MODULE_CONFIG", ref index));
            }
        }

        [Fact]
        public void OfflineKeepsTheModuleConfig()
        {
            // No Device is started: the ID and firmware come from the arguments, and the setting
            // is looked for in slot 2 of the static offline store.
            Device.Dialog("--offline 7080B B2.07 --slot 2", form => Select(form, 1, 1), Set);
            int index = -1;
            Assert.Equal("2501510604", OffLineIO.GetCmd(2, "MODULE_CONFIG", ref index));
        }

        [Fact]
        public void LogWritesTheProtocolCsvAndTheModuleList()
        {
            using (Device device = new Device())
            {
                Directory.CreateDirectory(Document.logPath);
                foreach (string file in Directory.GetFiles(Document.logPath))
                    File.Delete(file);
                Device.Dialog(device.Address + " --log");
                // LogProtocol is static and was set by --log, so it is reset for the tests that
                // follow.
                Utility.LogProtocol = false;
                // The CSV is named after the module's name and its firmware without the dot, and
                // it holds the same ID,Command,Response lines that SaveServiceCmd writes.
                Assert.Contains("7080B,$012,!01500600", File.ReadAllLines(Path.Combine(Document.logPath, "7080B_B207.csv")));
                Assert.Equal(new[] { "7080B" }, File.ReadAllLines(Path.Combine(Document.logPath, ModTable.listFile)));
            }
        }
    }
}
