/*
 * Declares two classes that add nothing to OBTMIND except a static new Tunnel typed to each class,
 * on the ZhuhaiYama connection.
 */
namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 这个是转换格式的
    /// </summary>
    public class T_LOCALOBTMIND : OBTMIND
    {
        static new public DAL.Access<T_LOCALOBTMIND> Tunnel = new DAL.Access<T_LOCALOBTMIND>(ConnString.ZhuhaiYama);

    }
    /// <summary>
    /// 小时集合表
    /// </summary>
    public class T_LOCALOBTHOURD : OBTMIND
    {
        static new public DAL.Access<T_LOCALOBTHOURD> Tunnel = new DAL.Access<T_LOCALOBTHOURD>(ConnString.ZhuhaiYama);
    }

}
