/*
 * Read by Access<T> when it builds its column list and its insert parameters; a property without
 * the attribute counts as having both flags false.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 字段映射属性：Ignore的属性不读不写，IsClob的属性以CLOB绑定
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbColumnAttribute : Attribute
    {
        public bool Ignore { get; set; }
        public bool IsClob { get; set; }
    }
}
