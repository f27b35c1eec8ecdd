/*
 * Maps a maximum wind speed to a wind class through a threshold table, and that class to a
 * category code.
 */
using System.Web;
using DAL;

namespace BELMEREL
{
    /// <summary>
    /// 台风计算类
    /// </summary>
    public class TyphoonGeometry
    {


        private static double[] WindScale= new double[] {0,0.3,1.6,3.4,5.5,8.0,10.8,13.9,17.2,20.8,24.5,28.5,32.7,37.0,41.5,46.2,51.0,56.1,61.2 };
        public TyphoonGeometry()
        {

        }
        //台风强度（风力等级）
        public static int WindClass(double maxWind)
        {
            for (int i = 0; i < WindScale.Length; i++)
            {
                // Returns the index of the first threshold above maxWind, minus one. For example,
                // 25 stops at 28.5 (index 11), giving 10; 61.2 and above give 18, and negative
                // speeds give -1.
                if (maxWind < WindScale[i])
                    return i - 1;
            }
            return 18;
        }
        /// <summary>
        /// 根据中心最大风速，得到台风的级别 
        /// </summary>
        /// <param name="maxWind">中心最大风速</param>
        /// <returns></returns>
        public static string GetTCLEVEL(double maxWind)
        {
            // Classes below 6 give null, which the editor then binds as TCLEVEL. A speed of 25
            // gives class 10 and "STS".
            int ws = WindClass(maxWind);
            if (ws < 6)
                return null;
            else if (ws <= 7)
                return "TD";
            else if (ws <= 9)
                return "TS";
            else if (ws <= 11)
                return "STS";
            else if (ws <= 13)
                return "TY";
            else if (ws <= 15)
                return "STY";
            else
                return "SuperTY";
        }
    }
}
