/*
 * Appends timestamped lines to a per-module log file in log_report under the application folder.
 */
using System;
using System.IO;

namespace LANNOTRA
{
    public class Document
    {
        public static string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log_report");

        //-------------------------------------------
        // 將一行加上時間寫入該模組的記錄檔
        //-------------------------------------------
        public static void TLog(string id, string line)
        {
            // Creates the folder on each call so the first line needs no setup; an existing file
            // is appended to.
            Directory.CreateDirectory(logPath);
            File.AppendAllText(Path.Combine(logPath, id + ".log"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss ") + line + Environment.NewLine);
        }
    }
}
