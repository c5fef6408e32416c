/*
 * Keeps, per slot, a list of named offline commands that are built with no module connected and
 * are later sent as real DCON commands. The store is static, so all callers share it for the life
 * of the process, and a slot's list is created empty on first access. Callers get an index from
 * GetCmd, then pass it to SetCmd to replace that entry, or pass -1 to append. GetDCONCmds turns
 * the list into wire commands.
 */
using System;
using System.Collections.Generic;

namespace LANNOTRA
{
    //-------------------------------------------
    // 各槽的離線命令: 命令字元的兩位 16 進位碼 + 資料, 例如 MODULE_CONFIG "25NNTTCCFF"
    //-------------------------------------------
    public class OffLineIO
    {
        class OffLineCmd
        {
            public string name;
            public int address;
            public string cmd;
        }

        static Dictionary<int, List<OffLineCmd>> slots = new Dictionary<int, List<OffLineCmd>>();

        static List<OffLineCmd> Slot(int slot)
        {
            if (!slots.ContainsKey(slot))
                slots[slot] = new List<OffLineCmd>();
            return slots[slot];
        }

        public static string GetCmd(int slot, string name, ref int index)
        {
            List<OffLineCmd> cmds = Slot(slot);
            // index becomes the first entry with that name, or -1 together with an empty string
            // when there is none.
            index = cmds.FindIndex(c => c.name == name);
            return index == -1 ? string.Empty : cmds[index].cmd;
        }

        //-------------------------------------------
        // 取代 index 的命令 (index 為 -1 時新增), 傳回被取代的命令
        //-------------------------------------------
        public static string SetCmd(CIO io, int address, int slot, ref int index, string cmdHex, string name, string data)
        {
            List<OffLineCmd> cmds = Slot(slot);
            OffLineCmd cmd = new OffLineCmd { name = name, address = address, cmd = cmdHex + data };
            if (index == -1)
            {
                cmds.Add(cmd);
                index = cmds.Count - 1;
                return string.Empty;
            }
            string orgCmd = cmds[index].cmd;
            cmds[index] = cmd;
            return orgCmd;
        }

        //-------------------------------------------
        // 該槽的離線命令, 轉為送往模組的 DCON 命令
        //-------------------------------------------
        public static List<string> GetDCONCmds(int slot)
        {
            // The first two hex digits become the command character, then the two-digit address is
            // inserted: "25" + "01500600" at address 1 gives "%01" + "01500600".
            return Slot(slot).ConvertAll(c => (char)Convert.ToByte(c.cmd.Substring(0, 2), 16) + Utility.Hex(c.address, 2) + c.cmd.Substring(2));
        }
    }
}
