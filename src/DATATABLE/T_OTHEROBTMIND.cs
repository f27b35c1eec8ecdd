/*
 * Binds OBTMIND's columns to the ZhuhaiYama connection with no added fields.
 */
using DAL;

namespace BELMEREL.DATATABLE
{
    public class T_OTHEROBTMIND : OBTMIND
    {
        public static Access<T_OTHEROBTMIND> Tunnel = new Access<T_OTHEROBTMIND>(ConnString.ZhuhaiYama);
    }
}
