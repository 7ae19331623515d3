// Stand-in for the dBASE III/IV driver of the Jet OLE DB provider: reads one .dbf file into a
// table. Character and memo fields give String, numeric and float fields Double, date fields
// DateTime, logical fields Boolean; deleted records are left out.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace System.Data.OleDb
{
    internal static class DbfReader
    {
        public static DataTable Read(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            if (data.Length < 32)
                throw new OleDbException(string.Format("\"{0}\" ist keine dBASE-Tabelle.", Path.GetFileName(path)), null);
            int records = BitConverter.ToInt32(data, 4);
            int headerLength = BitConverter.ToUInt16(data, 8);
            int recordLength = BitConverter.ToUInt16(data, 10);
            // The language driver byte names a Windows code page (0x03, 0x57, 0x58, 0x59) or else a
            // DOS one.
            byte driver = data[29];
            Encoding encoding = Encoding.GetEncoding(driver == 0x03 || (driver >= 0x57 && driver <= 0x59) ? 1252 : driver == 0x01 ? 437 : 850);

            DataTable table = new DataTable(Path.GetFileNameWithoutExtension(path));
            int count = 0;
            for (int pos = 32; pos + 32 <= headerLength && data[pos] != 0x0D; pos += 32)
                count++;
            char[] types = new char[count];
            int[] lengths = new int[count];
            for (int i = 0; i < count; i++)
            {
                int pos = 32 + i * 32;
                string name = encoding.GetString(data, pos, 11);
                int end = name.IndexOf('\0');
                types[i] = (char)data[pos + 11];
                lengths[i] = data[pos + 16];
                Type type = types[i] == 'N' || types[i] == 'F' ? typeof(double)
                    : types[i] == 'D' ? typeof(DateTime) : types[i] == 'L' ? typeof(bool) : typeof(string);
                table.Columns.Add(end >= 0 ? name.Substring(0, end) : name, type);
            }

            for (int r = 0; r < records; r++)
            {
                int pos = headerLength + r * recordLength;
                if (pos + recordLength > data.Length)
                    break;
                if (data[pos] == (byte)'*')
                    continue;
                pos++;
                DataRow row = table.NewRow();
                for (int i = 0; i < count; i++)
                {
                    string text = encoding.GetString(data, pos, lengths[i]).TrimEnd(' ', '\0');
                    pos += lengths[i];
                    row[i] = Value(types[i], text);
                }
                table.Rows.Add(row);
            }
            table.AcceptChanges();
            return table;
        }

        private static object Value(char type, string text)
        {
            switch (type)
            {
                case 'N':
                case 'F':
                    double number;
                    return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : DBNull.Value;
                case 'D':
                    DateTime date;
                    return DateTime.TryParseExact(text.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : DBNull.Value;
                case 'L':
                    text = text.Trim();
                    return text.Length == 0 || text == "?" ? DBNull.Value : (object)("TtYyJj".IndexOf(text[0]) >= 0);
                case 'M':
                    // Memo texts stand in a separate .dbt file, which is not read.
                    return DBNull.Value;
                default:
                    return text;
            }
        }
    }
}
