/*
 * Groups the inspection results for one typhoon issue type: a list of position inspections,
 * several error-statistic arrays held as plain objects, and an hourRange array.
 */
using System;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;
using DAL;
using Newtonsoft.Json;

namespace BELMEREL
{
    /// <summary>
    /// TyphoonIssuetypeInspect
    /// </summary>
    public struct TyphoonIssuetypeInspect
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string issuetype;

        public List<PositonInspection> positionError;
        public object[] root_mean_square;
        public object[] trend_consistency;
        public object[] meanAbsoluteDeviationError;
        public object[] meanAbsoluteTriangleError;
        public Int32[] hourRange;
    }
}
