/*
 * Builds two station lookups keyed by station ID, each built once on first access under one shared
 * lock and then returned as the same dictionary. The Zhuhai set comes from T_OBTCODE_ZH rows plus
 * a fixed list of bridge stations. The Guangdong set comes from T_GDOBTCODE rows and includes Hong
 * Kong and Macau. Building it pulls in the Zhuhai set and fills missing heights from T_OBTCODE.
 * Every station gets GCJ-02 coordinates converted from its WGS-84 longitude and latitude and
 * rounded to six decimals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BELMEREL.DATATABLE;
using DAL;

namespace BELMEREL.AWS
{
    /// <summary>
    /// 站点编码
    /// </summary>
    public class AWSCode
    {
        private static Dictionary<string, T_GDOBTCODE> _OBTShenzhenByExcel;
        private static Dictionary<string, T_GDOBTCODE> _OBTShenzhenByOracle;
        /// <summary>
        /// Cache behind OBTGuangdong; it stays null until the first read of that property.
        /// </summary>
        private static Dictionary<string, T_GDOBTCODE> _GDOBTCodeList;

        /// <summary>
        /// 广东站点基本信息
        /// </summary>
        public static Dictionary<string, T_GDOBTCODE> OBTGuangdong
        {
            get
            {
                // Holding lockKey makes concurrent first readers wait, so only one thread runs the
                // database reads and mutations below.
                lock (lockKey)
                {
                    if (_GDOBTCodeList == null)
                    {
                        T_GDOBTCODE t;
                        // Keeps rows with positive longitude, OBTSTS 1 and a province of
                        // Guangdong, Hong Kong or Macau.
                        List<T_GDOBTCODE> Ts = T_GDOBTCODE.Tunnel.getList("LONGITUDE>0 AND OBTSTS=1 AND PROVICE IN('广东','香港','澳门')", "*", null, null, 0, 0, null, true);
                        //换算站点坐标
                        Dictionary<string, T_OBTCODE> obtCodes;
                        foreach (T_GDOBTCODE p in Ts)
                        {
                            // These two stations get fixed coordinates before the conversion, so
                            // their GCJ values are derived from the replaced values.
                            if (p.OBTID == "G7857")
                            {
                                p.LATITUDE = 21.827484;
                                p.LONGITUDE = 110.778036;
                            }
                            if (p.OBTID == "G7900")
                            {
                                p.LATITUDE = 21.973155;
                                p.LONGITUDE = 111.065034;
                            }
                            // Index 0 of the returned pair is taken as longitude and index 1 as
                            // latitude.
                            double[] nl = Coordtransform.wgs84togcj02(p.LONGITUDE, p.LATITUDE);
                            // Formatting with f6 and parsing back rounds to six decimals, e.g.
                            // 113.5767891 becomes 113.576789.
                            p.LONGITUDE_GCJ = (double.Parse(nl[0].ToString("f6")));
                            p.LATITUDE_GCJ = (double.Parse(nl[1].ToString("f6")));
                        }
                        // ToDictionary throws on a duplicate OBTID.
                        _GDOBTCodeList = Ts.ToDictionary(r => r.OBTID);
                        // OBTZhuhaiList locks the same lockKey again; C# locks are reentrant, so
                        // this nested lock on the same thread does not block.
                        foreach (var a in OBTZhuhaiList)
                        {
                            // For a station in both sets, the Zhuhai entry replaces the Guangdong
                            // row and keeps only its OBTLEVEL and wind, rain and temperature
                            // flags. Because the height code below assigns through g.Value,
                            // T_GDOBTCODE is a class. That makes j the same object held in the
                            // Zhuhai cache, so both caches see these changes.
                            if (_GDOBTCodeList.TryGetValue(a.Key, out t))
                            {
                                var j = a.Value;
                                j.OBTLEVEL = t.OBTLEVEL;
                                j.W_STAT = t.W_STAT;
                                j.R_STAT = t.R_STAT;
                                j.T_STAT = t.T_STAT;
                                _GDOBTCodeList[a.Key] = j;
                            }
                            else
                                _GDOBTCodeList.Add(a.Key, a.Value);
                        }

                        // ToDictionary throws if T_OBTCODE returns a duplicate OBTID.
                        obtCodes = T_OBTCODE.Tunnel.getList(null, "*").ToDictionary(o => o.OBTID);
                        foreach (var g in _GDOBTCodeList)
                        {
                            // Heights are copied from T_OBTCODE only when the two heights sum to
                            // zero, as when both are 0.
                            if (g.Value.FIXHEIGHT + g.Value.HEIGHT == 0 && obtCodes.ContainsKey(g.Key))
                            {
                                g.Value.FIXHEIGHT = obtCodes[g.Key].FIXHEIGHT;
                                g.Value.HEIGHT = obtCodes[g.Key].HEIGHT;
                            }
                            // Each height fills the other when it is 0, e.g. HEIGHT 0 and
                            // FIXHEIGHT 35.2 gives both 35.2.
                            if (g.Value.HEIGHT == 0)
                                g.Value.HEIGHT = g.Value.FIXHEIGHT;
                            if (g.Value.FIXHEIGHT == 0)
                                g.Value.FIXHEIGHT = g.Value.HEIGHT;
                            // Runs after the mirroring, so HEIGHT 9999 with FIXHEIGHT 0 first
                            // copies 9999 into FIXHEIGHT, and then both become 0.
                            if (g.Value.HEIGHT >= 9999)
                                g.Value.HEIGHT = 0;
                            if (g.Value.FIXHEIGHT >= 9999)
                                g.Value.FIXHEIGHT = 0;

                        }
                    }
                    return _GDOBTCodeList;
                }
            }
        }

        /// <summary>
        /// Guards both caches; the nested use inside OBTGuangdong relies on lock reentrancy.
        /// </summary>
        private static object lockKey = new object();
        private static Dictionary<string, T_GDOBTCODE> _OBTZhuhai;
        /// <summary>
        /// Builds the Zhuhai station list from T_OBTCODE_ZH plus a fixed set of bridge stations.
        /// Every entry is stored with city 珠海, province 广东, TIMETVL 5 and level "B". The list is
        /// built on first use under lockKey and then cached.
        /// </summary>
        public static Dictionary<string, T_GDOBTCODE> OBTZhuhaiList
        {
            get
            {
                lock (lockKey)
                {
                    if (_OBTZhuhai == null)
                    {
                        var zhCodes = T_OBTCODE_ZH.Tunnel.getList(null, "*");

                        _OBTZhuhai = new Dictionary<string, T_GDOBTCODE>();

                        foreach (T_OBTCODE_ZH o in zhCodes)
                        {
                            T_GDOBTCODE t = new T_GDOBTCODE
                            {
                                OBTID = o.OBTID,
                                OBTNAME = (o.OBTNAME ?? "").Trim(),
                                CITY = "珠海",
                                COUNTY = o.AREANAME,
                                TOWN = o.TOWNSHIP,
                                FIXHEIGHT = o.FIXHEIGHT,
                                HEIGHT = o.HEIGHT,
                                LATITUDE = o.LATITUDE,
                                LONGITUDE = o.LONGITUDE,
                                PROVICE = "广东",
                                TIMETVL = 5,
                                OBTLEVEL = "B",
                                R_STAT = o.R_STAT,
                                T_STAT = o.T_STAT,
                                W_STAT = o.W_STAT
                            };
                            double[] nl = Coordtransform.wgs84togcj02(o.LONGITUDE, o.LATITUDE);
                            t.LONGITUDE_GCJ = (double.Parse(nl[0].ToString("f6")));
                            t.LATITUDE_GCJ = (double.Parse(nl[1].ToString("f6")));
                            // Add throws if T_OBTCODE_ZH yields the same OBTID twice.
                            _OBTZhuhai.Add(t.OBTID, t);
                        }
                        //保存桥梁站
                        var _bridges = T_BRIDGE_DETAIL.Tunnel.getList("obtid in('G3970','G3972','G3973','G3975','G3976','G3978','G3979','G1277')");
                        foreach (var b in _bridges)
                        {
                            // Bridge stations use one HEIGHT value for both heights and take their
                            // name from EQUIPMENT. Their rain, temperature and wind flags are
                            // fixed at 1.
                            T_GDOBTCODE bg = new T_GDOBTCODE
                            {
                                OBTID = b.OBTID,
                                OBTNAME = (b.EQUIPMENT),
                                CITY = "珠海",
                                FIXHEIGHT = b.HEIGHT,
                                HEIGHT = b.HEIGHT,
                                LATITUDE = b.LAT,
                                LONGITUDE = b.LON,
                                PROVICE = "广东",
                                TIMETVL = 5,
                                OBTLEVEL = "B",
                                R_STAT = 1,
                                T_STAT = 1,
                                W_STAT = 1
                            };
                            double[] nl = Coordtransform.wgs84togcj02(b.LON, b.LAT);
                            bg.LONGITUDE_GCJ = (double.Parse(nl[0].ToString("f6")));
                            bg.LATITUDE_GCJ = (double.Parse(nl[1].ToString("f6")));
                            // Add throws if a bridge station ID is already present from
                            // T_OBTCODE_ZH.
                            _OBTZhuhai.Add(bg.OBTID, bg);
                        }
                    }
                    return _OBTZhuhai;
                }
            }
        }
    }
}
