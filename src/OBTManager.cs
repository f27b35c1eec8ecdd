/*
 * Reads automatic weather station observations from Oracle minute tables and shapes them for
 * callers. Station IDs are resolved through the AWSCode.OBTGuangdong dictionary. Get_LOCALOBTMIND
 * and Get_OTHEROBTMIND both build their WHERE clause with getWhere and pick the table with
 * GetTableName, which switches to a yearly archive table for past years. The station list and
 * per-time field snapshots are cached through MyCacheManager, so repeated requests skip the
 * database.
 */
using DAL;
using BELMEREL.AWS;
using BELMEREL.DATATABLE;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.Caching;

namespace BELMEREL
{
    public class OBTManager
    {
        /// <summary>
        /// Column list shared by GetOBT_Guangdong and GetOBT_Local; keep it in step with the fields
        /// those methods read from each row.
        /// </summary>
        const string selectFields = "OBTID,DDATETIME,T,WD2DF,WD2DD,WD10DF,WD10DD,WD10MAXDF,WD10MAXDD,WDIDF,WDIDD,WD3SMAXDF,WD3SMAXDD,R06M,R12M,R30M,R01H,R02H,R03H,R06H,R12H,R24H";

        /// <summary>
        /// Returns the station's code record and its minute rows between dtStart and dtEnd, thinned
        /// so that kept rows are at least minMinu minutes apart. Stations whose CITY is 珠海 read the
        /// local table and all others read the Guangdong-wide one. An unknown obtID yields an
        /// OBTData with INFO null and an empty MINDS list.
        /// </summary>
        public static OBTData GetOBTWindInfoData(string obtID, DateTime dtStart, DateTime dtEnd, int minMinu)
        {
            OBTData data = new OBTData();
            data.MINDS = new List<DATATABLE.OBTMIND>();

            T_GDOBTCODE code;
            if (AWSCode.OBTGuangdong.TryGetValue(obtID, out code))
            {
                data.INFO = code;

                // last is the most recently kept row, and a row is dropped while fewer than
                // minMinu minutes have passed since it. For example, with minMinu 5 and rows every
                // minute from :00 to :10, rows :00, :05 and :10 are kept. Spacing follows the
                // order the query returns rows; with non-decreasing times, a minMinu of 0 keeps
                // every row.
                DATATABLE.OBTMIND last = null;

                if (code.CITY == "珠海")
                {
                    foreach (var item in Get_LOCALOBTMIND(dtStart, dtEnd, null, obtID))
                    {
                        if (last != null && (item.DDATETIME - last.DDATETIME).TotalMinutes < minMinu)
                        { 
                            
                        }
                        else
                        {
                            data.MINDS.Add(item);
                            last = item;
                        }
                    }
                }
                else
                {
                    // Same thinning as above, applied to the Guangdong-wide table.
                    foreach (var item in Get_OTHEROBTMIND(dtStart, dtEnd, null, obtID))
                    {
                        if (last != null && (item.DDATETIME - last.DDATETIME).TotalMinutes < minMinu)
                        {

                        }
                        else
                        {
                            data.MINDS.Add(item);
                            last = item;
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Snapshot of Guangdong-wide stations at one exact time. Rows whose OBTID is not in
        /// AWSCode.OBTGuangdong are skipped.
        /// </summary>
        public static List<object> GetOBT_Guangdong(DateTime date)
        {
            var list = Get_OTHEROBTMIND(date, null, selectFields);
            List<object> res = new List<object>();
            foreach (var item in list)
            {
                if (AWSCode.OBTGuangdong.ContainsKey(item.OBTID))
                {
                    var code = AWSCode.OBTGuangdong[item.OBTID];
                    // windInfo holds five DF/DD pairs in selectFields order, with each DF divided
                    // by 10 and each DD left as stored. Temperature is divided by 10 and every
                    // rain total is multiplied by 0.1.
                    res.Add(new
                    {
                        ddatetime = item.DDATETIME,
                        obtName = code.OBTNAME,
                        obtId = code.OBTID,
                        lonlat = new double[] { code.LONGITUDE, code.LATITUDE },
                        temperature = item.T / 10,
                        windInfo = new float[] { item.WD2DF / 10, item.WD2DD, item.WD10DF / 10, item.WD10DD, item.WD10MAXDF / 10, item.WD10MAXDD, item.WDIDF / 10, item.WDIDD, item.WD3SMAXDF / 10, item.WD3SMAXDD },
                        rainInfo = new float[] { item.R06M * 0.1f, item.R12M * 0.1f, item.R30M * 0.1f, item.R01H * 0.1f, item.R02H * 0.1f, item.R03H * 0.1f, item.R06H * 0.1f, item.R12H * 0.1f, item.R24H * 0.1f }
                    });
                }
            }

            return res;

        }

        /// <summary>
        /// Same shape as GetOBT_Guangdong but reads the local minute table. Its rows are still
        /// matched against AWSCode.OBTGuangdong, so a local station absent from that dictionary is
        /// left out.
        /// </summary>
        public static List<object> GetOBT_Local(DateTime date)
        {
            var list = Get_LOCALOBTMIND(date, null, selectFields);
            List<object> res = new List<object>();
            foreach (var item in list)
            {
                if (AWSCode.OBTGuangdong.ContainsKey(item.OBTID))
                {
                    var code = AWSCode.OBTGuangdong[item.OBTID];
                    res.Add(new
                    {
                        ddatetime = item.DDATETIME,
                        obtName = code.OBTNAME,
                        obtId = code.OBTID,
                        lonlat = new double[] { code.LONGITUDE, code.LATITUDE },
                        temperature = item.T / 10,
                        windInfo = new float[] { item.WD2DF / 10, item.WD2DD, item.WD10DF / 10, item.WD10DD, item.WD10MAXDF / 10, item.WD10MAXDD, item.WDIDF / 10, item.WDIDD, item.WD3SMAXDF / 10, item.WD3SMAXDD },
                        rainInfo = new float[] { item.R06M * 0.1f, item.R12M * 0.1f, item.R30M * 0.1f, item.R01H * 0.1f, item.R02H * 0.1f, item.R03H * 0.1f, item.R06H * 0.1f, item.R12H * 0.1f, item.R24H * 0.1f } 
                    });
                }
            }

            return res;
        }

        /// <summary>
        /// 获取站点信息
        /// </summary>
        /// <returns></returns>
        public static List<T_OBTCODE_ZH> GetOBTCODE()
        {
            // The full station list is cached under a fixed key with an expiry three days after
            // loading, so edits to the station table show up only after that expiry.
            List<T_OBTCODE_ZH> res = MyCacheManager.Get("getObtCode") as List<T_OBTCODE_ZH>;
            if (res == null)
            {
                res = T_OBTCODE_ZH.Tunnel.getList(null, "*", null, null, 0, 0, null, true);
                MyCacheManager.Add("getObtCode", res, DateTime.Now.AddDays(3), CacheItemPriority.Default, null);
            }
            
            return res;
        }

        /// <summary>
        /// Returns one list per station with a row at the issued time: the obtid followed by the
        /// requested fields in the order given. Results are cached for three hours per field list
        /// and time tick.
        /// </summary>
        public static List<List<object>> GetAWSField(DateTime issued, string fileds)
        {
            // 获取网站缓存
            string cacheField = "GetAWSField_" + fileds + "_" + issued.Ticks.ToString();
            List<List<object>> res = MyCacheManager.Get(cacheField) as List<List<object>>;
            if (res == null)
            {
                // obtid is always prepended, so filedArr[1] is the first requested field. Spaces
                // are stripped before splitting; for example, "t, r01h" becomes obtid,t,r01h.
                fileds = "obtid," + fileds.Replace(" ", "");
                string[] filedArr = fileds.Split(',');
                foreach (string field in filedArr)
                {
                    // Field names go into the SQL text unparameterized, so each must be plain
                    // letters, digits or underscores; otherwise an empty result is returned and
                    // nothing is cached. An empty fileds leaves an empty second entry and also
                    // ends here.
                    if (!Regex.IsMatch(field, "^[A-Za-z0-9_]+$"))
                        return new List<List<object>>();
                }

                using (var conn = new OracleConnection(T_LOCALOBTMIND.Tunnel.connString))
                {
                    conn.Open();
                    // Only rows where the first requested field is not null are returned. The
                    // table comes from GetTableName for the local region, so past years read the
                    // archive table.
                    var reader = T_LOCALOBTMIND.Tunnel.GetReader(conn, "ddatetime=:ddatetime and " + filedArr[1] + " is not null",
                        new OracleParameter[] { new OracleParameter(":ddatetime", OracleDbType.Date, issued, ParameterDirection.Input) },
                        fileds,null,0,0, GetTableName(issued, Region.local, TimeInterval.MINUTE));

                    res = new List<List<object>>();
                    while (reader.Read())
                    {
                        List<object> valueArray = new List<object>();
                        foreach (string field in filedArr)
                            valueArray.Add(reader[field]);
                        res.Add(valueArray);
                    }

                    // The result is cached only after the reader loop finishes, so an exception
                    // while reading leaves nothing in the cache.
                    MyCacheManager.Add(cacheField, res, DateTime.Now.AddHours(3), CacheItemPriority.Default, null);
                }
                
            }
            return res;
        }

        /// <summary>
        /// With date2 null the query matches date1 exactly; otherwise it matches the inclusive
        /// range date1 to date2. The table is chosen from date1 alone.
        /// </summary>
        public static List<T_OTHEROBTMIND> Get_OTHEROBTMIND(DateTime date1, DateTime? date2, string colList, params string[] OBTID)
        {
            OracleParameter[] paras;
            string whereClause = getWhere(date1, date2, OBTID, "OBTID", out paras);
            return T_OTHEROBTMIND.Tunnel.getList(whereClause, colList, paras,null,0,0, GetTableName(date1, Region.guangdong, TimeInterval.MINUTE), true);
        }

        public static List<T_LOCALOBTMIND> Get_LOCALOBTMIND(DateTime date1, DateTime? date2, string colList, params string[] OBTID)
        {
            OracleParameter[] paras;
            string whereClause = getWhere(date1, date2, OBTID, "OBTID", out paras);
            return T_LOCALOBTMIND.Tunnel.getList(whereClause, colList, paras, null, 0, 0, GetTableName(date1, Region.local, TimeInterval.MINUTE), false);
        }

        /// <summary>
        /// Maps a time, region and interval to a table name. Only MINUTE data is split by year: a
        /// date in an earlier year than now reads T_LOCALOBTMIND or T_OTHEROBTMIND with _ARH_ and
        /// that year appended. HOUR and other intervals always use the current table names.
        /// </summary>
        public static string GetTableName(DateTime date, Region area, TimeInterval aType)
        {
            string tableName;
            if (aType == TimeInterval.MINUTE)
            {
                tableName = area == Region.local ? "T_LOCALOBTMIND" : "T_OTHEROBTMIND";
                if (date.Year < DateTime.Now.Year)
                {
                    tableName += "_ARH_" + date.Year;

                    //跨年不久的数据可能还没有归档，历史表不存在时仍使用当前表
                    if ((DateTime.Now - date).TotalDays < 20)
                    {
                        try
                        {
                            // The count query only tests whether the archive table exists; its
                            // result is ignored.
                            OracleHelper.ExecuteScalar("select count(*) from " + tableName, T_LOCALOBTMIND.Tunnel.connString, CommandType.Text);
                        }
                        catch (OracleException oex)
                        {
                            // Oracle error 942 means the table or view does not exist, so a year
                            // not yet archived falls back to a current table. Any other Oracle
                            // error is swallowed and the archive name is kept.
                            if (oex.Number == 942)
                                tableName = area < Region.guangdong ? "T_LOCALOBTMIND" : "T_OTHEROBTMIND";
                        }
                    }
                }
            }
            else if (aType == TimeInterval.HOUR)
                tableName = area == Region.local ? "T_LOCALOBTHOURD" : "T_OTHEROBTHOURD";
            else
                tableName = area == Region.local ? "T_LOCALOBTDAYD" : "T_OTHEROBTDAYD";
            return tableName;
        }
        
        /// <summary>
        /// Builds the DDATETIME condition plus an optional OBTID IN list, with all values bound as
        /// Oracle parameters. For two IDs the clause ends " AND OBTID in(:obtid0,:obtid1)", and
        /// paras holds the date parameters first, then :obtid0 and :obtid1.
        /// </summary>
        private static string getWhere(DateTime date1, DateTime? date2, string[] OBTID, string OBTIDColumnName, out OracleParameter[] paras)
        {
            StringBuilder whereClause = new StringBuilder();
            if (date2 == null)
            {
                paras = new OracleParameter[] { 
                    new OracleParameter(":date1",OracleDbType.Date,date1,ParameterDirection.Input)
                };
                whereClause.Append(" DDATETIME=:date1 ");
            }
            else
            {
                paras = new OracleParameter[] { 
                    new OracleParameter(":date1",OracleDbType.Date,date1,ParameterDirection.Input),
                    new OracleParameter(":date2",OracleDbType.Date,date2.Value,ParameterDirection.Input)
                };
                whereClause.Append(" DDATETIME>=:date1 AND DDATETIME<=:date2 ");
            }
            // A null or empty ID array adds no station filter, so callers such as
            // GetOBT_Guangdong, which pass no IDs, get every station at that time.
            if (OBTID != null && OBTID.Length > 0)
            {
                List<OracleParameter> paraList = new List<OracleParameter>(paras);
                whereClause.Append(" AND ");
                whereClause.Append(OBTIDColumnName);
                whereClause.Append(" in(");
                for (int i = 0; i < OBTID.Length; i++)
                {
                    if (i > 0) whereClause.Append(",");
                    whereClause.Append(":obtid" + i);
                    paraList.Add(new OracleParameter(":obtid" + i, OBTID[i]));
                }
                whereClause.Append(")");
                paras = paraList.ToArray();
            }
            return whereClause.ToString();
        }
    }

    /// <summary>
    /// Result container for GetOBTWindInfoData, which fills INFO and MINDS.
    /// </summary>
    public class OBTData
    {
        public DATATABLE.T_GDOBTCODE INFO { get; set; }

        public DATATABLE.OBTMIND LAST { get; set; }

        public List<DATATABLE.OBTMIND> MINDS { get; set; }
    }
}
