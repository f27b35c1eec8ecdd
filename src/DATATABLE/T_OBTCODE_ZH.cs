using System;
using DAL;

namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 珠海站点基本属性 只读
    /// </summary>
    public class T_OBTCODE_ZH 
    {
        //O_OBTID	站点识别码	是	VARCHAR2 (10 Byte)	
        //H_OBTID	站点代号	是	VARCHAR2 (12 Byte)	珠海1分钟所用站点编号
        //AREANAME  行政区名称
        //OBTNAME  站点名称
        //LONGITUDE 站点经度
        //LATITUDE  站点纬度
        //HEIGHT    站点海拔
        //FIXHEIGHT 站点修正高度 为HEIGHT数据    但是当HEIGHT为999或者缺失的时候是默认海拔
        //OBTLEVEL  站点级别C:国家级台站  B:市级站点一级	数值
        //TIMETVL	站点缺省分辨率	是	NUMBER (3)	1
        //CALP0	公式参数	是	NUMBER (7,2)	1013.25
        //OBTSTS	站点运行状态	是	NUMBER (1)	站点级别1:正常0:站点关闭
        //SUBDISTRICT	地市名称	是	VARCHAR2 (20 Byte)	珠海
        //R_STAT	降雨	是	NUMBER (1)	0:无,1:有
        //W_STAT	风	是	NUMBER (1)	0:无,1:有
        //T_STAT	气温	是	NUMBER (1)	0:无,1:有
        //TOWNSHIP  乡镇信息
        //STATIONTYPE 站点类型
        //P_STAT   气压	1:有数据，0:没有
        //U_STAT   湿度	1:有数据，0:没有

        public static Access<T_OBTCODE_ZH> Tunnel = new Access<T_OBTCODE_ZH>(ConnString.ZhuhaiYama);

        /// <summary>
        /// Property names must match the column names listed above.
        /// </summary>
        public string OBTID { get; set; }

        public string AREANAME { get; set; }

        public string OBTNAME { get; set; }

        public double LONGITUDE { get; set; }

        public double LATITUDE { get; set; }

        public double HEIGHT { get; set; }

        /// <summary>
        /// Per the column notes, FIXHEIGHT falls back to a default altitude when HEIGHT is 999 or
        /// missing.
        /// </summary>
        public double FIXHEIGHT { get; set; }

        /// <summary>
        /// Stored as a number, although the notes describe the levels as letters C and B. AWSCode
        /// sets level "B" itself.
        /// </summary>
        public Int16 OBTLEVEL { get; set; }

        public Int16 TIMETVL { get; set; }

        /// <summary>
        /// CALP0 is listed as NUMBER(7,2), e.g. 1013.25.
        /// </summary>
        public double CALP0 { get; set; }

        public Int16 OBTSTS { get; set; }

        public string SUBDISTRICT { get; set; }

        public Int16 R_STAT { get; set; }

        public Int16 W_STAT { get; set; }

        public Int16 T_STAT { get; set; }


        public string TOWNSHIP { get; set; }

        public string STATIONTYPE { get; set; }

        public Int16 P_STAT { get; set; }

        public Int16 U_STAT { get; set; }
    }
}
