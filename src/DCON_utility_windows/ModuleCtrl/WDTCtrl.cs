/*
 * Shows the host watchdog state read from the module; it only reads, and does nothing offline.
 */
using System.Windows.Forms;

namespace LANNOTRA
{
    //-------------------------------------------
    // 主機看門狗: 啟用, 逾時時間, 是否已逾時 (~AA2, ~AA0)
    //-------------------------------------------
    public class WDTCtrl : DCONCtrl
    {
        CheckBox ckEnabled, ckTimedOut;
        TextBox txtTimeout;

        public WDTCtrl(CIO io, bool offline)
            : base(io, offline)
        {
            Size = new System.Drawing.Size(460, 110);
            ckEnabled = AddFlag("ckWDTEnabled", "Host Watchdog Enabled", 10, 10);
            Add(new Label(), "lbTimeout", "Timeout", 10, 43, 110);
            txtTimeout = Add(new TextBox(), "txtTimeout", "", 127, 40, 124);
            txtTimeout.ReadOnly = true;
            ckTimedOut = AddFlag("ckWDTTimedOut", "Host Watchdog Timed Out", 10, 70);
        }

        public void UpdateWDT()
        {
            if (offline)
                return;
            string reply = io.SendCmd("~" + AA + "2");
            if (reply == null)
                return;
            // Character 3 of the ~AA2 reply is the enable flag; the two hex digits from index 4
            // give the timeout in tenths of a second, so 0x64 shows "10.0 s".
            ckEnabled.Checked = reply[3] == '1';
            txtTimeout.Text = (Hex(reply, 4) / 10.0).ToString("0.0") + " s";
            if ((reply = io.SendCmd("~" + AA + "0")) != null)
                ckTimedOut.Checked = (Hex(reply, 3) & 0x04) != 0;
        }
    }
}
