/*
 * Keeps one shared log file open for appending in a static writer. WriteLine and WriteBinData do
 * nothing unless Open has been called and Close has not, so the serial packet code can log every
 * frame without checking first.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace BCD536HP_Wifi_Updater
{
    static class Logging
    {
        static StreamWriter hFile;

        static internal void Initialize()
        {
        }

        /// <summary>
        /// Closes any earlier log first, then opens dirname\filename for appending, creating the
        /// directory if needed. Each '/', ' ' and ':' in the name becomes '_', so "a b:c" is opened
        /// as "a_b_c".
        /// </summary>
        static internal void Open(string dirname, string filename)
        {
            if (hFile != null)
            {
                hFile.Close();
                hFile = null;
            }
            if (!Directory.Exists(dirname))
            {
                Directory.CreateDirectory(dirname);
            }
            string fn = filename.Replace('/', '_');
            fn = fn.Replace(' ', '_');
            fn = fn.Replace(':', '_');
            hFile = new StreamWriter(dirname + "\\" +fn, true);
        }

        static internal void Close()
        {
            if (hFile != null)
            {
                hFile.Close();
                hFile = null;
            }
        }

        static internal bool IsLogging()
        {
            return (hFile != null);
        }

        static internal void WriteLine(string s)
        {
            if (hFile != null)
            {
                hFile.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + "\t" + s);
            }
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits and a space, so {0x01, 0xAB} is logged as "01
        /// AB " after the prefix.
        /// </summary>
        static internal void WriteBinData(string prefix, byte[] buff)
        {
            StringBuilder strMsg = new StringBuilder();
            foreach (byte b in buff)
            {
                strMsg.Append(b.ToString("X2") + " ");
            }
            WriteLine(prefix + strMsg.ToString());
        }

        static internal void Flush()
        {
            if (hFile != null)
            {
                hFile.Flush();
            }
        }
    }
}
