/*
 * Maps a permission row of USERNAME, PASSWORD, PRIVATE and GROUPNAME strings to CENTERDB through a
 * static Tunnel accessor.
 */
namespace BELMEREL.DATATABLE
{
    /// <summary>
    /// 台风系统权限
    /// </summary>
    public class T_TYPHOONADMIN
    {
        public string USERNAME { get; set; }
        public string PASSWORD { get; set; }
        public string PRIVATE { get; set; }
        public string GROUPNAME { get; set; }
        public static DAL.Access<T_TYPHOONADMIN> Tunnel = new DAL.Access<T_TYPHOONADMIN>(ConnString.CENTERDB);
    }
}
