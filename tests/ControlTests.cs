using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LANNOTRA.Tests
{
    public class ControlTests
    {
        [Fact]
        public void ConfigurationWrittenIsReadBack()
        {
            using (Device device = new Device("--init"))
            {
                byte TT = 0, FF = 0;
                ConfigCtrl config = new ConfigCtrl(device.io, false, true, true, false, true);
                config.GetConfig(ref TT, ref FF);
                Assert.Equal("9600", config.Controls["cboBaudRate"].Text);
                config.Controls["txtAddress"].Text = "02";
                ((ComboBox)config.Controls["cboBaudRate"]).SelectedIndex = 4;
                ((CheckBox)config.Controls["ckCheckSum"]).Checked = true;
                ((NumericUpDown)config.Controls["nudDelay"]).Value = 5;
                // Setting FF bit 2 on top of the checksum bit should give FF 0x40 | 0x04 = 0x44
                // once written.
                config.SetFFBit(2, 1);
                Assert.Equal(new[] { 0, 0, 4 }, Device.Grades(() => Assert.Equal(0, config.UpdateModuleConfig(0x51))));

                ConfigCtrl reread = new ConfigCtrl(device.io, false, true, true, false, true);
                reread.GetConfig(ref TT, ref FF);
                Assert.Equal(new object[] { 0x51, 0x44, 2, "19200", "5" }, new object[] { (int)TT, (int)FF, device.io.netAddress, reread.Controls["cboBaudRate"].Text, reread.Controls["nudDelay"].Text });
            }
        }

        [Fact]
        public void RefusedChecksumRaisesGrade5AndOtherRefusalGrade1()
        {
            using (Device device = new Device("--name 7080"))
            {
                byte TT = 0, FF = 0;
                ConfigCtrl config = new ConfigCtrl(device.io, false, true, true, false, true);
                config.GetConfig(ref TT, ref FF);
                Assert.Equal(new[] { 0, 1 }, Device.Grades(() => Assert.NotEqual(0, config.UpdateModuleConfig(0x52))));
                ((CheckBox)config.Controls["ckCheckSum"]).Checked = true;
                Assert.Equal(new[] { 0, 5 }, Device.Grades(() => Assert.NotEqual(0, config.UpdateModuleConfig(0x50))));
                // The unchanged, checksum-free answer shows that neither refusal touched the
                // module or left the CIO sending checksums.
                Assert.Equal("!01500600", device.io.SendCmd("$012"));
            }
        }

        [Fact]
        public void FrequencyModeShowsHzAndDisablesTheAlarm()
        {
            using (Device device = new Device())
            {
                i7080Ctrl counter = new i7080Ctrl(device.io, false);
                i7080Alarm alarm = new i7080Alarm(device.io, false);
                counter.LoadCntConfig();
                Assert.Equal("1000", counter.Controls["txtMaximum0"].Text);
                device.io.SendCmd("%0101510600");
                counter.UpdateTT(0x51);
                alarm.UpdateTT(0x51);
                counter.ReadCnt();
                Assert.Equal(new[] { "Frequency (Hz)", "500", "7" }, new[] { counter.Controls["lbValue"].Text, counter.Controls["txtValue0"].Text, counter.Controls["txtValue1"].Text });
                Assert.False(alarm.Enabled);
                counter.Release();
                Assert.Empty(Device.Grades(counter.ReadCnt));
            }
        }

        [Fact]
        public void WatchdogShowsTimedOut()
        {
            using (Device device = new Device())
            {
                WDTCtrl wdt = new WDTCtrl(device.io, false);
                wdt.UpdateWDT();
                Assert.False(((CheckBox)wdt.Controls["ckWDTTimedOut"]).Checked);
                Thread.Sleep(3200);
                wdt.UpdateWDT();
                Assert.True(((CheckBox)wdt.Controls["ckWDTTimedOut"]).Checked);
            }
        }
    }
}
