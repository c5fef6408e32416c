/*
 * Settings page for a module's address, baud rate, checksum and, when supported, parity and
 * response delay. GetConfig fills the page from $AA2, or from the CIO fields when offline.
 * SetFFBit and the controls stage new values, and UpdateModuleConfig writes %AANNTTCCFF, or
 * offline stores it as the slot's MODULE_CONFIG. After a successful write the CIO fields hold the
 * new values, so later commands use the new address and checksum setting. The page also saves and
 * loads a tab-separated file that maps control texts to replacements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace LANNOTRA
{
    //-------------------------------------------
    // 位址, 鮑率, 檢查碼 (及同位, 回應延遲) 設定
    //-------------------------------------------
    public class ConfigCtrl : DCONCtrl
    {
        bool supportParity, supportDelay;
        /// <summary>
        /// FF value staged for the next write; GetConfig resets it from io.FF, and each successful
        /// write resets it too.
        /// </summary>
        int newFF = 0;

        TextBox txtAddress;
        ComboBox cboBaudRate, cboParity;
        CheckBox ckCheckSum;
        NumericUpDown nudDelay;

        public ConfigCtrl(CIO io, bool offline, bool supportParity, bool supportDelay, bool supportModbusEngineer, bool supportModuleTypeCode)
            : base(io, offline)
        {
            this.supportParity = supportParity;
            this.supportDelay = supportDelay;
            Size = new System.Drawing.Size(250, 135);

            Add(new Label(), "lbAddress", "Address (hex)", 10, 13, 110);
            txtAddress = Add(new TextBox(), "txtAddress", "", 127, 10, 124);
            Add(new Label(), "lbBaudRate", "Baud Rate", 10, 38, 110);
            cboBaudRate = Add(new ComboBox(), "cboBaudRate", "", 127, 35, 124);
            cboBaudRate.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBaudRate.Items.AddRange(new object[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            ckCheckSum = Add(new CheckBox(), "ckCheckSum", "Checksum", 10, 60, 200);
            if (supportParity)
            {
                Add(new Label(), "lbParity", "Parity", 10, 88, 110);
                cboParity = Add(new ComboBox(), "cboParity", "", 127, 85, 124);
                cboParity.DropDownStyle = ComboBoxStyle.DropDownList;
                cboParity.Items.AddRange(new object[] { "None, 1 stop bit", "None, 2 stop bits", "Even", "Odd" });
            }
            if (supportDelay)
            {
                Add(new Label(), "lbDelay", "Response Delay (ms)", 10, 113, 115);
                nudDelay = Add(new NumericUpDown(), "nudDelay", "0", 127, 110, 124);
                nudDelay.Maximum = 0x1E;
            }
        }

        //-------------------------------------------
        // 讀取模組設定 ($AA2) 至 io 及畫面; 離線時使用 io 的值
        //-------------------------------------------
        public void GetConfig(ref byte TT, ref byte FF)
        {
            if (!offline)
            {
                string reply = io.SendCmd("$" + AA + "2");
                if (reply == null)
                    return;
                // Hex reads two digits at the given index, so TT comes from index 3, CC from 5 and
                // FF from 7 of the reply.
                io.TT = Hex(reply, 3);
                io.CC = Hex(reply, 5);
                io.FF = Hex(reply, 7);
                if (supportDelay && (reply = io.SendCmd("~" + AA + "RD")) != null)
                    nudDelay.Value = Hex(reply, 3);
            }
            TT = (byte)io.TT;
            FF = (byte)io.FF;
            newFF = io.FF;
            txtAddress.Text = AA;
            // The baud list starts at code 3: CC 0x06 gives index 3, "9600".
            cboBaudRate.SelectedIndex = (io.CC & 0x3F) - 3;
            ckCheckSum.Checked = (io.FF & 0x40) != 0;
            if (supportParity)
                cboParity.SelectedIndex = io.CC >> 6;
        }

        //-------------------------------------------
        // 設定要寫入的 FF 位元; 離線時改寫 MODULE_CONFIG
        //-------------------------------------------
        public void SetFFBit(int bit, byte value)
        {
            // Clears the bit, then ORs in value at that position: newFF 0x40, bit 7, value 1 gives
            // 0xC0.
            newFF = (newFF & ~(1 << bit)) | (value << bit);
            if (offline)
            {
                int index = -1;
                string cmd = OffLineIO.GetCmd(io.slotLocate, "MODULE_CONFIG", ref index);
                if (index == -1)
                    cmd = "25" + Utility.Hex(io.netAddress, 2) + Utility.Hex(io.TT, 2) + Utility.Hex(io.CC, 2) + Utility.Hex(io.FF, 2);
                // The FF digits sit at index 8; the stored data keeps NN, TT and CC (indexes 2 to
                // 7) and replaces only FF.
                int FF = (Hex(cmd, 8) & ~(1 << bit)) | (value << bit);
                OffLineIO.SetCmd(io, io.netAddress, io.slotLocate, ref index, "25", "MODULE_CONFIG", cmd.Substring(2, 6) + Utility.Hex(FF, 2));
            }
        }

        //-------------------------------------------
        // 寫入 %AANNTTCCFF (及回應延遲); 離線時存為 MODULE_CONFIG. 成功傳回 0
        //-------------------------------------------
        public short UpdateModuleConfig(byte TT)
        {
            int NN = Convert.ToInt32(txtAddress.Text, 16);
            // The baud code is the list index plus 3. Parity is shifted into bits 6-7 from its
            // list, or kept from io.CC when the page has no parity control. Example: 9600 (index
            // 3) with Even (index 2) gives 0x06 | 0x80 = 0x86.
            int CC = (cboBaudRate.SelectedIndex + 3) | (supportParity ? cboParity.SelectedIndex << 6 : io.CC & 0xC0);
            // Bit 6 of FF is always taken from the checkbox, overriding any staged value.
            int FF = (newFF & ~0x40) | (ckCheckSum.Checked ? 0x40 : 0);
            string data = Utility.Hex(NN, 2) + Utility.Hex(TT, 2) + Utility.Hex(CC, 2) + Utility.Hex(FF, 2);
            string cmd = "%" + AA + data;
            if (offline)
            {
                int index = -1;
                // Only looks up the index, so an existing MODULE_CONFIG is replaced instead of
                // added again.
                OffLineIO.GetCmd(io.slotLocate, "MODULE_CONFIG", ref index);
                OffLineIO.SetCmd(io, io.netAddress, io.slotLocate, ref index, "25", "MODULE_CONFIG", data);
            }
            else
            {
                string reply = io.SendCmd(cmd);
                if (reply == null)
                    return 2;
                // If baud, parity or checksum changed, grade 5 points the user to INIT*; otherwise
                // grade 1 reports a plain refusal.
                if (reply[0] == '?')
                {
                    if (CC != io.CC || ((FF ^ io.FF) & 0x40) != 0)
                        EventCenter.Config(5, cmd, reply);
                    else
                        EventCenter.Config(1, cmd, "The module refused the configuration");
                    return 1;
                }
            }
            // From here io holds the new values, so the delay command below already goes to the
            // new address with the new checksum framing.
            io.netAddress = NN;
            io.TT = TT;
            io.CC = CC;
            io.FF = FF;
            newFF = FF;
            // A failed delay write returns 2 even though the main configuration was already
            // accepted.
            if (supportDelay && !offline && io.SendCmd("~" + AA + "RD" + Utility.Hex((int)nudDelay.Value, 2)) == null)
                return 2;
            EventCenter.Config(4, cmd, "Configuration written");
            return 0;
        }

        //-------------------------------------------
        // 畫面語系檔: 沒有時寫入目前的文字, 再依檔案取代
        //-------------------------------------------
        string LanguageFile
        {
            // Needs the control to sit on a form; the path is Language/<form name>.lng under the
            // application folder.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", FindForm().Name + ".lng"); }
        }

        static void ForEachText(Control.ControlCollection controls, Action<Control> action)
        {
            foreach (Control c in controls)
            {
                // Controls with no name or no text are not passed to the action, but their
                // children are still visited.
                if (c.Name != "" && c.Text != "")
                    action(c);
                ForEachText(c.Controls, action);
            }
        }

        public void SaveUILanguage(Control.ControlCollection controls)
        {
            // An existing file is left untouched so edited translations are kept.
            if (File.Exists(LanguageFile))
                return;
            List<string> lines = new List<string>();
            ForEachText(controls, c =>
            {
                // Each distinct text is written once, mapped to itself, as a template to
                // translate.
                if (!lines.Contains(c.Text + "\t" + c.Text))
                    lines.Add(c.Text + "\t" + c.Text);
            });
            Directory.CreateDirectory(Path.GetDirectoryName(LanguageFile));
            File.WriteAllLines(LanguageFile, lines.ToArray());
        }

        public void LoadUILanguage(Control.ControlCollection controls)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(LanguageFile))
            {
                string[] text = line.Split('\t');
                // A later line with the same source text overrides an earlier one.
                texts[text[0]] = text[1];
            }
            ForEachText(controls, c =>
            {
                if (texts.ContainsKey(c.Text))
                    c.Text = texts[c.Text];
            });
        }
    }
}
