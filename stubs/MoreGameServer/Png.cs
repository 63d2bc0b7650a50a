// Stands in for the more-games server's images: a minimal PNG encoder (signature, IHDR, one zlib IDAT, IEND) for the blank placeholder.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace MoreGameServer
{
    public static class Png
    {
        private static readonly uint[] crcTable = MakeCrcTable();

        public static byte[] EncodeWhite(int width, int height)
        {
            byte[] raw = new byte[height * (1 + width * 4)];
            for (int y = 0; y < height; y++)
            {
                int row = y * (1 + width * 4);
                raw[row] = 0;
                Array.Fill(raw, (byte)0xFF, row + 1, width * 4);
            }

            MemoryStream idat = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
                z.Write(raw, 0, raw.Length);

            byte[] ihdr = new byte[13];
            WriteUInt32(ihdr, 0, (uint)width);
            WriteUInt32(ihdr, 4, (uint)height);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 6;  // colour type RGBA
            ihdr[10] = 0; // compression
            ihdr[11] = 0; // filter
            ihdr[12] = 0; // no interlace

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", idat.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] content)
        {
            byte[] buf = new byte[12 + content.Length];
            WriteUInt32(buf, 0, (uint)content.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            Buffer.BlockCopy(content, 0, buf, 8, content.Length);
            WriteUInt32(buf, 8 + content.Length, Crc32(buf, 4, 4 + content.Length));
            s.Write(buf, 0, buf.Length);
        }

        private static void WriteUInt32(byte[] buf, int offset, uint value)
        {
            buf[offset] = (byte)(value >> 24);
            buf[offset + 1] = (byte)(value >> 16);
            buf[offset + 2] = (byte)(value >> 8);
            buf[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] buf, int offset, int count)
        {
            uint c = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
                c = crcTable[(c ^ buf[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFF;
        }

        private static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
