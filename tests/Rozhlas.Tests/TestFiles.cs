/*
 * Creates a uniquely named temp folder for each instance and writes test input files into it. Wav
 * writes silent audio byte by byte, and Workbook builds an Open XML workbook from grids of
 * strings. Both return the full path through Path. Dispose removes the folder and everything in
 * it.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Rozhlas.Tests
{
    /// <summary>A temp folder for one test's input, deleted at the end.</summary>
    sealed class TestFiles : IDisposable
    {
        /// <summary>
        /// The folder is created when the instance is constructed. The GUID in "N" format makes its
        /// name unique per instance.
        /// </summary>
        readonly string m_dir = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rozhlas-" + Guid.NewGuid().ToString("N"))).FullName;

        public string Path(string name) => System.IO.Path.Combine(m_dir, name);

        /// <summary>A silent 16-bit mono 8000 Hz WAV file.</summary>
        public string Wav(string name, double seconds)
        {
            // Data size in bytes is two bytes per sample. For example, 1.5 seconds gives 12000
            // samples and 24000 bytes. A fractional sample is truncated.
            int data = (int)(seconds * 8000) * 2;
            using (var w = new BinaryWriter(File.Create(Path(name))))
            {
                // The RIFF size counts everything after its first 8 bytes: 36 bytes of header plus
                // the data.
                w.Write("RIFF"u8); w.Write(36 + data); w.Write("WAVEfmt "u8);
                // The fmt chunk is size 16, PCM format 1, one channel, 8000 Hz, byte rate 16000
                // (8000 × 2), block align 2 and 16 bits.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                // The zeroed buffer is what makes the audio silent.
                w.Write("data"u8); w.Write(data); w.Write(new byte[data]);
            }
            return Path(name);
        }

        /// <summary>A workbook with one sheet per entry; cells are shared strings, digits-only cells numbers
        /// in the number format "#,##0", null cells are left out.</summary>
        public string Workbook(string name, params (string Sheet, string[][] Rows)[] sheets)
        {
            using (var doc = SpreadsheetDocument.Create(Path(name), DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var book = doc.AddWorkbookPart();
                book.Workbook = new Workbook(new Sheets());
                // Style index 0 is the default. Index 1 uses built-in number format 3, which is
                // "#,##0", and numeric cells select it with StyleIndex 1.
                book.AddNewPart<WorkbookStylesPart>().Stylesheet = new Stylesheet(new CellFormats(new CellFormat(), new CellFormat { NumberFormatId = 3 }));
                var strings = book.AddNewPart<SharedStringTablePart>();
                strings.SharedStringTable = new SharedStringTable();
                // count is the next shared string index. It is not reset between sheets, because
                // the workbook has one string table.
                uint sheetId = 1, count = 0;
                foreach (var (sheetName, rows) in sheets)
                {
                    var data = new SheetData();
                    for (int r = 0; r < rows.Length; r++)
                    {
                        var row = new Row { RowIndex = (uint)r + 1 };
                        for (int c = 0; c < rows[r].Length; c++)
                        {
                            if (rows[r][c] == null)
                                continue;
                            // An empty string also passes, since All is true for no characters, so
                            // it becomes a numeric cell.
                            if (rows[r][c].All(char.IsDigit))
                            {
                                // The column letter is 'A' plus c, so c = 2 in the first row gives
                                // "C1".
                                row.Append(new Cell { CellReference = $"{(char)('A' + c)}{r + 1}", StyleIndex = 1, CellValue = new CellValue(rows[r][c]) });
                                continue;
                            }
                            strings.SharedStringTable.Append(new SharedStringItem(new Text(rows[r][c])));
                            // The cell stores the string's position in the table, so the third
                            // string written gets "2".
                            row.Append(new Cell { CellReference = $"{(char)('A' + c)}{r + 1}", DataType = CellValues.SharedString, CellValue = new CellValue((count++).ToString()) });
                        }
                        data.Append(row);
                    }
                    var part = book.AddNewPart<WorksheetPart>();
                    part.Worksheet = new Worksheet(data);
                    book.Workbook.Sheets.Append(new Sheet { Id = book.GetIdOfPart(part), SheetId = sheetId++, Name = sheetName });
                }
            }
            return Path(name);
        }

        public void Dispose()
        {
            // Only IOException is caught, so a folder that can't be deleted doesn't throw out of
            // Dispose.
            try { Directory.Delete(m_dir, true); } catch (IOException) { }
        }
    }
}
