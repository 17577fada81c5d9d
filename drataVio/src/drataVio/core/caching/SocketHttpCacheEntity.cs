/*
 * Describes one cached response: its number, which also names its file, the time it was stored,
 * and the etag and expiry taken from the response headers. The response body is read and written
 * through the owning SocketHttpCache.
 */
using drataVio.models;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace drataVio.core.caching
{
    public sealed class SocketHttpCacheEntity
    {
        private readonly SocketHttpCache cache;

        public readonly ulong cacheIdx;
        public readonly DateTime lastAccess;

        public readonly string etag;
        public readonly DateTime expires;

        public SocketHttpCacheEntity(SocketHttpCache _cache, ulong _cacheIdx, DateTime _lastAccess, string _etag, DateTime _expires)
        {
            cache = _cache;

            cacheIdx = _cacheIdx;
            lastAccess = _lastAccess;

            etag = _etag;
            expires = _expires;
        }

        /// <summary>
        /// Used for new responses. lastAccess is stamped with the current UTC time, and headers are
        /// looked up by their lowercase names.
        /// </summary>
        public SocketHttpCacheEntity(SocketHttpCache _cache, ulong _cacheIdx, SocketConnection.HttpSocketResponse _response)
        {
            cache = _cache;

            cacheIdx = _cacheIdx;
            lastAccess = DateTime.UtcNow;

            etag = ParseStringHeader(_response.headers, "etag");
            expires = ParseDateTimeHeader(_response.headers, "expires");
        }

        public void StoreResponse(SocketConnection.HttpSocketResponse _response)
        {
            cache.SaveObjectToCache(Name, _response);
        }

        public SocketConnection.HttpSocketResponse GetResponse()
        {
            return cache.ReadObjectFromCache(Name);
        }

        /// <summary>
        /// Uppercase hex of cacheIdx, so entry 255 lives in file "FF".
        /// </summary>
        public string Name { get { return cacheIdx.ToString("X"); } }

        private static string ParseStringHeader(Dictionary<string, string> headers, string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : string.Empty;
        }

        private static DateTime ParseDateTimeHeader(Dictionary<string, string> headers, string name)
        {
            string strValue;
            // Missing or unparseable dates become DateTime.MinValue, which the cache index treats
            // as no expiry. Parsed values are converted to UTC so they can be compared with
            // DateTime.UtcNow.
            if (!headers.TryGetValue(name, out strValue)) { return DateTime.MinValue; }
            DateTime value;
            if (!DateTime.TryParse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out value)) { return DateTime.MinValue; }
            return value;
        }
    }
}
