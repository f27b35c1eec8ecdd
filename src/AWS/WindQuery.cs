/*
 * Reads automatic-station observations for one time from the minute, hour or day table that
 * OBTManager.GetTableName picks, and shapes them for display. Every query keeps only stations
 * found in the Zhuhai lookup (local region) or the Guangdong lookup (other region), attaching each
 * station's name and GCJ position. For the local region, several queries add bridge-table rows
 * with a union. The wind methods also sort direction and speed into a 16-sector rose, labelled by
 * angleName, and emit it as CSV. Most methods return JSON strings, while the CSV methods return
 * result structs carrying the eight highest stations. CalculateOBTWind samples a per-station wind
 * grid at path points.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using DAL;
namespace BELMEREL.AWS
{
    public class WindQuery
    {
        /// <summary>
        /// Reads 10-minute mean wind and WD3SMAXDF for the given minute from the local minute
        /// table, keeping rows where both are present. Only stations in the Zhuhai lookup are kept,
        /// and the list is returned as JSON.
        /// </summary>
        public static string CountZhWindLevelForWarning(DateTime ddatetime)
        {
            var windSpeedField = "WD10DF";
            var windMaxSpeedField = "WD3SMAXDF";
            // Both stored values are divided by 10 in SQL, so the decimal results are cast after
            // division.
            var sql = string.Format( "select obtid,{0}/10,{1}/10 from {2} where ddatetime=:ddatetime and {3} is not null and {4} is not null",
                windSpeedField,windMaxSpeedField,
                OBTManager.GetTableName(ddatetime,Region.local,TimeInterval.MINUTE),
                windSpeedField,windMaxSpeedField
            );

            var list = new List<AWSLevelForWarning>();
            var dt= OracleHelper.ExecuteDataTable(sql, DATATABLE.T_LOCALOBTMIND.Tunnel.connString,
                new OracleParameter(":ddatetime",OracleDbType.Date,ddatetime,ParameterDirection.Input) );
            foreach(DataRow dr in dt.Rows)
            {
                var obtid = dr[0].ToString();
                DATATABLE.T_GDOBTCODE obtItem;
                if(AWSCode.OBTZhuhaiList.TryGetValue(obtid,out obtItem))
                    list.Add(new AWSLevelForWarning() { OBTID = obtid,
                        WD10DF=(float)(decimal)dr[1],
                        WD3SMAXDF = (int)(decimal)dr[2]
                    });
            }
            return JsonConvert.SerializeObject(list);
        }
        
        /// <summary>
        /// Returns JSON holding every matching station's speed and direction, plus a CSV rose of 16
        /// direction sectors by wind class 0–17.
        /// </summary>
        public static string GetWindSpeed(AWSWindType type,TimeInterval ti,DateTime ddatetime, Region isLocalTable)
        {
            var windSpeedField = System.Enum.GetName(typeof(AWSWindType),type);
            // The direction column name comes from the speed column name, e.g. WD10DF gives
            // WD10DD, so each AWSWindType name must end in DF.
            var windDirectField = windSpeedField.Replace("DF","DD");
            var sql = string.Format("select obtid,{0}/10 WINDF,{1} WINDD from {2} where ddatetime=:ddatetime and {3} is not null and {4} is not null" ,windSpeedField,windDirectField,
                OBTManager.GetTableName(ddatetime,isLocalTable,ti),
                windSpeedField,windDirectField);
            // The main-table SQL is already built at this point. Renaming the fields here only
            // affects the bridge-table part, whose max-gust columns are named WD3SMAXWF/WD3SMAXWD.
            if(isLocalTable==Region.local)
            {
                if(windSpeedField=="WD3SMAXDF")
                {
                    windSpeedField = "WD3SMAXWF";
                    windDirectField = "WD3SMAXWD";
                }
                sql+=$" union all (select obtid,{windSpeedField}/10 WINDF,{windDirectField} WINDD " +
                    $"from {DATATABLE.T_DF_BRIDGE.Tunnel.TableName} where ddatetime=:ddatetime and {windSpeedField} is not null and {windDirectField} is not null)";
            }
            // The ORDER BY sorts the whole union, so bridge rows are mixed in by speed.
            sql += " order by WINDF desc";
            var windList = new List<AWSWindSpeed>();
            var dt = OracleHelper.ExecuteDataTable(sql, DATATABLE.T_LOCALOBTMIND.Tunnel.connString,
                new OracleParameter(":ddatetime",OracleDbType.Date,ddatetime,ParameterDirection.Input) );
            // 16 direction sectors by 18 wind classes (0–17). Each cell counts the stations in
            // that sector and class.
            float[,] dataValue=new float[16,18];
            foreach(DataRow dr in dt.Rows)
            {
                var obtid = dr[0].ToString();
                var direct = Convert.ToInt32(dr[2]);
                var speed =(float)(decimal)dr[1];
                DATATABLE.T_GDOBTCODE obtItem;
                if((isLocalTable==Region.local? AWSCode.OBTZhuhaiList.TryGetValue(obtid,out obtItem):AWSCode.OBTGuangdong.TryGetValue(obtid,out obtItem)))
                {
                    windList.Add(new AWSWindSpeed() { id = obtid, name = obtItem.OBTNAME, speed = speed, direct = direct, pos = new double[]{ obtItem.LONGITUDE_GCJ, obtItem.LATITUDE_GCJ } });

                    // Each sector is 22.5° wide and centred on its compass point. For example,
                    // 350° gives 361.25/22.5 = 16.06, which mod 16 is sector 0 (N), and 100° gives
                    // 4.94, which is sector 4 (E).
                    int angle = (int)(((direct + 11.25f) / 22.5) % 16);
                    // The wind class is clamped to 0–17 so it always indexes inside the array.
                    int speedlev = Math.Min(17, Math.Max(0, TyphoonGeometry.WindClass(speed)));
                    dataValue[angle, speedlev]++;
                }
            }
            var sb = new StringBuilder();
            // The header has 18 class columns, matching the second dimension of dataValue.
            sb.AppendLine("Direction,0级,1级,2级,3级,4级,5级,6级,7级,8级,9级,10级,11级,12级,13级,14级,15级,16级,17级");
            for (var i = 0; i < dataValue.GetLength(0); i++)
            {
                sb.Append(angleName[i]);
                for (var j = 0; j < dataValue.GetLength(1); j++)
                {
                    sb.Append(",");
                    sb.Append(dataValue[i,j]);
                }
                sb.AppendLine();
            }
            return JsonConvert.SerializeObject(new AWSWindSpeedListAndRose() { windList = windList,roseCsv= sb.ToString() });
        }
        /// <summary>
        /// Returns JSON of every matching station's rainfall for the chosen accumulation period,
        /// highest first. Bridge rows are added only for the local region and the one-hour total.
        /// </summary>
        public static string GetRainSpeed(AWSRainType type,TimeInterval ti,DateTime ddatetime, Region isLocalTable)
        {
            var name = System.Enum.GetName(typeof(AWSRainType), type);
            var sql = string.Format( "select obtid,{0}/10 RAIN from {1} where ddatetime=:ddatetime and {2} is not null" ,
                name,OBTManager.GetTableName(ddatetime,isLocalTable,ti),name);
            var dbps = new List<OracleParameter>(new OracleParameter[] { new OracleParameter(":ddatetime", OracleDbType.Date, ddatetime, ParameterDirection.Input) });
            if (isLocalTable == Region.local&& type == AWSRainType.R01H)
                sql += $" union all (select obtid,RAIN/10 RAIN from {DATATABLE.T_DF_BRIDGE.Tunnel.TableName} where ddatetime=:ddatetime and RAIN is not null)";
            sql += " order by RAIN desc";
            var list = new List<AWSCommonField>();
            var dt = OracleHelper.ExecuteDataTable(sql, DATATABLE.T_LOCALOBTMIND.Tunnel.connString,dbps.ToArray());
            foreach(DataRow dr in dt.Rows)
            {
                var obtid = dr[0].ToString();
                // The rainfall value is divided by 10 in SQL before conversion.
                var rain =Convert.ToSingle( dr[1]);
                DATATABLE.T_GDOBTCODE obtItem;
                if ((isLocalTable == Region.local ? AWSCode.OBTZhuhaiList.TryGetValue(obtid, out obtItem) : AWSCode.OBTGuangdong.TryGetValue(obtid, out obtItem)))
                    list.Add(new AWSCommonField() { id = obtid, name = obtItem.OBTNAME, field = rain, pos = new double[]{ obtItem.LONGITUDE_GCJ, obtItem.LATITUDE_GCJ } });
            }
            return JsonConvert.SerializeObject(list);
        }
        /// <summary>
        /// Returns JSON of every matching station's temperature, highest first. Bridge rows are
        /// added only for the local region and field T.
        /// </summary>
        public static string GetTemprature(AWSTemperatureType type, TimeInterval ti, DateTime ddatetime, Region isLocalTable)
        {
            var name = System.Enum.GetName(typeof(AWSTemperatureType), type);
            var sql = string.Format( "select obtid,{0}/10 T from {1} where ddatetime=:ddatetime and {2} is not null",
                name,OBTManager.GetTableName(ddatetime,isLocalTable,ti),name,name);
            if (isLocalTable == Region.local&& name=="T")
                sql += $" union all (select obtid,T/10 T from {DATATABLE.T_DF_BRIDGE.Tunnel.TableName} where ddatetime=:ddatetime and T is not null)";

            sql += " order by T desc";
            var list = new List<AWSCommonField>();
            var dt = OracleHelper.ExecuteDataTable(sql, DATATABLE.T_LOCALOBTMIND.Tunnel.connString,
                new OracleParameter(":ddatetime",OracleDbType.Date,ti==TimeInterval.DAY?ddatetime.Date:ti==TimeInterval.HOUR? new DateTime(ddatetime.Year,ddatetime.Month,ddatetime.Day,ddatetime.Hour,0,0):ddatetime,ParameterDirection.Input));
            foreach(DataRow dr in dt.Rows)
            {
                var obtid = dr[0].ToString();
                var T = (float)(decimal)dr[1];
                DATATABLE.T_GDOBTCODE obtItem;
                if ((isLocalTable == Region.local ? AWSCode.OBTZhuhaiList.TryGetValue(obtid, out obtItem) : AWSCode.OBTGuangdong.TryGetValue(obtid, out obtItem)))
                    list.Add(new AWSCommonField() { id = obtid, name = obtItem.OBTNAME, field = T, pos = new double[]{ obtItem.LONGITUDE_GCJ, obtItem.LATITUDE_GCJ } });
            }
            return JsonConvert.SerializeObject(list);
        }
        /// <summary>
        /// Returns JSON of every matching station's relative humidity, highest first, adding bridge
        /// rows for the local region.
        /// </summary>
        public static string GetHumidity(AWSHumidityType type, TimeInterval ti, DateTime ddatetime, Region isLocalTable)
        {
            var name = System.Enum.GetName(typeof(AWSHumidityType), type);
            var sql = string.Format( "select obtid,{0} U from {1} where ddatetime=:ddatetime and {2} is not null",
                name,OBTManager.GetTableName(ddatetime,isLocalTable,ti),name,name);

            var list = new List<AWSCommonField>();
            if (isLocalTable == Region.local && type == AWSHumidityType.U)
                sql += $" union all (select obtid,U/10 U from {DATATABLE.T_DF_BRIDGE.Tunnel.TableName} where ddatetime=:ddatetime and U is not null)";
            sql += " order by U desc";
            // For HOUR queries the time is truncated to the hour; other intervals use the time as
            // given.
            var dt = OracleHelper.ExecuteDataTable(sql, DATATABLE.T_LOCALOBTMIND.Tunnel.connString,
                new OracleParameter(":ddatetime",OracleDbType.Date,ti==TimeInterval.HOUR? new DateTime(ddatetime.Year,ddatetime.Month,ddatetime.Day,ddatetime.Hour,0,0):ddatetime,ParameterDirection.Input)
                );
            foreach(DataRow dr in dt.Rows)
            {
                var obtid = dr[0].ToString();
                var U = Convert.ToSingle(dr[1]);
                DATATABLE.T_GDOBTCODE obtItem;
                if ((isLocalTable == Region.local ? AWSCode.OBTZhuhaiList.TryGetValue(obtid, out obtItem) : AWSCode.OBTGuangdong.TryGetValue(obtid, out obtItem)))
                    list.Add(new AWSCommonField() { id = obtid, name = obtItem.OBTNAME, field = U, pos = new double[]{ obtItem.LONGITUDE_GCJ, obtItem.LATITUDE_GCJ } });
            }
            return JsonConvert.SerializeObject(list);
        }
        /// <summary>
        /// Returns JSON of every matching station's pressure field, highest first, with no bridge
        /// rows.
        /// </summary>
        public static string GetAirpressure(AWSAirpressureType type, TimeInterval ti, DateTime ddatetime, Region isLocalTable)
        {
            var name = System.Enum.GetName(typeof(AWSAirpressureType), type);
            var sql = string.Format( "select obtid,{0}/10 from {1} where ddatetime=:ddatetime and {2} is not null order by {3} desc",
                name,OBTManager.GetTableName(ddatetime,isLocalTable,ti),name,name);

            var list = new List<AWSCommonField>();
            var dt = OracleHelper.ExecuteDataTable(sql, DATATABLE.T_LOCALOBTMIND.Tunnel.connString,
                new OracleParameter(":ddatetime",OracleDbType.Date,ti==TimeInterval.HOUR? new DateTime(ddatetime.Year,ddatetime.Month,ddatetime.Day,ddatetime.Hour,0,0):ddatetime,ParameterDirection.Input)
                );
            foreach(DataRow dr in dt.Rows)
            {
                var obtid = dr[0].ToString();
                // Convert.ToInt32 rounds the value to a whole number before it is stored in the
                // float field.
                var P = Convert.ToInt32(dr[1]);
                DATATABLE.T_GDOBTCODE obtItem;
                if ((isLocalTable == Region.local ? AWSCode.OBTZhuhaiList.TryGetValue(obtid, out obtItem) : AWSCode.OBTGuangdong.TryGetValue(obtid, out obtItem)))
                    list.Add(new AWSCommonField() { id = obtid, name = obtItem.OBTNAME, field = P, pos = new double[]{ obtItem.LONGITUDE_GCJ, obtItem.LATITUDE_GCJ } });
            }
            return JsonConvert.SerializeObject(list);
        }

        /// <summary>
        /// 获取风向风速数据及风玫瑰表
        /// </summary>
        /// <param name="type">风向风速类型</param>
        /// <param name="ddatetime">要查询的日期，null则表示各站最新数据</param>
        /// <returns>
        /// 返回数据：时间，站点ID，站点名称，最大风速，风力，风玫瑰CSV文件内容
        /// </returns> 
        public static WindStationResJson GetWindRoseCSV(AWSWindType type,Region isLocal, DateTime? ddatetime)
        {
            var windSpeedField = System.Enum.GetName(typeof(AWSWindType),type);
            var windDirectField = windSpeedField.Replace("DF","DD");
            //查询站点数据
            string sql;
            // Without a time, the table is chosen for the current moment and the latest-rows query
            // below is used.
            var tablename = OBTManager.GetTableName(ddatetime==null? DateTime.Now: ddatetime.Value, isLocal,TimeInterval.MINUTE);
            // With no time given, takes each station's newest row among the 999 newest rows;
            // stations not in those rows are left out.
            if (ddatetime==null)
                 sql = string.Format("select obtid,ddatetime,{0}/10,{1} from(\r\n                SELECT ROW_NUMBER() OVER(PARTITION BY obtid ORDER BY ddatetime DESC) LEV,s.* from( \r\n                    select * from(select * from {2} where {4} is not null and {5} is not null ORDER BY ddatetime desc) where ROWNUM<{3}\r\n                    ) s\r\n                ) WHERE LEV=1"
                                    , windSpeedField, windDirectField, tablename, 1000, windSpeedField, windDirectField);
            else
                 sql = string.Format( "select obtid,ddatetime,{0}/10,{1} from {2} where ddatetime=to_date('{3}','yyyymmdd hh24mi')  and {4} is not null and {5} is not null ORDER BY ddatetime desc" ,
                        windSpeedField,windDirectField,tablename, ddatetime.Value.ToString("yyyyMMdd HHmm"), windSpeedField, windDirectField);
            var dt = OracleHelper.ExecuteDataTable(sql, DATATABLE.T_LOCALOBTMIND.Tunnel.connString);

            var sb = new StringBuilder();
            var windList = new List<MaxWindStation>();
            //风玫瑰图
            float[,] dataValue=new float[16,5];
            // The rose counts every returned row. The station list below only receives rows whose
            // station is in the region's lookup.
            foreach(DataRow dr in dt.Rows)
            {
                var direct = (int)dr[3];
                // Uses the same 16-sector binning as GetWindSpeed, e.g. 100° falls in sector 4
                // (E).
                int angle = (int)(((direct + 11.25f) / 22.5) % 16);
                var speed =(float)(decimal)dr[2];
                var obtid = dr[0].ToString();
                // The class is only floored at 0 here; the bucket mapping below sends every class
                // of 12 or more to the last column.
                int speedlev = Math.Max(0, TyphoonGeometry.WindClass(speed));
                //结果
                DATATABLE.T_GDOBTCODE obtItem;
                // windLevel keeps the full wind class, because it is recorded before speedlev is
                // reduced to a rose bucket.
                if((isLocal== Region.local? AWSCode.OBTZhuhaiList.TryGetValue(obtid,out obtItem):AWSCode.OBTGuangdong.TryGetValue(obtid,out obtItem)))
                windList.Add(new MaxWindStation(){ ddatetime=(DateTime)dr[1], obtId = obtid, obtName=obtItem.OBTNAME, windSpeed = speed, windLevel = speedlev});
                //风玫瑰
                if (speedlev < 6) speedlev = 0;
                else if (speedlev < 8) speedlev = 1;
                else if (speedlev < 10) speedlev = 2;
                else if (speedlev < 12) speedlev = 3;
                else speedlev = 4;
                // Buckets: classes 0–5 → 0, 6–7 → 1, 8–9 → 2, 10–11 → 3, 12 and above → 4. For
                // example, class 9 lands in column 2.
                dataValue[angle, speedlev]++;
            }
            // The five header columns match the five buckets. Each row starts on a new line, so
            // the CSV has no trailing newline.
            sb.Append( "Angle,<=5级,6-7,8-9,10-11,>=12");
            for (var i = 0; i < dataValue.GetLength(0); i++)
            {
                sb.AppendLine();
                sb.Append(angleName[i]);
                for (var j = 0; j < dataValue.GetLength(1); j++)
                {
                    sb.Append(",");
                    sb.Append(dataValue[i, j]);
                }
            }
            // maxWinds holds at most eight stations with the highest speeds; the rose covers all
            // rows.
            return new WindStationResJson() { roseCSV = sb.ToString(), maxWinds = windList.OrderByDescending((t)=>t.windSpeed).Take(8).ToArray() };
        }

        /// <summary>
        /// 获取雨量数据
        /// </summary>
        /// <param name="type">降雨类型</param>
        /// <param name="ddatetime">要查询的日期，null则表示各站最新数据</param>
        /// <returns>
        /// 返回数据： 时间，站点ID，站点名称，累积降雨量，降雨等级
        /// </returns> 
        public static RainStationResJson GetAWSRainCSV(AWSRainType type,Region isLocal, DateTime? ddatetime)
        {
            string name = System.Enum.GetName(typeof (AWSRainType), type);
            string sql;
            //如果指定了日期，则查询指定日期的数据，否则查询当前时间的数据
            var tablename = OBTManager.GetTableName(ddatetime == null ? DateTime.Now : ddatetime.Value, isLocal, TimeInterval.MINUTE);
            // Without a time, each station's newest non-null row is taken from the 999 newest rows
            // of the table, as in GetWindRoseCSV.
            if (ddatetime == null)
                sql = string.Format( "select obtid,ddatetime,{0}/10 from(\r\n                SELECT ROW_NUMBER() OVER(PARTITION BY obtid ORDER BY ddatetime DESC) LEV,s.* from( \r\n                    select * from(select * from {1} where {3} is not null ORDER BY ddatetime desc) where ROWNUM<{2}\r\n                    ) s\r\n                ) WHERE LEV=1", 
                        name,tablename, 1000,name);
            else
                sql = string.Format( "select obtid,ddatetime,{0}/10 from {1} where ddatetime=to_date('{2}','yyyymmdd hh24mi')  and {3} is not null ORDER BY ddatetime desc",
                        name,tablename, ddatetime.Value.ToString("yyyyMMdd HHmm"), name);

            var dt = OracleHelper.ExecuteDataTable(sql, DATATABLE.T_LOCALOBTMIND.Tunnel.connString);

            var rainList = new List<MaxRainStation>();
            //累计的等级
            int[] levelCount = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
            float ff;
            int rainLev;
            foreach(DataRow dr in dt.Rows)
            {
                var obtid = dr[0].ToString();
                ff= (float)(decimal)dr[2] ;
                // Rain levels: exactly 0 → 0, under 10 → 1, under 25 → 2, under 50 → 3, under 100
                // → 4, under 250 → 5, otherwise 6. For example, 30 gives level 3.
                rainLev = ff == 0 ? 0 : ff < 10 ? 1 : ff < 25 ? 2 : ff < 50 ? 3 : ff < 100 ? 4 : ff < 250 ? 5 : 6;
                // levelCount counts every returned row, including stations that fail the lookup
                // below.
                levelCount[rainLev]++;

                DATATABLE.T_GDOBTCODE obtItem;
                if ((isLocal == Region.local ? AWSCode.OBTZhuhaiList.TryGetValue(obtid, out obtItem) : AWSCode.OBTGuangdong.TryGetValue(obtid, out obtItem)))
                    rainList.Add(new MaxRainStation() { ddatetime= (DateTime)dr[1], obtId = obtid, obtName = obtItem.OBTNAME,
                rain = ff
                ,rainLevel=rainLev });
            }

            // maxRains holds at most eight stations with the most rain; levelCount spans all rows.
            return new RainStationResJson() { levelCount = levelCount, maxRains = rainList.OrderByDescending((t)=>t.rain).Take(8).ToArray() };
        }

        /// <summary>
        /// Samples a station's stored wind grid, read by station ID and tcLevel, at each path
        /// point. The result has one value per point.
        /// </summary>
        public static float[] CalculateOBTWind(string obtId,string tcLevel,double[] center, double[][] path)
        {
            var values = new float[path.Length];
            var theobt_wind = new OBT_Analysis_Data().ReadBytesFromDataFile(obtId,tcLevel);
            // If no grid data is read, every value stays 0.
            if (theobt_wind != null)
            {
                double[] pt;
                // The grid's top-left corner sits 3.5° west of and 3.5° north of the center. Cells
                // are 0.01°, 700 columns wide, in row-major order.
                var originLng = center[0] - 3.5;
                var originLat = center[1] + 3.5;
                for (var i = 0; i < path.Length; i++)
                {
                    pt = path[i];
                    var x = (int)((pt[0] - originLng) * 100);
                    // Example: center (113, 22) and point (114, 21) give x = (114 − 109.5) × 100 =
                    // 450 and y = (25.5 − 21) × 100 = 450, so index = 450 × 700 + 450 = 315450.
                    var y = (int)((originLat - pt[1]) *100);

                    // Points west, east or north of the grid keep 0. Points too far south are
                    // caught by the length check below.
                    if (x >= 0 && x < 700 && y >= 0)
                    {
                        var index = y * 700 + x;
                        if (index < theobt_wind.Length)
                            values[i] = theobt_wind[index];
                    }
                }
            }
            return values;
        }
        static string[] angleName=new string[] { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
    }
}
