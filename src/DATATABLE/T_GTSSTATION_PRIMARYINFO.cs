/*
 * Station summary with nullable decimal coordinates, text fields, two speed values and a recent
 * time; it has no Tunnel and can hold a list of its own type.
 */
using System;
using System.Collections.Generic;

namespace BELMEREL.DATATABLE
{
    public class T_GTSSTATION_PRIMARYINFO
    {
        public string STATIONID { get; set; }
        public decimal? LONGITUDE { get; set; }
        public decimal? LAITUTDE { get; set; }
        public string Description { get; set; }
        public string Levelstr { get; set; }
        public double MaxSpeed { get; set; }
        public double RecentlySpeed { get; set; }
        public DateTime RecentlyTime { get; set; }
        /// <summary>
        /// Self-referencing list that stays null until a caller assigns it.
        /// </summary>
        public List<T_GTSSTATION_PRIMARYINFO> Ls_GTSSTATION { get; set; }
    }
}
