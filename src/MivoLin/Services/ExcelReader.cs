/*
 * Reads an .xlsx workbook with the Open XML SDK and turns each sheet into an SMS contact group
 * named after the sheet. Each row below row 1 becomes one contact, with the name from column A and
 * the phone from column B. Read drives everything. It resolves each cell's text through
 * GetCellValue, which follows shared strings and turns date-formatted numbers into text, then
 * hands the contact to RaiseNewUser, which either reports it through the third callback or adds it
 * to the group. After a sheet's rows, RaiseNewData sends the group to save or error according to
 * its IsError. All callbacks run synchronously inside Read while the document is still open.
 */
using Rozhlas.Objects;
using Rozhlas.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace MivoLin.Services
{
    public class ExcelReader
    {
        /// <summary>
        /// Keeps only the letters of a cell reference, so "AB12" yields "AB".
        /// </summary>
        private static Regex m_regex = new Regex("[A-Za-z]+");

        public class SMSSendGroupsItemDTO
        {
            public string Text { get; set; }
            public List<string> PhoneNumbers { get; set; }
        }

        /// <summary>
        /// One sheet's group: Name is the sheet name, and Contacts receives only rows that passed
        /// validation.
        /// </summary>
        public class SMSGroupItemDTO : NotifyChanged
        {
            public string Name { get; set; }
            private bool m_enabled;
            public bool Enabled { get { return m_enabled; } set { this.Set(nameof(Enabled), ref m_enabled, value); } }
            public List<SMSUserItemDTO> Contacts { get; set; } = new List<SMSUserItemDTO>();
            /// <summary>
            /// A named group with no valid contacts is an error. A sheet whose rows were all blank
            /// or all failed therefore goes to the error callback, not to save.
            /// </summary>
            public bool IsError { get { if(!string.IsNullOrEmpty(Name) && Contacts.Count > 0) { return false; } else { return true; } } }

            public string Errors { get {

                    String errors = String.Empty;
                    // The else-if yields at most one message, so a nameless group reports only the
                    // missing name even when it also has no contacts.
                    if (String.IsNullOrEmpty(Name))
                    {
                        errors += String.Format(GResource.ErrorSMSGroupNoName) + "\r\n";
                    }
                    else if (Contacts.Count == 0)
                    {
                        errors += String.Format(GResource.ErrorSMSGroupNoContacts, Name) + "\r\n";
                    }
                    return errors;
            } }
        }

        public class SMSUserItemDTO
        {
            public string Name { get; set; }
            public string Phone { get; set; }

            public bool IsError
            {
                get
                {
                    // Char.IsNumber accepts Unicode digits, and '+' is allowed at any position,
                    // but spaces, dashes and brackets fail. So "1234" passes and "12 34" is an
                    // error.
                    if (String.IsNullOrEmpty(Name) || String.IsNullOrEmpty(Phone) || !Phone.All(p => (Char.IsNumber(p) || p == '+')))
                    {
                        return true;
                    }
                    else { return false; }
                }
            }
            public string Errors
            {
                get
                {
                    String errors = String.Empty;
                    if (String.IsNullOrEmpty(Name))
                    {
                        errors += String.Format(GResource.ErrorSMSContactNoName) + "\r\n";
                    }
                    // Unlike IsError, both checks run, so a row lacking a name and a valid phone
                    // gets two lines. The phone message formats Name, which may be empty.
                    if (String.IsNullOrEmpty(Phone) || !Phone.All(p => (Char.IsNumber(p) || p == '+')))
                    {
                        errors += String.Format(GResource.ErrorSMSContactPhoneFormat, Name) + "\r\n";
                    }
                    return errors;
                }
            }
        }

        /// <summary>
        /// file goes straight to SpreadsheetDocument.Open. save and error receive each finished
        /// group, and error2 receives each contact row that failed validation.
        /// </summary>
        public static void Read(String file, Action<SMSGroupItemDTO> save, Action<SMSGroupItemDTO> error, Action<SMSUserItemDTO> error2)
        {
            // Open the document read-only.
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(file, false))
            {
                // Sheets are handled in workbook order, each with its own group, so save or error
                // fires once per sheet.
                foreach (OpenXmlElement sheet in document.WorkbookPart.Workbook.Sheets)
                {
                    Sheet myWorksheet = (Sheet)sheet;

                    // The part is cast to WorksheetPart, so every sheet listed in the workbook
                    // must be a worksheet. Descendants<Row> yields only rows stored in the file.
                    IEnumerable<Row> rows = ((WorksheetPart)(document.WorkbookPart
                        .GetPartById(myWorksheet.Id.Value)))
                        .Worksheet.GetFirstChild<SheetData>().Descendants<Row>();
                    // Custom number formats come from the workbook-wide styles part, so every
                    // sheet gets the same dictionary.
                    Dictionary<UInt32, String> iformats = GetInternalFormats(document);
                    SMSGroupItemDTO group = new SMSGroupItemDTO { Name = myWorksheet.Name };
                    foreach (Row row in rows)
                    {
                        // Row 1 is treated as a header. Rows are matched by their stored index,
                        // not by their position in the enumeration.
                        if (row.RowIndex != 1)
                        {
                            SMSUserItemDTO item = new SMSUserItemDTO();
                            int columnIndex = 0;
                            // Cells appear only where the file stores them, so gaps are filled
                            // explicitly to keep columnIndex aligned with the real column.
                            foreach (Cell cell in row.Descendants<Cell>())
                            {
                                int cellColumnIndex = (int)GetColumnIndexFromName(GetColumnName(cell.CellReference));
                                cellColumnIndex--; //zero based index
                                // Example: a row storing only B5 gives cellColumnIndex 1, so
                                // column 0 first receives an empty name and the phone then lands
                                // in column 1.
                                if (columnIndex < cellColumnIndex)
                                {
                                    do
                                    {
                                        SetValue(item, columnIndex, String.Empty);
                                        columnIndex++;
                                    }
                                    while (columnIndex < cellColumnIndex);
                                }
                                String cellValue = GetCellValue(document, cell, iformats);
                                SetValue(item, columnIndex, cellValue);
                                columnIndex++;
                                // Only columns A and B are read. If the first stored cell is C,
                                // both A and B become empty, SetValue ignores the C value, and the
                                // loop stops.
                                if (columnIndex >= 2)
                                {
                                    break;
                                }
                            }
                            // Also called for a row with no cells; both fields then stay null and
                            // RaiseNewUser drops it.
                            RaiseNewUser(group, item, error2);
                        }
                    }
                    // Runs after all rows, so IsError sees the complete contact list.
                    RaiseNewData(group, save, error);
                }
                return;
            }
        }
        private static void SetValue(SMSUserItemDTO item, Int32 columnIndex, String v)
        {
            // Any column index other than 0 or 1 is ignored. A null value stays null instead of
            // becoming empty.
            switch (columnIndex) {
                case 0:
                    item.Name = v?.Trim();
                    break;
                case 1:
                    item.Phone = v?.Trim();
                    break;
            }
        }


        /// <summary>
        /// Commas become dots before invariant parsing, so "1,5" gives 1.5, while "1,234.5" becomes
        /// "1.234.5", fails and returns 0. Blank or unparseable input returns 0, because TryParse
        /// sets its out value to 0 on failure.
        /// </summary>
        public static Decimal ToDecimal(string cmd)
        {
            Decimal decvalue = 0;
            if (!String.IsNullOrWhiteSpace(cmd))
            {
                System.Decimal.TryParse(cmd.Trim().Replace(",", "."), System.Globalization.NumberStyles.Number,
                     System.Globalization.CultureInfo.InvariantCulture, out decvalue);
            }
            return decvalue;
        }

        private static void RaiseNewData(SMSGroupItemDTO item, Action<SMSGroupItemDTO> save, Action<SMSGroupItemDTO> error)
        {
            if (item.IsError)
            {
                error(item);
            }
            else
            {
                save(item);
            }
        }
        private static void RaiseNewUser(SMSGroupItemDTO smsgroup, SMSUserItemDTO item, Action<SMSUserItemDTO> error)
        {
            // A row with neither name nor phone, such as a blank spacer row, is dropped without
            // any callback.
            if(String.IsNullOrEmpty(item.Name) && String.IsNullOrEmpty(item.Phone)) { return; }
            if(item.IsError)
            {
                error(item);
            } else
            {
                smsgroup.Contacts.Add(item);
            }
        }

        private static String GetColumnName(String cellReference)
        {
            return m_regex.Match(cellReference).Value;
        }
        ///<summary>
        ///Given a column name, computes its one-based column index.
        ///</summary>
        ///<returns>Column Index.</returns>
        public static int? GetColumnIndexFromName(string columnName)
        {
            // Columns are bijective base 26, read right to left: "AB" gives 2×1 + 1×26 = 28, and
            // "A" gives 1. The arithmetic is relative to 'A', so it expects uppercase letters; an
            // empty name returns 0.
            int number = 0;
            int pow = 1;
            for (int i = columnName.Length - 1; i >= 0; i--)
            {
                number += (columnName[i] - 'A' + 1) * pow;
                pow *= 26;
            }
            return number;
        }

        /// <summary>
        /// Maps built-in number format ids, which a stylesheet may use without defining them, to
        /// their format codes. Id 0 maps to an empty code, so GetCellValue falls back to the
        /// workbook's custom formats for it.
        /// </summary>
        public static Dictionary<UInt32, String> numberFormatDictionary = new Dictionary<uint, string>()
        {
            {0,              "" },
            {1,              "0" },
            {2,              "0.00" },
            {3,              "#,##0" },
            {4,              "#,##0.00" },
            {9,              "0%" },
            {10,              "0.00%" },
            {11,              "0.00E+00" },
            {12,              "# ?/?" },
            {13,              "# ??/??" },
            {14,              "mm-dd-yy" },
            {15,              "d-mmm-yy" },
            {16,              "d-mmm"  },
            {17,              "mmm-yy"  },
            {18,              "h:mm AM/PM" },
            {19,              "h:mm:ss AM/PM" },
            {20,              "h:mm" },
            {21,              "h:mm:ss" },
            {22,              "m/d/yy h:mm" },
            {37,              "#,##0 ;(#,##0)" },
            {38,              "#,##0 ;[Red](#,##0)" },
            {39,              "#,##0.00;(#,##0.00)"},
            {40,              "#,##0.00;[Red](#,##0.00)"},
            {45,              "mm:ss"},
            {46,              "[h]:mm:ss"},
            {47,              "mmss.0"},
            {48,              "##0.0E+0"},
            {49,              "@" }
    };
        private static String GetCellValue(SpreadsheetDocument doc, Cell cell, Dictionary<UInt32, String> iformats)
        {
            // CellValue is null for a cell with no stored value, and that null is what gets
            // returned unless the cell is a shared string.
            String value = cell.CellValue?.InnerText;

            // If the content of the cell is stored as a shared string, the cell will have a DataType
            // of SharedString and the actual value of the string will be in the shared string table.
            if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
            {
                SharedStringTablePart sstpart = doc.WorkbookPart.SharedStringTablePart;
                // The stored value is an index into the shared string table. InnerText joins all
                // text inside that entry, including rich-text runs.
                return sstpart.SharedStringTable.ChildElements.GetItem(int.Parse(value)).InnerText;
            }
            else if (cell.StyleIndex != null)
            {
                // StyleIndex indexes CellFormats. The as-cast gives null when the element at that
                // index is not a CellFormat, and formatting is then skipped.
                var styles = doc.WorkbookPart.WorkbookStylesPart.Stylesheet.CellFormats.ChildElements[int.Parse(cell.StyleIndex.InnerText)] as CellFormat;
                if (styles != null)
                {
                    string sourceText = (value ?? string.Empty).Trim();
                    // Built-in ids take priority. The custom format list is consulted only when
                    // the id is absent from the built-in map or maps to an empty code.
                    string format = numberFormatDictionary.ContainsKey(styles.NumberFormatId) ? numberFormatDictionary[styles.NumberFormatId] : string.Empty;
                    if (string.IsNullOrEmpty(format))
                    {
                        format = iformats.ContainsKey(styles.NumberFormatId) ? iformats[styles.NumberFormatId] : string.Empty;

                    }
                    if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(sourceText))
                    {
                        // Only a date or time format (d, m, y, h or s outside brackets and quotes)
                        // turns the number into a date; a number format keeps the raw cell text.
                        // FromOADate throws for values outside the OLE Automation date range, and
                        // ToString throws on an unusable format. In either case the raw cell text
                        // is kept.
                        try
                        {
                            double s;
                            // Bracketed sections such as [Red] or [$-405] and quoted literals are
                            // removed first. So "[Red]0.00" stays a number, while
                            // "[$-405]d.m.yyyy" counts as a date. The number is parsed with the
                            // current culture.
                            if (double.TryParse(sourceText, out s) && Regex.IsMatch(Regex.Replace(format, "\\[[^\\]]*\\]|\"[^\"]*\"", string.Empty), "[dmyhs]", RegexOptions.IgnoreCase))
                            {
                                DateTime asDate = DateTime.FromOADate(s);
                                // The Excel format code goes straight to DateTime.ToString, so its
                                // letters are read as .NET custom format specifiers in the current
                                // culture.
                                value = asDate.ToString(format);
                            }
                        }
                        catch { }
                    }
                }
            }

            return value;
        }

        private static Dictionary<UInt32, String> GetInternalFormats(SpreadsheetDocument doc)
        {
            var formats = new Dictionary<uint, string>();

            // Collects the stylesheet's custom numbering formats by id. Add throws if an id
            // repeats, and a workbook without a styles part fails here before any row of the first
            // sheet is read.
            foreach (var item in doc.WorkbookPart.WorkbookStylesPart.Stylesheet.ChildElements.OfType<NumberingFormats>())
            {
                foreach (var format in item.ChildElements.OfType<NumberingFormat>())
                {
                    formats.Add(format.NumberFormatId.Value, format.FormatCode);
                }
            }
            return formats;

        }
    }
}
