/*
 * Shows each counter's alarm and the two digital outputs, read with @AADI, and disables itself in
 * frequency mode.
 */
namespace LANNOTRA
{
    //-------------------------------------------
    // 警報狀態及 DO0/DO1 (@AADI); 頻率模式停用
    //-------------------------------------------
    public class i7080Alarm : DCONCtrl
    {
        System.Windows.Forms.CheckBox[] ckAlarm = new System.Windows.Forms.CheckBox[2], ckDO = new System.Windows.Forms.CheckBox[2];

        public i7080Alarm(CIO io, bool offline)
            : base(io, offline)
        {
            Size = new System.Drawing.Size(460, 80);
            for (int ch = 0; ch < 2; ch++)
            {
                ckAlarm[ch] = AddFlag("ckAlarm" + ch, "Alarm on Counter " + ch, 10, 10 + ch * 30);
                ckDO[ch] = AddFlag("ckDO" + ch, "DO" + ch, 240, 10 + ch * 30);
            }
        }

        public void GetAlarmStatus()
        {
            // Skipped offline and after Release, so repeated calls stop sending once the page is
            // released.
            if (offline || released)
                return;
            string reply = io.SendCmd("@" + AA + "DI");
            if (reply == null)
                return;
            for (int ch = 0; ch < 2; ch++)
            {
                // Each is a single hex digit: index 3 holds the alarm bits and index 5 the DO
                // bits, with bit n for channel n; digit 3 sets both.
                ckAlarm[ch].Checked = (Hex(reply, 3, 1) & (1 << ch)) != 0;
                ckDO[ch].Checked = (Hex(reply, 5, 1) & (1 << ch)) != 0;
            }
        }

        public void UpdateTT(byte TT)
        {
            // Type code 0x51 is named "Frequency" in Var's table.
            Enabled = TT != 0x51;
        }
    }
}
