// Part of the stand-in for the nom.tam.fits FITS library (see Fits.cs).
using System;
using System.Collections.Generic;

namespace nom.tam.fits
{
    public abstract class BasicHDU
    {
        private Header header;

        protected BasicHDU(Header header)
        {
            this.header = header;
        }

        public Header Header
        {
            get { return header; }
        }
    }

    /// <summary>
    /// The primary HDU or an IMAGE extension.
    /// </summary>
    public class ImageHDU : BasicHDU
    {
        private Array data = null;

        internal ImageHDU(Header header, byte[] bytes, int offset) : base(header)
        {
            int naxis = header.GetIntValue("NAXIS");
            if (naxis == 0)
            {
                return;
            }
            char type;
            switch (header.GetIntValue("BITPIX"))
            {
                case 8: type = 'B'; break;
                case 16: type = 'I'; break;
                case 32: type = 'J'; break;
                case 64: type = 'K'; break;
                case -32: type = 'E'; break;
                case -64: type = 'D'; break;
                default: throw new FitsException("Illegal BITPIX");
            }
            int width = header.GetIntValue("NAXIS1");
            int rows = (int)(header.DataSize / Fits.TypeWidth(type) / width);
            if (naxis == 1)
            {
                data = Fits.ReadValues(bytes, offset, type, width);
                return;
            }
            Array[] rowData = new Array[rows];
            for (int i = 0; i < rows; i++)
            {
                rowData[i] = Fits.ReadValues(bytes, offset + (long)i * width * Fits.TypeWidth(type), type, width);
            }
            data = rowData;
        }

        /// <summary>
        /// A one-dimensional image as one array; a larger one as an Array[] of its rows (NAXIS1
        /// values each), in file order.
        /// </summary>
        public Array Data
        {
            get { return data; }
        }
    }

    public class BinaryTableHDU : BasicHDU
    {
        private byte[] bytes;
        private int offset;

        internal BinaryTableHDU(Header header, byte[] bytes, int offset) : base(header)
        {
            this.bytes = bytes;
            this.offset = offset;
        }

        /// <summary>
        /// A column of single values as a one-dimensional array of its type (D double[], E float[],
        /// J int[], I short[], K long[], B byte[]). A column whose cells are arrays as Array[], one
        /// element a table row; with TDIMn each element is itself an Array[] of that cell's rows.
        /// Gives null for an unknown name.
        /// </summary>
        public object GetColumn(string name)
        {
            int fields = Header.GetIntValue("TFIELDS");
            int rowLength = Header.GetIntValue("NAXIS1");
            int rows = Header.GetIntValue("NAXIS2");
            int columnOffset = 0;
            for (int column = 1; column <= fields; column++)
            {
                string form = Header.GetStringValue("TFORM" + column);
                int letter = 0;
                while (letter < form.Length && char.IsDigit(form[letter]))
                {
                    letter++;
                }
                int repeat = letter == 0 ? 1 : int.Parse(form.Substring(0, letter));
                char type = form[letter];
                int width = type == 'X' ? (repeat + 7) / 8 : repeat * Fits.TypeWidth(type);
                if (Header.GetStringValue("TTYPE" + column) == name)
                {
                    return ReadColumn(column, type, repeat, columnOffset, rowLength, rows);
                }
                columnOffset += width;
            }
            return null;
        }

        private object ReadColumn(int column, char type, int repeat, int columnOffset, int rowLength, int rows)
        {
            if (repeat == 1)
            {
                Array values = Array.CreateInstance(Fits.ReadValues(bytes, 0, type, 0).GetType().GetElementType(), rows);
                for (int row = 0; row < rows; row++)
                {
                    Fits.ReadValues(bytes, offset + (long)row * rowLength + columnOffset, type, 1).CopyTo(values, row);
                }
                return values;
            }
            int cellWidth = repeat;
            string dimensions = Header.GetStringValue("TDIM" + column);
            if (dimensions != null)
            {
                cellWidth = int.Parse(dimensions.Trim('(', ')', ' ').Split(',')[0]);
            }
            Array[] cells = new Array[rows];
            for (int row = 0; row < rows; row++)
            {
                long start = offset + (long)row * rowLength + columnOffset;
                if (dimensions == null)
                {
                    cells[row] = Fits.ReadValues(bytes, start, type, repeat);
                    continue;
                }
                Array[] cellRows = new Array[repeat / cellWidth];
                for (int i = 0; i < cellRows.Length; i++)
                {
                    cellRows[i] = Fits.ReadValues(bytes, start + (long)i * cellWidth * Fits.TypeWidth(type), type, cellWidth);
                }
                cells[row] = cellRows;
            }
            return cells;
        }
    }
}
