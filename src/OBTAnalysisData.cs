/*
 * Loads per-station probability grids from binary files under data\rainAsmt and keeps them in the
 * ASP.NET cache. The file also declares a plain station record and static accessors for configured
 * connection strings. ReadBytesFromDataFile relies on HttpContext.Current, so it must run inside a
 * web request.
 */
using System;
using System.IO;
using System.Web;

namespace BELMEREL
{
    /// <summary>
    /// ReadBytesFromDataFile 从数据文件读取二进制数据
    /// </summary>
    public class OBT_Analysis_Data
    {
        /// <summary>
        /// Returns the file's contents as floats, or null when a name is rejected or the file is
        /// missing. A null result is not cached, so the disk is checked again on the next call. The
        /// cache key uses typhoonLevel before it is upper-cased.
        /// </summary>
        public float[] ReadBytesFromDataFile(string obtId, string typhoonLevel)
        {
            string cacheName = "ReadBytesFromDataFile" + obtId + typhoonLevel;
            float[] res = HttpContext.Current.Cache[cacheName] as float[];
            if (res == null)
            {
                typhoonLevel = typhoonLevel.ToUpper();
                string sFileName = "Prob_" + obtId + "_" + typhoonLevel + ".date";
                char[] invalidNameChars = Path.GetInvalidFileNameChars();
                // Names holding characters that are not allowed in file names are rejected before
                // any path is built.
                if ((obtId ?? "").IndexOfAny(invalidNameChars) >= 0 || typhoonLevel.IndexOfAny(invalidNameChars) >= 0)
                    return res;
                string sBaseDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + @"data\rainAsmt\");
                string sDataFileName = Path.GetFullPath(sBaseDir + obtId + "\\" + typhoonLevel + "\\" + sFileName);
                // GetFullPath collapses segments such as .., so an obtId of .. would resolve
                // outside the base folder and is refused here.
                if (!sDataFileName.StartsWith(sBaseDir, StringComparison.OrdinalIgnoreCase))
                    return res;
                byte[] dataByteFromFile = null;
                if (File.Exists(sDataFileName))
                {
                    using (FileStream fs = new FileStream(sDataFileName, FileMode.Open, FileAccess.Read))
                    {
                        BinaryReader br = new BinaryReader(fs);
                        dataByteFromFile = br.ReadBytes((int)fs.Length);
                        br.Close();
                    }

                    // 将数据转换为 内存中的 float 数组
                    res = new float[dataByteFromFile.Length / 4];
                    // Each 4 bytes become one float in the machine's byte order, and a remainder
                    // under 4 bytes is dropped; for example, a 10-byte file gives 2 values.
                    for (int i = 0; i < res.Length; ++i)
                    {
                        res[i] = BitConverter.ToSingle(dataByteFromFile, i * 4);
                    }

                    // The entry has a five-hour sliding expiration, so each read within five hours
                    // extends its life.
                    HttpContext.Current.Cache.Add(cacheName, res, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromHours(5), System.Web.Caching.CacheItemPriority.Normal, null);
                }
            }
            return res;
        }
    }


    public class OBT_data_src
    {
        public string OBTCode;
        public string TCLEVEL;
        public string TCNO;
        public double Longitude;
        public double Latitude;
        public double OBTX; //obt 的横纵坐标
        public double OBTY;
        public double Wind; //原始数据的风速
    }
    /// <summary>
    /// Each property reads its named connection string from the application config on every access.
    /// If a name is missing from config, ConnectionStrings[...] returns null and the access throws.
    /// </summary>
    public class ConnString
    {
        public static string CENTERDB
        {
            get
            {
                return System.Configuration.ConfigurationManager.ConnectionStrings["CENTERDB_TEST"].ConnectionString;
            }
        }

        public static string ZhuhaiYama
        {
            get
            {
                return System.Configuration.ConfigurationManager.ConnectionStrings["ZHDB44_TEST"].ConnectionString;
            }
        }

        public static string ZHDOCEAN
        {
            get
            {
                return System.Configuration.ConfigurationManager.ConnectionStrings["ZHDOCEAN_TEST"].ConnectionString;
            }
        }

        public static string lws9649
        {
            get
            {
                return System.Configuration.ConfigurationManager.ConnectionStrings["lws9649"].ConnectionString;
            }
        }
    }
}
