/*
 * Keeps hash-to-path mappings in the ASP.NET application cache under keys prefixed with
 * "elFinder_". Each entry expires CacheDuration minutes after it was last written. A CacheDuration
 * of 0 turns caching off: lookups return null, and writes and removals do nothing. Every call
 * needs a current HttpContext.
 */
using System;
using System.Web;
using ElFinder.Connector.Configuration;
using System.Web.Caching;

namespace ElFinder.Connector.Utils
{
    public class CacheUtils
    {
        const string cFinderPrefix = "elFinder_";
        public static string GetPathByHash(string hash)
        {
            if (Configuration.Configuration.CacheDuration == 0) return null;
            string cacheKey = cFinderPrefix + hash;
            Cache cache = System.Web.HttpContext.Current.Cache;
            // A missing or expired entry gives null, the same result as when caching is turned
            // off.
            return cache.Get(cacheKey)?.ToString();
        }

        public static void AddOrUpdateHashPath(string hash, string path)
        {
            if (Configuration.Configuration.CacheDuration == 0) return;
            string cacheKey = cFinderPrefix + hash;
            Cache cache = System.Web.HttpContext.Current.Cache;
            // A null path is not stored, so a later lookup for that hash reads as a miss.
            if (path != null)
            {
                // Cache.Add does not replace an existing entry, so Insert is used when the key
                // exists, which also resets its absolute expiry.
                if (cache.Get(cacheKey) != null)
                {
                    cache.Insert(cacheKey, path, null, DateTime.Now.AddMinutes(Configuration.Configuration.CacheDuration), Cache.NoSlidingExpiration);
                }
                else
                {
                    cache.Add(cacheKey, path, null, DateTime.Now.AddMinutes(Configuration.Configuration.CacheDuration), Cache.NoSlidingExpiration, CacheItemPriority.Normal, null);
                }
            }
        }
        public static void RemoveHashPath(string hash)
        {
            if (Configuration.Configuration.CacheDuration == 0) return;
            string cacheKey = cFinderPrefix + hash;
            Cache cache = System.Web.HttpContext.Current.Cache;
            cache.Remove(cacheKey);
        }
    }
}
