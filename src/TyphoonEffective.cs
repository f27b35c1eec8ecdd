/*
 * Scores the wind and rain impact of each typhoon from year 2008 on by combining its summary
 * record with its TYPK statistics. getAllTyphoonEffect loads both lists, matches them by key and
 * passes each pair to getEffectByKeyId. That method scales peak winds and rainfall against fixed
 * reference values and turns station counts into percentages of the observing stations. It then
 * weights these into one wind score and one rain score. The result type copies the summary fields
 * and adds both scores and the TYPK row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using BELMEREL.DATATABLE;
using Newtonsoft.Json;
using BELMEREL.Model;
using DAL;
namespace BELMEREL
{
    /// <summary>
    /// 台风影响度计算
    /// </summary>
    public class TyphoonEffective
    {
        /// <summary>
        /// Each typhoon is paired with its TYPK row by key; a typhoon without one is left out.
        /// Both queries restrict to year &gt;= 2008 and sort by keyid descending.
        /// </summary>
        public List<T_SWCM_TYPHOON_EFFECT> getAllTyphoonEffect()
        {
            List<T_SWCM_TYPHOON_EFFECT> eff_list = new List<T_SWCM_TYPHOON_EFFECT>();
            //获取所有台风表信息
            List<T_SWCM_TYPHOON> ty_list = getTyphoonInfo();
            //获取所有台风分库表信息
            List<T_CD_TYPK> pk_list = getTyphoonPKInfo();
            // Find takes the first TYPK row whose tykeyid equals the typhoon's KEYID, so a
            // duplicate row is ignored. The output keeps the keyid-descending order of ty_list.
            for (int i = 0; i < ty_list.Count; i++)
            {
                T_SWCM_TYPHOON ty = ty_list[i];
                T_CD_TYPK typk = pk_list.Find(p => p.tykeyid == ty.KEYID);
                if (typk == null)
                    continue;
                eff_list.Add(getEffectByKeyId(ty, typk));
            }
            return eff_list;
        }
        public List<T_SWCM_TYPHOON> getTyphoonInfo()
        {
            return T_SWCM_TYPHOON.Tunnel.getList("year>=2008", "*",null, "keyid desc");
        }
        public List<T_CD_TYPK> getTyphoonPKInfo()
        {
            // The inner join returns only typhoons that have a TYPK row.
            string str = "select typk.* from " + T_SWCM_TYPHOON.Tunnel.TableName + " ty," + T_CD_TYPK.Tunnel.TableName + " typk where ty.keyid = typk.tykeyid and ty.year >= 2008 order by ty.keyid desc";
            List<T_CD_TYPK> pk_list = new List<T_CD_TYPK>();
            // Each listed column is read as text and parsed. A NULL value reads as an empty
            // string, which Parse rejects with a FormatException.
            using (OracleDataReader dr = OracleHelper.ExecuteReader(str, T_CD_TYPK.Tunnel.connString))
            {
                while (dr.Read())
                {
                    T_CD_TYPK pk = new T_CD_TYPK();
                    pk.tykeyid = Int64.Parse(dr["tykeyid"].ToString());
                    pk.wd3smaxdf = double.Parse(dr["wd3smaxdf"].ToString());
                    pk.wd10maxdf = double.Parse(dr["wd10maxdf"].ToString());
                    pk.wd3sLv8num = int.Parse(dr["wd3sLv8num"].ToString());
                    pk.wd3sLv10num = int.Parse(dr["wd3sLv10num"].ToString());
                    pk.wd3sLv12num = int.Parse(dr["wd3sLv12num"].ToString());
                    pk.wd10Lv6num = int.Parse(dr["wd10Lv6num"].ToString());
                    pk.wd10Lv8num = int.Parse(dr["wd10Lv8num"].ToString());
                    pk.wd10Lv10num = int.Parse(dr["wd10Lv10num"].ToString());
                    pk.wd3sLv8time = int.Parse(dr["wd3sLv8time"].ToString());
                    pk.avgsumRain = double.Parse(dr["avgsumRain"].ToString());
                    pk.maxsumRain = double.Parse(dr["maxsumRain"].ToString());
                    pk.maxDayRain = double.Parse(dr["maxDayRain"].ToString());
                    pk.sumRain50num = int.Parse(dr["sumRain50num"].ToString());
                    pk.sumRain100num = int.Parse(dr["sumRain100num"].ToString());
                    pk.sumRain250num = int.Parse(dr["sumRain250num"].ToString());
                    pk.windobtnum = int.Parse(dr["windobtnum"].ToString());
                    pk.rainobtnum = int.Parse(dr["rainobtnum"].ToString());
                    pk.wd10Lv8time = int.Parse(dr["wd10Lv8time"].ToString());
                    pk_list.Add(pk);
                }
            }
            return pk_list;
        }
        /// <summary>
        /// 获取每一个台风的影响度值
        /// </summary>
        /// <param name="ty"></param>
        /// <param name="typk"></param>
        /// <returns></returns>
        public T_SWCM_TYPHOON_EFFECT getEffectByKeyId(T_SWCM_TYPHOON ty, T_CD_TYPK typk)
        {
            // Station shares divide by the observing station count, with a floor of 1: 5 stations
            // out of 20 give 25.
            T_SWCM_TYPHOON_EFFECT eff = new T_SWCM_TYPHOON_EFFECT();
            //风速影响度
            double w_3maxavg_T = 75;
            // Both peak winds are taken as a percentage of 75, so wd3smaxdf 30 gives 40 and
            // wd10maxdf 15 gives 20. Rainfall totals are scaled the same way by 517.4, so an
            // average of 103.48 gives 20.
            double w_3maxavg_t8 = 64.3;
            //最大风速
            double w_3maxavg_a = typk.wd3smaxdf * 100 / w_3maxavg_T;
            //最大风速（10m）
            double w_10maxavg_a = typk.wd10maxdf * 100 / w_3maxavg_T;
            // Station shares are percentages; with no station counted each share is 0.
            //达8级风速站点比例
            double w_maxwind_sevenT_a = typk.wd3sLv8num * 100.0 / Math.Max(typk.windobtnum, 1);
            //达10级风速站点比例
            double w_maxwind_nineT_a = typk.wd3sLv10num * 100.0 / Math.Max(typk.windobtnum, 1);
            //达12级风速站点比例
            double w_maxwind_eightT_a = typk.wd3sLv12num * 100.0 / Math.Max(typk.windobtnum, 1);
            //达6级风速（10m）站点比例
            double w_10maxwind_sevenT_a = typk.wd10Lv6num * 100.0 / Math.Max(typk.windobtnum, 1);
            //达8级风速（10m）站点比例
            double w_10maxwind_nineT_a = typk.wd10Lv8num * 100.0 / Math.Max(typk.windobtnum, 1);
            //达10级风速（10m）站点比例
            double w_10maxwind_eightT_a = typk.wd10Lv10num * 100.0 / Math.Max(typk.windobtnum, 1);

            // wd3sLv8time * 100 is integer arithmetic before the division by 64.3: a value of 9
            // gives 900 / 64.3, about 14.0.
            double w_tyfx_a = typk.wd3sLv8time * 100 / w_3maxavg_t8;

            //降水影响度
            double p_3avajsl_T = 517.4;
            //平均累计雨量
            double p_3avajsl_a = typk.avgsumRain * 100 / p_3avajsl_T;
            //（过程）最大累计雨量
            double p_48maxqpsl_a = typk.maxsumRain * 100 / p_3avajsl_T;
            //最大日雨量
            double p_daymaxslmax_a = typk.maxDayRain * 100 / p_3avajsl_T;
            //过程累计大于50mm台站比例
            double p_rain50t_a = typk.sumRain50num * 100.0 / Math.Max(typk.rainobtnum, 1);
            //过程累计大于100mm台站比例
            double p_rain10t_a = typk.sumRain100num * 100.0 / Math.Max(typk.rainobtnum, 1);
            //过程累计大于250mm台站比例
            double p_rain25t_a = typk.sumRain250num * 100.0 / Math.Max(typk.rainobtnum, 1);
            /////风速的综合影响
            double windAffect = w_3maxavg_a * 0.25 + w_10maxavg_a * 0.2 + w_maxwind_sevenT_a * 0.25 +
                                w_maxwind_eightT_a * 0.10 + w_10maxwind_nineT_a * 0.1 +
                               w_tyfx_a * 0.1;
            ////降雨的综合影响
            double rainAffect = p_3avajsl_a * 0.3 + p_48maxqpsl_a * 0.2 + p_daymaxslmax_a * 0.2 + 
                p_rain10t_a * 0.3;
            // Wind weights 0.25, 0.2, 0.25, 0.1, 0.1, 0.1 and rain weights 0.3, 0.2, 0.2, 0.3 each
            // sum to 1. With peak terms 40 and 20, a level-8 share of 20, a level-12 share of 0, a
            // 10 m level-8 share of 10 and duration 0, the wind score is 10 + 4 + 5 + 0 + 1 + 0 =
            // 20. Rain terms 20, 50, 20 and a 100 mm share of 25 give 6 + 10 + 4 + 7.5 = 27.5.
            eff.CENTERMAXWIND = ty.CENTERMAXWIND;
            eff.CODE = ty.CODE;
            eff.EFFECTENDDATE = ty.EFFECTENDDATE;
            eff.EFFECTLEVEL = ty.EFFECTLEVEL;
            eff.EFFECTSTARTDATE = ty.EFFECTSTARTDATE;
            eff.ENNAME = ty.ENNAME;
            eff.GREATWIND = ty.GREATWIND;
            eff.LANDAREA = ty.LANDAREA;
            // LANDINGWINDLEVEL takes its value from LANDPOINTER.
            eff.LANDINGWINDLEVEL = ty.LANDPOINTER;
            eff.MAXRAINDAY = ty.MAXRAINDAY;
            eff.MAXWIND = ty.MAXWIND;
            eff.NAME = ty.NAME;
            eff.SOURCE = ty.SOURCE;
            eff.STRENGTH = ty.STRENGTH;
            eff.SUMRAIN = ty.SUMRAIN;
            eff.YEAR = ty.YEAR;
            // Only the scores rounded to one decimal are kept, not their component terms.
            eff.WIND = Math.Round(windAffect, 1);
            eff.RAIN = Math.Round(rainAffect, 1);
            eff.TYPK = typk;
            return eff;
        }
    }
    /// <summary>
    /// 在数据表T_SWCM_TYPHOON基础上增加影响度字段
    /// </summary>
    public class T_SWCM_TYPHOON_EFFECT : T_SWCM_TYPHOON
    {
        /// <summary>
        /// Rounded wind score set by getEffectByKeyId.
        /// </summary>
        public double WIND { get; set; }
        /// <summary>
        /// Rounded rain score set by getEffectByKeyId.
        /// </summary>
        public double RAIN { get; set; }
        /// <summary>
        /// TYPK row the two scores were computed from.
        /// </summary>
        public T_CD_TYPK TYPK { get; set; }
        public int CURRENTRAGE { get; set; }
    }
}
