/*
 * Saves typhoon disaster documents into T_TYDISASTERDOCUMENT and lists them newest disaster first:
 * all of them, only typhoon-linked ones, or those of one typhoon.
 */
using System;
using System.Collections.Generic;
using BELMEREL.DATATABLE;
using Oracle.ManagedDataAccess.Client;

namespace BELMEREL
{
    public class TYDisasterDocument
    {

        /// <summary>
        /// docorigin, title and docContent are trimmed directly and must not be null, while
        /// disasterlocal and disastertype may be null and stay so. Each save gets a new GUID string
        /// as KEYID, so repeated saves create separate rows.
        /// </summary>
        public static bool SaveTyphoonDisasterDocument(int tcidx
            ,string docorigin ,DateTime disaster_start, DateTime disaster_end, string title,string docContent,string disastertype,string disasterlocal)
        {
            T_TYDISASTERDOCUMENT item = new T_TYDISASTERDOCUMENT
            {
                KEYID = Guid.NewGuid().ToString()
                ,TCIDX = tcidx
                ,DOCUMENT_ORIGIN = docorigin.Trim()
                ,DOCUMENT_TITLE = title.Trim()
                ,DISASTER_START=disaster_start
                ,DISASTER_END = disaster_end
                ,DOCUMENT_CONTENT = docContent.Trim()
                ,DISASTER_LOCAL = disasterlocal==null?disasterlocal:disasterlocal.Trim()
                ,DISASTER_TYPE = disastertype==null?disastertype:disastertype.Trim()
            };
            // A positive tcidx is looked up, and when found, TYPHOON becomes TCNO#CNAME#ENAME. A
            // zero, negative or unknown index leaves TYPHOON unset.
            if (tcidx > 0)
            {
                var info = TyphoonQuery.GetTyphoonBasicInfoByTCIDX(0, tcidx);
                if (info != null)
                    item.TYPHOON = info.TCNO + "#" + info.CNAME + "#" + info.ENAME;
            }
            return T_TYDISASTERDOCUMENT.Tunnel.Add(item);
        }
        
        public static List<T_TYDISASTERDOCUMENT> GetDisasterDocument(int filter)
        {
            // Only filter 1 narrows the list, to rows with tcidx above zero; 0 and every other
            // value return all rows. The column list leaves out DOCUMENT_CONTENT, so list results
            // carry no body text.
            string where = filter == 0 ? "" : (filter == 1 ? "tcidx>0" : "");
            return T_TYDISASTERDOCUMENT.Tunnel.getList(where, "KEYID,TCIDX,TYPHOON,DISASTER_TYPE,DISASTER_LOCAL,DISASTER_START,DISASTER_END,DOCUMENT_ORIGIN,DOCUMENT_TITLE", null, "DISASTER_START DESC", 0, 0, null, false);
        }

        public static List<T_TYDISASTERDOCUMENT> GetTyphoonDisasterDoc(int tcidx)
        {
            // Same columns and order as GetDisasterDocument, for one typhoon index.
            return T_TYDISASTERDOCUMENT.Tunnel.getList("tcidx=" + tcidx, "KEYID,TCIDX,TYPHOON,DISASTER_TYPE,DISASTER_LOCAL,DISASTER_START,DISASTER_END,DOCUMENT_ORIGIN,DOCUMENT_TITLE", null, "DISASTER_START DESC", 0, 0, null, false);
        }

    }
}
