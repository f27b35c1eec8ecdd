/*
 * Reads an Excel workbook through NPOI into a DataSet, with one DataTable per sheet named after
 * that sheet. Numeric cells and numeric formula results become doubles, other cells become text,
 * and missing or empty cells become DBNull. Table2List then turns such a table into objects by
 * setting the properties named like its columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using NPOI.SS.UserModel;

namespace DAL
{
    /// <summary>
    /// Excel读取(NPOI)
    /// </summary>
    public class ExcelHelper
    {
        /// <summary>
        /// 每个工作表读成一个DataTable：第headerRow行(从1起)为列名，其后各行为数据，空单元格为DBNull
        /// </summary>
        public static DataSet Excel2DataSetByNPOI(string path, int headerRow)
        {
            DataSet ds = new DataSet();
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                IWorkbook workbook = WorkbookFactory.Create(fs);
                for (int s = 0; s < workbook.NumberOfSheets; s++)
                {
                    ISheet sheet = workbook.GetSheetAt(s);
                    DataTable dt = new DataTable(sheet.SheetName);
                    // headerRow counts from 1 and NPOI rows from 0, so headerRow 1 reads row index
                    // 0 and data starts at index headerRow. A sheet without that row gets no
                    // columns, so its data rows hold no values.
                    IRow header = sheet.GetRow(headerRow - 1);
                    if (header != null)
                        for (int c = 0; c < header.LastCellNum; c++)
                            dt.Columns.Add(header.GetCell(c) == null ? "Column" + c : header.GetCell(c).ToString().Trim());
                    for (int r = headerRow; r <= sheet.LastRowNum; r++)
                    {
                        IRow row = sheet.GetRow(r);
                        // Rows that NPOI holds as null are skipped rather than added empty.
                        if (row == null)
                            continue;
                        DataRow dr = dt.NewRow();
                        // Cells to the right of the header's width are not read.
                        for (int c = 0; c < dt.Columns.Count; c++)
                            dr[c] = CellValue(row.GetCell(c));
                        dt.Rows.Add(dr);
                    }
                    ds.Tables.Add(dt);
                }
            }
            return ds;
        }

        static object CellValue(ICell cell)
        {
            if (cell == null)
                return DBNull.Value;
            // A formula cell is judged by the type of its cached result, so the last computed
            // value is read and nothing is recalculated.
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            if (type == CellType.Numeric)
                return cell.NumericCellValue;
            // Booleans, errors and blanks use the cell's ToString.
            string text = type == CellType.String ? cell.StringCellValue : cell.ToString();
            return string.IsNullOrEmpty(text) ? (object)DBNull.Value : text;
        }

        /// <summary>
        /// 每行转为一个T，列名对应同名属性
        /// </summary>
        public static List<T> Table2List<T>(DataTable dt) where T : new()
        {
            List<T> list = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                T model = new T();
                foreach (DataColumn column in dt.Columns)
                {
                    // Property names must match column names exactly, case included. Absent or
                    // read-only properties and DBNull cells are skipped.
                    PropertyInfo p = typeof(T).GetProperty(column.ColumnName);
                    if (p != null && p.CanWrite && !(dr[column] is DBNull))
                        p.SetValue(model, Convert.ChangeType(dr[column], p.PropertyType));
                }
                list.Add(model);
            }
            return list;
        }
    }
}
