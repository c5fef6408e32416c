/*
 * Shows two channels' counter values, maximums and presets in read-only boxes. LoadCntConfig reads
 * maximum ($AA3N) and preset (@AAGN). ReadCnt reads the current value (#AAN) and stops after
 * Release. UpdateTT relabels the value column for frequency mode. Nothing is sent offline.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    //-------------------------------------------
    // 兩通道的計數值 (頻率模式為 Hz), 最大值及預設值
    //-------------------------------------------
    public class i7080Ctrl : DCONCtrl
    {
        Label lbValue;
        TextBox[] txtValue = new TextBox[2], txtMaximum = new TextBox[2], txtPreset = new TextBox[2];

        public i7080Ctrl(CIO io, bool offline)
            : base(io, offline)
        {
            Size = new System.Drawing.Size(560, 110);
            lbValue = Add(new Label(), "lbValue", "Counter Value", 110, 10, 140);
            Add(new Label(), "lbMaximum", "Maximum", 260, 10, 140);
            Add(new Label(), "lbPreset", "Preset", 410, 10, 140);
            for (int ch = 0; ch < 2; ch++)
            {
                Add(new Label(), "lbChannel" + ch, "Channel " + ch, 10, 43 + ch * 30, 90);
                txtValue[ch] = Add(new TextBox(), "txtValue" + ch, "", 110, 40 + ch * 30, 140);
                txtMaximum[ch] = Add(new TextBox(), "txtMaximum" + ch, "", 260, 40 + ch * 30, 140);
                txtPreset[ch] = Add(new TextBox(), "txtPreset" + ch, "", 410, 40 + ch * 30, 140);
                txtValue[ch].ReadOnly = txtMaximum[ch].ReadOnly = txtPreset[ch].ReadOnly = true;
            }
        }

        static string Value(string reply, int start)
        {
            // Eight hex digits become an unsigned 32-bit number shown in decimal: "0000FFFF" gives
            // "65535".
            return Convert.ToUInt32(reply.Substring(start, 8), 16).ToString();
        }

        //-------------------------------------------
        // 最大值 ($AA3N) 及預設值 (@AAGN)
        //-------------------------------------------
        public void LoadCntConfig()
        {
            // The offline test in the loop condition makes the method do nothing offline; a
            // missing reply leaves that box unchanged.
            for (int ch = 0; ch < 2 && !offline; ch++)
            {
                string reply = io.SendCmd("$" + AA + "3" + ch);
                if (reply != null)
                    txtMaximum[ch].Text = Value(reply, 3);
                if ((reply = io.SendCmd("@" + AA + "G" + ch)) != null)
                    txtPreset[ch].Text = Value(reply, 3);
            }
        }

        //-------------------------------------------
        // 計數值或頻率 (#AAN)
        //-------------------------------------------
        public void ReadCnt()
        {
            for (int ch = 0; ch < 2 && !offline && !released; ch++)
            {
                string reply = io.SendCmd("#" + AA + ch);
                if (reply == null)
                    return;
                // The value starts right after the reply's first character.
                txtValue[ch].Text = Value(reply, 1);
            }
        }

        public void UpdateTT(byte TT)
        {
            // 0x51 is frequency mode, whose reading is in Hz.
            lbValue.Text = TT == 0x51 ? "Frequency (Hz)" : "Counter Value";
        }
    }
}
