/*
 * Loads the track points that chosen issuers forecast for one tropical cyclone within a time
 * window, and files them by issuer and issue time for offset comparison. GetTyphoonLastOffset
 * builds a parameterised query, reads it through OracleHelper and fills OFFSETAnalysis records,
 * which carry only the cyclone keys, the two times and the forecast position.
 */
using DAL;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BELMEREL.DATATABLE;
using BELMEREL.Model;

namespace BELMEREL
{
    public class OffsetAnalysis
    {
        #region 台风偏差分析
        public static Dictionary<string, Dictionary<string, List<OFFSETAnalysis>>> GetTyphoonLastOffset(Int32 tcidx, string[] issuer, DateTime starTime, DateTime endTime)
        {
            string issuesStr = "";
            var issuerParameters = new List<OracleParameter>();
            // Each issuer gets its own numbered placeholder (:issuer0, :issuer1, ...), and the
            // placeholders are joined by commas into the IN list.
            for (Int32 i = 0; i < issuer.Length; i++)
            {
                if (i > 0) issuesStr += ",";
                issuesStr += ":issuer" + i;
                issuerParameters.Add(new OracleParameter(":issuer" + i, issuer[i]));
            }

            // :endTime is added twice because it occurs twice in the SQL; the list follows
            // placeholder order: issuers, start, end, end, then tcidx.
            var parameters = new List<OracleParameter>(issuerParameters) {
                   new OracleParameter(":starTime", OracleDbType.Date, starTime, ParameterDirection.Input) ,
                    new OracleParameter(":endTime", OracleDbType.Date, endTime, ParameterDirection.Input) ,
                    new OracleParameter(":endTime", OracleDbType.Date, endTime, ParameterDirection.Input) };
            // Oracle date subtraction gives days, so the last condition keeps issues at most 1.5
            // days (36 hours) before endTime. With endTime at 12:00, issues from 00:00 the day
            // before qualify, and starTime can narrow this further. INTERVALTIME>0 drops the
            // zero-hour rows.
            string sql = "select TCNO,ISSUETYPE,ISSUEDATE,FORECASTDATE,LONGITUDE,LATITUDE from " + T_TYFORECAST.Tunnel.TableName +
                       " where INTERVALTIME>0 and ISSUETYPE IN(" + issuesStr + ") and ISSUEDATE>=:starTime AND ISSUEDATE<:endTime " +
                       " AND :endTime-ISSUEDATE<=1.5 ";
            sql += " AND  TCIDX=:tcidx ";
            parameters.Add(new OracleParameter(":tcidx", tcidx));
            sql += " order by FORECASTDATE";
            Dictionary<string, Dictionary<string, List<OFFSETAnalysis>>> dic = new Dictionary<string, Dictionary<string, List<OFFSETAnalysis>>>();

            using (OracleDataReader reader = OracleHelper.ExecuteReader(sql, T_TYFORECAST.Tunnel.connString, parameters.ToArray()))
            {
                while (reader.Read())
                {
                    // The outer key is ISSUETYPE and the inner key is the issue time to the
                    // minute. Rows arrive ordered by FORECASTDATE, so each list is in
                    // forecast-time order.
                    DateTime issueDate = (DateTime)reader["ISSUEDATE"];
                    string fcKey = issueDate.ToString("yyyy/MM/dd HH:mm");
                    string type = reader["ISSUETYPE"].ToString();
                    if (!dic.ContainsKey(type)) dic[type] = new Dictionary<string, List<OFFSETAnalysis>>();
                    if (!dic[type].ContainsKey(fcKey)) dic[type][fcKey] = new List<OFFSETAnalysis>();
                    dic[type][fcKey].Add(new OFFSETAnalysis()
                    {
                        TCNO = reader["TCNO"].ToString(),
                        TCIDX = tcidx,
                        ISSUEDATE = issueDate,
                        FORECASTDATE = Convert.ToDateTime(reader["FORECASTDATE"]),
                        LONGITUDE_FOR = Convert.ToDouble(reader["LONGITUDE"]),
                        LATITUDE_FOR = Convert.ToDouble(reader["LATITUDE"])

                    });
                }
            }
            return dic;
        }
        #endregion
    }
    /// <summary>
    /// Record of one forecast point; the _FOR fields hold the LONGITUDE and LATITUDE read from the
    /// forecast row.
    /// </summary>
    public class OFFSETAnalysis
    {
        #region 偏差分析

        public string TCNO;
        public Int32 TCIDX;
        public DateTime ISSUEDATE;
        public DateTime FORECASTDATE;
        public double LONGITUDE_FOR;
        public double LATITUDE_FOR;
        #endregion
    }
}
