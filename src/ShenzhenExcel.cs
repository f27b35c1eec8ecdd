/*
 * Describes one row of the Shenzhen station spreadsheet and loads all rows from
 * data\shenzhenAws.xlsx, filling blank district and street cells from the row above.
 */
using System;
using System.Collections.Generic;
using DAL;
using BELMEREL.DATATABLE;
using System.Data;

namespace BELMEREL
{
    public class ShenzhenExcel
    {
        public double 序号 { get; set; }

        public string 区域 { get; set; }

        public string 街道 { get; set; }

        public string 站号 { get; set; }

        public string 站名 { get; set; }

        public string 地点 { get; set; }

        public double 海拔 { get; set; }

        public string 经度 { get; set; }

        public string 纬度 { get; set; }
        
        public string 雨量统计站 { get; set; }
        
        public string 风类统计站 { get; set; }
        
        public string 气温统计站 { get; set; }
        
        public string 能见度统计站 { get; set; }

        public static List<ShenzhenExcel> GetAWSFromExcel()
        {
            DataSet ds = ExcelHelper.Excel2DataSetByNPOI(AppDomain.CurrentDomain.BaseDirectory + "data\\shenzhenAws.xlsx",1);
            var list = ExcelHelper.Table2List<ShenzhenExcel>(ds.Tables[0]);
            // Fill-down starts at the second row and copies from the already-filled previous row,
            // so values chain: 区域 cells A, blank, blank become A, A, A. A blank first row stays
            // blank, and a non-empty cell is never overwritten.
            for (int i = 1; i < list.Count; i++)
            {
                ShenzhenExcel cur = list[i];
                ShenzhenExcel pre = list[i - 1];
                if (string.IsNullOrEmpty(cur.区域) && !string.IsNullOrEmpty(pre.区域))
                    cur.区域 = pre.区域;
                if (string.IsNullOrEmpty(cur.街道) && !string.IsNullOrEmpty(pre.街道))
                    cur.街道 = pre.街道;
            }

            return list;
        }
    }
}
