/*
 * Sends one file to a receiver over a serial port in 1024-byte YModem-style blocks. TransferFile
 * waits for the receiver's 'C', sends a header block holding the file size, waits for another 'C',
 * sends the data blocks, and then repeats EOT until it gets ACK. Every block goes through
 * SendData, which frames it, waits for ACK, resends on NAK and advances the shared block number.
 * As a result the header block is numbered 0 and the data blocks 1, 2 and so on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BCD536HP_Wifi_Updater
{
    public class YModem
    {
        System.IO.Ports.SerialPort port;

        byte BlockNo;
        byte STX = 0x02;
        byte EOT = 0x04;
        byte ACK = 0x06;
        byte NAK = 0x15;
        byte CAN = 0x18;

        public YModem(System.IO.Ports.SerialPort port)
        {
            this.port = port;
        }

        /// <summary>
        /// Progress is the percentage sent before each block, so offset 2048 of a 4096-byte file
        /// shows 50. The bar and DoEvents are touched only when that percentage changes. An empty
        /// file sends only the header block and EOT.
        /// </summary>
        public void TransferFile(string FileName, System.Windows.Forms.ToolStripProgressBar progress)
        {
            byte[] buff = File.ReadAllBytes(FileName);
            int b;

            for (; ; )
            {
                b = port.ReadByte();
                if (b == 'C') break;
            }
            SendBlock0(buff.Length);
            for (; ; )
            {
                b = port.ReadByte();
                if (b == 'C') break;
            }

            int oldProgress = 0;
            progress.Value = 0;
            long offset;
            for (offset = 0; offset < buff.Length; offset += 1024)
            {
                SendBlockN(buff, offset);
                if (oldProgress != (int)(offset * 100 / buff.Length))
                {
                    progress.Value = (int)(offset * 100 / buff.Length);
                    oldProgress = (int)(offset * 100 / buff.Length);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            byte[] bufEOT = new byte[1] { EOT };
            for (; ; )
            {
                this.port.Write(bufEOT, 0, 1);
                b = port.ReadByte();
                if (b == ACK) break;
            }
        }

        /// <summary>
        /// Header block: a single space as the file name, then NUL, then the size as decimal ASCII
        /// digits (5000 gives '5','0','0','0'), then space and NUL fields, zero-filled to 1024
        /// bytes.
        /// </summary>
        public void SendBlock0(long FileSize)
        {
            List<byte> buf = new List<byte>();
            buf.Add(0x20);
            buf.Add(0x00);
            string file_size = FileSize.ToString();
            foreach (char c in file_size)
            {
                buf.Add((byte)c);
            }
            buf.Add(0x20);
            buf.Add(0x00);
            buf.Add(0x20);
            buf.Add(0x00);
            buf.Add(0x20);
            buf.Add(0x00);
            buf.Add(0x20);
            for (int i = buf.Count; i < 1024; i++)
            {
                buf.Add(0x00);
            }
            SendData(buf);
        }

        /// <summary>
        /// Copies 1024 bytes starting at offset and fills past the end of the file with 0x1A. For a
        /// 2500-byte file, the third block (offset 2048) holds 452 file bytes and 572 fill bytes.
        /// </summary>
        public void SendBlockN(byte[] buff, long offset)
        {
            List<byte> payload = new List<byte>();
            for (long i = 0; i < 1024; i++)
            {
                if ((i + offset) < buff.Length)
                    payload.Add(buff[i + offset]);
                else
                    payload.Add(0x1A);
            }

            SendData(payload);
        }
        /// <summary>
        /// The frame is STX, the block number, its ones' complement (block 1 gives 0xFE), the
        /// payload padded to 1024 bytes with 0x1A, and two zero trailer bytes: 1029 bytes in all.
        /// </summary>
        void SendData(List<byte> payload)
        {
            List<byte> buff = new List<byte>();
            buff.Add(STX);
            buff.Add(BlockNo);
            buff.Add((byte)~BlockNo);

            buff.AddRange(payload);
            for (int i = payload.Count; i < 1024; i++)
            {
                buff.Add(0x1A);
            }

            buff.Add(0x00);
            buff.Add(0x00);
            port.Write(buff.ToArray(), 0, buff.Count);
            // A NAK resends the block; any other byte is ignored.
            for (; ; )
            {
                int b = port.ReadByte();
                if (b == ACK) break;
                if (b == NAK) port.Write(buff.ToArray(), 0, buff.Count);
            }
            // Advanced only after ACK; being a byte, it wraps from 255 to 0.
            BlockNo++;
        }

        /// <summary>
        /// Writes CAN, then drops any input still pending on the port.
        /// </summary>
        public void SendCancel()
        {
            writeByte(CAN);
            port.DiscardInBuffer();
        }

        void writeBuffer(byte[] xbuff, int size)
        {
            port.Write(xbuff, 0, size);
        }

        void writeByte(byte b)
        {
            byte[] buff = new byte[1];
            buff[0] = b;
            port.Write(buff, 0, 1);
        }

        /// <summary>
        /// Fills num bytes starting at index with c and returns the same array; an index out of
        /// range throws.
        /// </summary>
        byte[] memset(byte[] xbuff, int index, byte c, int num)
        {
            for (int i = 0; i < num; i++)
            {
                xbuff[i + index] = c;
            }
            return xbuff;
        }

        /// <summary>
        /// Copies num bytes from src, starting at d_s, into dest, starting at d_i, and returns
        /// dest.
        /// </summary>
        byte[] memcpy(byte[] dest, int d_i, byte[] src, int d_s, int num)
        {
            for (int i = 0; i < num; i++)
            {
                dest[i + d_i] = src[i + d_s];
            }
            return dest;
        }
    }
}
