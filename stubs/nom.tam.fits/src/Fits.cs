// Stand-in for the nom.tam.fits FITS library, which no package registry here serves: a small reader
// of real FITS files (2880-byte blocks, 80-character header cards, big-endian data, the primary HDU
// then its extensions) with only the members that KepCurve calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace nom.tam.fits
{
    public class Fits
    {
        public const int BlockSize = 2880;

        private FileInfo file;
        private byte[] bytes;

        public Fits(FileInfo file)
        {
            this.file = file;
        }

        /// <summary>
        /// Every HDU of the file in order, the primary first.
        /// </summary>
        public BasicHDU[] Read()
        {
            bytes = File.ReadAllBytes(file.FullName);
            List<BasicHDU> hdus = new List<BasicHDU>();
            int offset = 0;
            while (offset + BlockSize <= bytes.Length)
            {
                Header header = new Header(bytes, ref offset);
                long dataSize = header.DataSize;
                if (offset + dataSize > bytes.Length)
                {
                    throw new FitsException(string.Format("{0}: HDU {1} runs past the end of the file", file.Name, hdus.Count));
                }
                string xtension = header.GetStringValue("XTENSION");
                if (xtension == "BINTABLE")
                {
                    hdus.Add(new BinaryTableHDU(header, bytes, offset));
                }
                else if (hdus.Count == 0 || xtension == "IMAGE")
                {
                    hdus.Add(new ImageHDU(header, bytes, offset));
                }
                offset += (int)((dataSize + BlockSize - 1) / BlockSize * BlockSize);
            }
            return hdus.ToArray();
        }

        public void Close()
        {
            bytes = null;
        }

        /// <summary>
        /// Reads count big-endian values of the FITS type code (B, I, J, K, E, D) from offset.
        /// </summary>
        internal static Array ReadValues(byte[] data, long offset, char type, int count)
        {
            int width = TypeWidth(type);
            byte[] value = new byte[width];
            Array result;
            switch (type)
            {
                case 'B': result = new byte[count]; break;
                case 'I': result = new short[count]; break;
                case 'J': result = new int[count]; break;
                case 'K': result = new long[count]; break;
                case 'E': result = new float[count]; break;
                case 'D': result = new double[count]; break;
                default: throw new FitsException(string.Format("Data type '{0}' is not supported", type));
            }
            for (int i = 0; i < count; i++)
            {
                for (int b = 0; b < width; b++)
                {
                    value[b] = data[offset + i * width + (BitConverter.IsLittleEndian ? width - 1 - b : b)];
                }
                switch (type)
                {
                    case 'B': ((byte[])result)[i] = value[0]; break;
                    case 'I': ((short[])result)[i] = BitConverter.ToInt16(value, 0); break;
                    case 'J': ((int[])result)[i] = BitConverter.ToInt32(value, 0); break;
                    case 'K': ((long[])result)[i] = BitConverter.ToInt64(value, 0); break;
                    case 'E': ((float[])result)[i] = BitConverter.ToSingle(value, 0); break;
                    case 'D': ((double[])result)[i] = BitConverter.ToDouble(value, 0); break;
                }
            }
            return result;
        }

        /// <summary>
        /// Bytes per value of a binary-table type code; X counts bits and is handled by the caller.
        /// </summary>
        internal static int TypeWidth(char type)
        {
            switch (type)
            {
                case 'L': case 'B': case 'A': return 1;
                case 'I': return 2;
                case 'J': case 'E': return 4;
                case 'K': case 'D': case 'C': case 'P': return 8;
                case 'M': case 'Q': return 16;
                default: throw new FitsException(string.Format("Unknown data type '{0}'", type));
            }
        }
    }

    public class FitsException : Exception
    {
        public FitsException(string message) : base(message) { }
    }
}
