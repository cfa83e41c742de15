// Stand-in for Microsoft Excel (a host program) and its interop types Microsoft.Office.Interop.Excel:
// only the members the reports call (002 Dal/MakeTable.cs, 003 Data/DataPrintTable.cs). A workbook
// is opened, filled and saved through NPOI; cells take values the way Excel does (a leading "'"
// keeps text, text that reads as a number becomes a number, a date in a General cell is shown as a date).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// 插入时单元格的移动方向
    /// </summary>
    public enum XlInsertShiftDirection
    {
        xlShiftToRight = -4161,
        xlShiftDown = -4121
    }

    /// <summary>
    /// Excel 程序
    /// </summary>
    public class Application
    {
        public Application()
        {
            this.Workbooks = new Workbooks();
        }

        public Workbooks Workbooks { get; private set; }

        public void Quit()
        {
            this.Workbooks.Close();
        }
    }

    /// <summary>
    /// 打开的工作簿
    /// </summary>
    public class Workbooks
    {
        private readonly List<Workbook> opened = new List<Workbook>();

        /// <summary>
        /// Only Filename is used in this stub; ReadOnly, Password and the other arguments are
        /// ignored, unlike Excel, which applies them.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            IWorkbook book;
            using (FileStream stream = new FileStream(Filename, FileMode.Open, FileAccess.Read))
            {
                book = WorkbookFactory.Create(stream);
            }
            Workbook workbook = new Workbook(book, Filename);
            this.opened.Add(workbook);
            return workbook;
        }

        public void Close()
        {
            foreach (Workbook workbook in this.opened)
            {
                workbook.Close(null, null, null);
            }
            this.opened.Clear();
        }
    }

    /// <summary>
    /// 工作簿
    /// </summary>
    public class Workbook
    {
        private readonly IWorkbook book;
        private readonly string path;

        internal Workbook(IWorkbook book, string path)
        {
            this.book = book;
            this.path = path;
            this.Sheets = new Sheets(book);
        }

        public Sheets Sheets { get; private set; }

        public void Save()
        {
            using (FileStream stream = new FileStream(this.path, FileMode.Create, FileAccess.Write))
            {
                this.book.Write(stream);
            }
        }

        /// <summary>
        /// SaveChanges and Filename are ignored, so closing never saves here, unlike Excel, which
        /// saves when SaveChanges is true.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            this.book.Close();
        }
    }

    /// <summary>
    /// 工作表集合（序号从 1 开始）
    /// </summary>
    public class Sheets
    {
        private readonly IWorkbook book;

        internal Sheets(IWorkbook book)
        {
            this.book = book;
        }

        public object this[object Index]
        {
            // A sheet name as Index throws here because it goes through Convert.ToInt32, while
            // Excel also finds sheets by name.
            get { return new Worksheet(this.book.GetSheetAt(Convert.ToInt32(Index) - 1)); }
        }
    }

    /// <summary>
    /// 工作表
    /// </summary>
    public class Worksheet
    {
        internal Worksheet(ISheet sheet)
        {
            Dictionary<short, ICellStyle> dateStyles = new Dictionary<short, ICellStyle>();
            this.Cells = new Range(sheet, 0, 0, dateStyles);
            this.Rows = new Range(sheet, 0, 0, dateStyles);
        }

        public Range Cells { get; private set; }

        public Range Rows { get; private set; }
    }

    /// <summary>
    /// 单元格或行（行号、列号从 1 开始，0 表示整行或整表）
    /// </summary>
    public class Range
    {
        private readonly ISheet sheet;
        private readonly int row;
        private readonly int column;
        // 常规格式的样式序号 → 同样式加日期格式
        private readonly Dictionary<short, ICellStyle> dateStyles;

        internal Range(ISheet sheet, int row, int column, Dictionary<short, ICellStyle> dateStyles)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
            this.dateStyles = dateStyles;
        }

        public Range this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int col = ColumnIndex == null || ColumnIndex == Type.Missing ? 0 : Convert.ToInt32(ColumnIndex);
                return new Range(this.sheet, Convert.ToInt32(RowIndex), col, this.dateStyles);
            }
        }

        public object Value2
        {
            set
            {
                IRow sheetRow = this.sheet.GetRow(this.row - 1) ?? this.sheet.CreateRow(this.row - 1);
                ICell cell = sheetRow.GetCell(this.column - 1) ?? sheetRow.CreateCell(this.column - 1);
                string text = value as string;
                double number;
                if (value == null)
                {
                    cell.SetBlank();
                }
                else if (text != null && text.StartsWith("'"))
                {
                    cell.SetCellValue(text.Substring(1));
                }
                else if (text != null && !double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                {
                    cell.SetCellValue(text);
                }
                else if (value is DateTime)
                {
                    cell.SetCellValue((DateTime)value);
                    if (cell.CellStyle.DataFormat == 0)
                    {
                        ICellStyle dateStyle;
                        if (!this.dateStyles.TryGetValue(cell.CellStyle.Index, out dateStyle))
                        {
                            dateStyle = this.sheet.Workbook.CreateCellStyle();
                            dateStyle.CloneStyleFrom(cell.CellStyle);
                            dateStyle.DataFormat = this.sheet.Workbook.CreateDataFormat().GetFormat("yyyy/m/d h:mm");
                            this.dateStyles.Add(cell.CellStyle.Index, dateStyle);
                        }
                        cell.CellStyle = dateStyle;
                    }
                }
                else
                {
                    cell.SetCellValue(Convert.ToDouble(value, CultureInfo.CurrentCulture));
                }
            }
        }

        /// <summary>
        /// 在此行处插入一行，下面的行下移，新行沿用上一行的格式
        /// </summary>
        public object Insert(object Shift, object CopyOrigin)
        {
            int index = this.row - 1;
            if (index <= this.sheet.LastRowNum)
            {
                this.sheet.ShiftRows(index, this.sheet.LastRowNum, 1);
            }
            IRow created = this.sheet.CreateRow(index);
            IRow above = index > 0 ? this.sheet.GetRow(index - 1) : null;
            if (above != null)
            {
                created.Height = above.Height;
                foreach (ICell cell in above.Cells)
                {
                    created.CreateCell(cell.ColumnIndex).CellStyle = cell.CellStyle;
                }
            }
            return true;
        }
    }
}
