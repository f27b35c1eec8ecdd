/*
 * Queries the satellitetime table in the CENTERDB database for the newest image creation times of
 * a satellite type and area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL;
using System.Data;
using BELMEREL.DATATABLE;
using Oracle.ManagedDataAccess.Client;
using System.Data.Common;

namespace BELMEREL
{
    public class SatellitePic
    {
        /// <summary>
        /// Returns at most 16 times, newest first, because the inner query orders by createtime
        /// descending and ROWNUM below 17 is applied after that ordering. Any failure, including a
        /// value that DateTime.Parse cannot read in the current culture, returns null instead of a
        /// list.
        /// </summary>
        public static List<DateTime> GetLastTime(string satellitetype, string area)
        {
            List<DateTime> ls = new List<DateTime>();
            try
            {
                string sql = "SELECT createtime FROM (select ROWNUM RN,A.* from((select createtime from satellitetime where satellitetype =:stype and area =:area  order by createtime desc) A) ) where RN<17";
                DataTable dt = DAL.OracleHelper.ExecuteDataTable(sql, ConnString.CENTERDB,
                    new OracleParameter[]{
                        new OracleParameter(":stype",satellitetype),
                        new OracleParameter(":area",area) });
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ls.Add(DateTime.Parse(dt.Rows[i][0].ToString()));

                }
                return ls;
            }

            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 获取可下载的卫星时间
        /// </summary>
        /// <param name="areaName">区域名称</param>
        /// <returns></returns>
        public static List<DateTime> GetSatelliteDtimes(string areaName)
        {
            // Only HS records are read, for the area named newmaxSouthChina2_ followed by
            // areaName.
            List<DateTime> dtimeList = new List<DateTime>();
            string area = "newmaxSouthChina2_"+ areaName;
            string sql = "select createtime from satellitetime where satellitetype='HS' and area=:area ORDER BY createtime DESC";
            using (OracleDataReader dr = DAL.OracleHelper.ExecuteReader(sql, ConnString.CENTERDB,new OracleParameter[] { new OracleParameter(":area", area) }))
            {
                {
                    int i = 0;
                    while (dr.Read())
                    {
                        dtimeList.Add((DateTime)dr[0]);
                        // The check runs after each add with the count so far minus one, so the
                        // loop stops after the 22nd time. A createtime value that is not a DATE
                        // makes the cast throw.
                        if (i++ >= 21)
                        {
                            break;
                        }
                    }
                    dr.Close();
                    return dtimeList;
                }

            }
        }

    }
}
