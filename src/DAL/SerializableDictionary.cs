using System.Collections.Generic;

namespace DAL
{
    /// <summary>
    /// 台风查询返回的字典
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
