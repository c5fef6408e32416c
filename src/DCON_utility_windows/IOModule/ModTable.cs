/*
 * Rebuilds a plain list of module IDs, one per line, from the CSV files in the log folder and
 * writes it into that folder.
 */
using System.Collections.Generic;
using System.IO;

namespace LANNOTRA
{
    public class ModTable
    {
        public static string listFile = "ModbusRegisterSupportModuleList.txt";

        //-------------------------------------------
        // 列出 log_report 中有命令 CSV 的模組
        //-------------------------------------------
        public static void UpdateModbusRegisterSupportModuleList()
        {
            List<string> ids = new List<string>();
            foreach (string file in Directory.GetFiles(Document.logPath, "*.csv"))
            {
                // The ID is the file name up to the first underscore, so "ABC_x.csv" and "ABC.csv"
                // both give "ABC"; duplicates are skipped and first-seen order is kept.
                string id = Path.GetFileNameWithoutExtension(file).Split('_')[0];
                if (!ids.Contains(id))
                    ids.Add(id);
            }
            File.WriteAllLines(Path.Combine(Document.logPath, listFile), ids.ToArray());
        }
    }
}
