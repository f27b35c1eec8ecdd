/*
 * Static wrappers over MemoryCache.Default, so all callers in the process share one string-keyed
 * cache. Set replaces any item already under a key, and items expire at an absolute time.
 */
using System;
using System.Runtime.Caching;

namespace DAL
{
    /// <summary>
    /// 内存缓存，同名的项被新值替换
    /// </summary>
    public class MyCacheManager
    {
        public static object Get(string key)
        {
            return MemoryCache.Default.Get(key);
        }

        public static void Add(string key, object value, DateTime absoluteExpiration)
        {
            MemoryCache.Default.Set(key, value, absoluteExpiration);
        }

        /// <summary>
        /// 从现在起缓存span时长
        /// </summary>
        public static void Add(string key, object value, TimeSpan span)
        {
            // The expiry is fixed from the local time now: 15 minutes means 15 minutes after this
            // call, however often the item is read.
            Add(key, value, DateTime.Now.Add(span));
        }

        /// <summary>
        /// callback在缓存项移除(如过期)时调用
        /// </summary>
        public static void Add(string key, object value, DateTime absoluteExpiration, CacheItemPriority priority, CacheEntryRemovedCallback callback)
        {
            MemoryCache.Default.Set(key, value, new CacheItemPolicy { AbsoluteExpiration = absoluteExpiration, Priority = priority, RemovedCallback = callback });
        }

        public static void Remove(string key)
        {
            MemoryCache.Default.Remove(key);
        }
    }
}
