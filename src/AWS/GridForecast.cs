/*
 * Links weather stations to 5 km forecast grid cells and reads forecasts and observations for one
 * station. A station-to-grid map is built once from two grid tables and cached. The forecast
 * lookup then uses that map to query grid forecasts. The observation query reads a station's
 * three-hourly records over a ten-day window.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using DAL;
namespace BELMEREL.AWS
{
    public class GridForecast
    {
        /// <summary>
        /// Builds the station-to-grid map by joining 1 km points that carry a station ID to 5 km
        /// points sharing the same GIFTCODE, and keeps the result in the cache for three days.
        /// </summary>
        static Dictionary<string, int> OBT2GRID()
        {
            var obt2GridDictionary = MyCacheManager.Get("OBT2GRID") as Dictionary<string, int>;
            // On a cache miss the whole map is rebuilt from the database; on a hit the cached
            // dictionary is returned as is.
            if (obt2GridDictionary==null)
            {
                obt2GridDictionary = new Dictionary<string, int>();
                var gridList = DATATABLE.T_ZH_GRID_POINT_5K.Tunnel.getList();
                // ToDictionary throws if two 5 km rows share a GIFTCODE, so that code must be
                // unique in the table.
                var gridDictionary = gridList.ToDictionary(g=>g.GIFTCODE);
                var obtList = DATATABLE.T_ZH_GRID_POINT_1K_NEW.Tunnel.getList("obtid is not null");
                foreach(var obt in obtList)
                {
                    DATATABLE.T_ZH_GRID_POINT_5K gridItem;
                    // 1 km points whose GIFTCODE has no 5 km match are skipped; when a station ID
                    // appears more than once, only its first match is kept.
                    if(gridDictionary.TryGetValue(obt.GIFTCODE,out gridItem))
                        if(!obt2GridDictionary.ContainsKey(obt.OBTID))
                            obt2GridDictionary.Add(obt.OBTID,gridItem.RECID);
                }
                MyCacheManager.Add("OBT2GRID",obt2GridDictionary,TimeSpan.FromDays(3));
            }
            return obt2GridDictionary;
        }
        public static DateTime GetECforcastMaxDatetime()
        {
            return (DateTime)OracleHelper.ExecuteScalar("select max(ddatetime) from ALL_GRID_EC_DAY_5KM",DATATABLE.ALL_GRID_EC_DAY_5KM.Tunnel.connString,CommandType.Text);
        }
        public static List<DATATABLE.ALL_GRID_EC_DAY_5KM> GetGridForecastList(string obtId,DateTime ddatetime)
        {
            // Uses the cached map, so the first call after expiry pays for rebuilding it.
            var obt2Grid = OBT2GRID();
            int gridId;
            if(obt2Grid.TryGetValue(obtId,out gridId))
            {
                // The grid RECID from the map is matched against venueid, and rows come back
                // ordered by FORECASTID.
                return DATATABLE.ALL_GRID_EC_DAY_5KM.Tunnel.getList("venueid=:gridId and ddatetime=:ddatetime",
                    dbps:new OracleParameter[]
                    {
                        new OracleParameter("gridId",gridId),
                        new OracleParameter("ddatetime",OracleDbType.Date,ddatetime,ParameterDirection.Input)
                    },
                    orderby:"FORECASTID"
                    );
            }else
            {
                // Returns null rather than an empty list when the station has no grid cell, so
                // callers must check for null.
                return null;
            }
        }
        public static List<DATATABLE.OBTfactors> GetObtActualList(string obtId,DateTime ddatetime)
        {
            var list = new List<DATATABLE.OBTfactors>();
            // The mod filter keeps only times whose hh24mi value minus 200 is a multiple of 300,
            // i.e. 02:00, 05:00, 08:00 … 23:00 (0800 gives 600, kept; 0000 gives −200, dropped).
            // The window runs from ddatetime up to but not including ddatetime plus ten days.
            var dt = OracleHelper.ExecuteDataTable("select DDATETIME,WD10DF,T,R03H from t_localobtmind where obtid=:obtid and ddatetime>=:ddatetime and ddatetime<:maxddatetime and mod(to_number(to_char(ddatetime,'hh24mi'))-200,300)= 0 order by ddatetime",
                DATATABLE.T_LOCALOBTMIND.Tunnel.connString,
                    new OracleParameter[]
                    {
                        new OracleParameter("obtid",obtId),
                        new OracleParameter("ddatetime",OracleDbType.Date,ddatetime,ParameterDirection.Input),
                        new OracleParameter("maxddatetime",OracleDbType.Date,ddatetime.AddDays(10),ParameterDirection.Input)
                    }
                 );
            
            foreach(DataRow dr in dt.Rows)
            {
                // A null column leaves its field at the type's default, and non-null values are
                // converted to whole numbers.
                var item = new DATATABLE.OBTfactors() { DDATETIME = (DateTime)dr[0] };
                if (!(dr[1] is DBNull)) item.WD10DF = Convert.ToInt32(dr[1]);
                if (!(dr[2] is DBNull)) item.T = Convert.ToInt32(dr[2]);
                if (!(dr[3] is DBNull)) item.R03H = Convert.ToInt32(dr[3]);
                list.Add(item);
            }
            return list;
        }
    }
}
