/*
 * Writes a slot's stored offline commands to the live module and shows the targeted slot and
 * address and the outcome.
 */
using System.Windows.Forms;

namespace LANNOTRA
{
    //-------------------------------------------
    // 槽/遠端模式: 將該槽的離線命令寫入模組, 顯示寫入的槽, 位址及結果
    //-------------------------------------------
    public class iniComment : DCONCtrl
    {
        Label lbTarget, lbResult;

        public iniComment(CIO io)
            : base(io, true)
        {
            Size = new System.Drawing.Size(250, 38);
            lbTarget = Add(new Label(), "lbTarget", "", 0, 0, 250);
            lbResult = Add(new Label(), "lbResult", "", 0, 19, 250);
            ShowTarget();
        }

        void ShowTarget()
        {
            lbTarget.Text = "Slot " + io.slotLocate + ", Address " + AA;
        }

        public void ToRemote()
        {
            string result = "Written to the module";
            foreach (string cmd in OffLineIO.GetDCONCmds(io.slotLocate))
            {
                string reply = io.SendCmd(cmd);
                // Stops at the first command with no reply, or a reply not starting with '!', and
                // names that command; the remaining commands are not sent. With no stored commands
                // the result still reads success.
                if (reply == null || reply[0] != '!')
                {
                    result = "Failed: " + cmd;
                    break;
                }
                // Takes the address from reply index 1, so after an address change the label shows
                // the new address.
                io.netAddress = Hex(reply, 1);
            }
            lbResult.Text = result;
            ShowTarget();
        }
    }
}
