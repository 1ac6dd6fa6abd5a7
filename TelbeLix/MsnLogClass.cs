/*
 * Appends one UTF-8 line, prefixed with the local time as yyyy-MM-dd HH:mm:ss, to MsnLog.txt in
 * the application's base folder, creating the file if it is absent and dropping the line silently
 * if the write fails.
 */
using System;
using System.IO;

namespace TelbeLix
{
    /// <summary>
    /// Msn日志
    /// </summary>
    public class MsnLogClass
    {
        /// <summary>
        /// 写入一行日志，带时间
        /// </summary>
        public static void LogFileWrite(string msg)
        {
            try
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MsnLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + "\r\n", System.Text.Encoding.UTF8);
            }
            catch { }
        }
    }
}
