/*
 * Keeps HTTP socket responses on disk, keyed by an action's identifier. Each response has its own
 * file under the persistent data path, named by a hex number from a growing counter. A binary
 * index file records the identifier, number, store time, etag and expiry of each entry.
 * Construction reads the index, drops stale entries, deletes unlisted files and rewrites a compact
 * index. Store then writes files and appends index records on the thread pool. cacheLock guards
 * the dictionary and counter, and indexLock guards the index appends.
 */
using drataVio.models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace drataVio.core.caching
{
    public sealed class SocketHttpCache : SocketHttpCacheInterface
    {
        private const string SOCKET_CACHE_FOLDER = "SocketHttpCache";

        /// <summary>
        /// Holds only entries whose file is fully written; Store removes the old entry first, so
        /// lookups miss until the background write adds the new one.
        /// </summary>
        private readonly Dictionary<string, SocketHttpCacheEntity> cache = new Dictionary<string, SocketHttpCacheEntity>();
        private readonly object cacheLock = new object();
        private readonly object indexLock = new object();

        private const string CACHE_INDEX = "SocketCache";
        /// <summary>
        /// Highest entry number seen so far; after 41 the next file is number 42, named "2A".
        /// </summary>
        private ulong lastCacheIdx = 0;
        private readonly string cacheFolder;

        public SocketHttpCacheEntity TryGetCacheEntity(SocketHttpCacheable cacheable)
        {
            lock (cacheLock)
            {
                SocketHttpCacheEntity entity;
                return cache.TryGetValue(cacheable.GetIdentifier(), out entity) ? entity : null;
            }
        }

        private static bool IsCacheable(SocketConnection.HttpSocketResponse response)
        {
            // A response is kept only with a body, a 2xx or 3xx status other than 304, and an etag
            // or expires header; a 404, or a 200 with neither header, is skipped.
            if (response == null || response.response == null) { return false; }
            if (response.statusCode < 200 || response.statusCode >= 400) { return false; }
            if (response.statusCode == 304) { return false; }
            if (!response.headers.ContainsKey("etag") && !response.headers.ContainsKey("expires")) { return false; }

            return true;
        }

        public void Store(SocketHttpCacheable cacheable, SocketConnection.HttpSocketResponse response, string serializedResponse = null)
        {
            if (!IsCacheable(response)) { return; }
            var identifier = cacheable.GetIdentifier();
            // AbstractAction<T> returns an empty identifier for POST actions, and such an
            // identifier throws here once the response has passed IsCacheable.
            if (string.IsNullOrEmpty(identifier)) { throw new InvalidOperationException("identifier is empty"); }

            ulong storeCacheIdx;
            lock (cacheLock)
            {
                // The old entry is dropped and a fresh number taken under one lock, so two stores
                // never share a file name.
                cache.Remove(identifier);
                storeCacheIdx = ++lastCacheIdx;
            }

            WriteCache(identifier, storeCacheIdx, response, serializedResponse);
        }

        private void WriteCache(string identifier, ulong storeCacheIdx, SocketConnection.HttpSocketResponse response, string serializedResponse)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    var cacheEntity = new SocketHttpCacheEntity(this, storeCacheIdx, response);
                    // Without a pre-serialized string the response object is written as JSON;
                    // otherwise the given text is written as UTF-8. Both paths open with
                    // CreateNew, which fails if the name already exists.
                    if (serializedResponse == null)
                    {
                        cacheEntity.StoreResponse(response);
                    }
                    else
                    {
                        using (var source = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(serializedResponse)))
                        using (var target = OpenEntity(cacheEntity.Name, FileMode.CreateNew))
                        {
                            Utilities.CopyTo(source, target);
                        }
                    }
                    // The file comes first, then the index record, then the dictionary, so a
                    // lookup only finds complete files. cache.Add throws if an entry for this
                    // identifier was added meanwhile, and the catch below logs it.
                    AddToIndex(identifier, cacheEntity);
                    lock (cacheLock)
                    {
                        cache.Add(identifier, cacheEntity);
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("wrongzor - " + e.Message);
                }
            });
        }

        /// <summary>
        /// Private, so callers go through GetCacheService, which turns any exception thrown here
        /// into a dummy cache.
        /// </summary>
        private SocketHttpCache()
        {
            var root = UnityEngine.Application.persistentDataPath;
            if (!Directory.Exists(root)) { Directory.CreateDirectory(root); }
            cacheFolder = Path.Combine(root, SOCKET_CACHE_FOLDER);
            if (!Directory.Exists(cacheFolder)) { Directory.CreateDirectory(cacheFolder); }

            // Reading must come first, because WriteIndex opens with FileMode.Create, truncating
            // the file, and writes only the entries the read kept.
            ReadAndMaintainIndex();
            WriteIndex();
        }

        private Stream OpenIndexFile(FileMode fileMode)
        {
            return new BufferedStream(new FileStream(Path.Combine(cacheFolder, CACHE_INDEX), fileMode));
        }

        private void AddToIndex(string identifier, SocketHttpCacheEntity cacheEntity)
        {
            lock (indexLock)
            {
                using (var file = new BinaryWriter(OpenIndexFile(FileMode.Append)))
                {
                    WriteEntity(file, identifier, cacheEntity);
                }
            }
        }

        /// <summary>
        /// Record layout: identifier, unsigned 64-bit number, lastAccess as Int64, etag, expires as
        /// Int64. ReadAndMaintainIndex reads the fields back in this same order, so any change must
        /// be made in both places.
        /// </summary>
        private static void WriteEntity(BinaryWriter file, string identifier, SocketHttpCacheEntity cacheEntity)
        {
            file.Write(identifier);
            file.Write(cacheEntity.cacheIdx);
            file.Write(cacheEntity.lastAccess.ToBinary());
            file.Write(cacheEntity.etag);
            file.Write(cacheEntity.expires.ToBinary());
        }

        private void ReadAndMaintainIndex()
        {
            var cacheFiles = new HashSet<string>(Directory.GetFiles(cacheFolder).Select(v => Path.GetFileName(v)).Where(v => v != CACHE_INDEX));
            var dtNow = DateTime.UtcNow;
            var olderThanDate = DateTime.UtcNow - TimeSpan.FromDays(7);

            var readCount = -1;

            using (var file = new BinaryReader(OpenIndexFile(FileMode.OpenOrCreate)))
            {
                while (file.BaseStream.Position < file.BaseStream.Length)
                {
                    if (readCount == -1)
                    {
                        // The header is "SC" followed by the app version. A mismatch stops
                        // reading, so the dictionary stays empty and every response file is later
                        // deleted as unlisted.
                        var signature = file.ReadString();
                        if (signature != "SC")
                        {
                            UnityEngine.Debug.LogWarning("wrong signature = " + signature + " <> SC");
                            break;
                        }
                        var version = file.ReadString();
                        if (version != App.APP_VERSION)
                        {
                            break;
                        }
                        ++readCount;
                        continue;
                    }

                    // A record cut short at the end of the file makes these reads throw
                    // EndOfStreamException, which leaves the constructor and yields the dummy
                    // cache.
                    var identifier = file.ReadString();
                    var cacheIdx = file.ReadUInt64();
                    var lastAccess = DateTime.FromBinary(file.ReadInt64());
                    var etag = file.ReadString();
                    var expires = DateTime.FromBinary(file.ReadInt64());
                    ++readCount;
                    // The counter takes the highest number even from records skipped below, so new
                    // names stay above files that may still be waiting for deletion.
                    if (cacheIdx > lastCacheIdx) { lastCacheIdx = cacheIdx; }

                    // Entries stored more than seven days ago are dropped, since lastAccess is set
                    // only when an entry is created. An expired entry is dropped only when it has
                    // no etag, and MinValue means there was no expiry header.
                    if (lastAccess < olderThanDate) { continue; }
                    if (expires < dtNow && expires != DateTime.MinValue && string.IsNullOrEmpty(etag)) { continue; }
                    if (string.IsNullOrEmpty(identifier)) { continue; }
                    // Entries whose file is gone are dropped; file names compare as the uppercase
                    // hex that Name produces.
                    if (!cacheFiles.Contains(cacheIdx.ToString("X"))) { continue; }

                    SocketHttpCacheEntity entity;
                    if (cache.TryGetValue(identifier, out entity))
                    {
                        // Several records for one identifier resolve to the one with the highest
                        // number, which is the most recently stored.
                        if (cacheIdx > entity.cacheIdx) { cache[identifier] = new SocketHttpCacheEntity(this, cacheIdx, lastAccess, etag, expires); }
                    }
                    else { cache.Add(identifier, new SocketHttpCacheEntity(this, cacheIdx, lastAccess, etag, expires)); }
                }
            }

            // Files that no kept entry refers to, including the files of all dropped records, are
            // deleted on the thread pool.
            var unlistedFiles = cacheFiles.Except(cache.Values.Select(v => v.Name)).ToArray();
            if (unlistedFiles.Any())
            {
                DeleteCacheFiles(unlistedFiles);
            }

            UnityEngine.Debug.Log("read " + readCount + " entries, with " + cache.Count + " after maintenance; lastCacheIdx = " + lastCacheIdx);
        }

        private void DeleteCacheFiles(string[] filesToDelete)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                var deletedFiles = new List<string>();
                foreach (var file in filesToDelete)
                {
                    deletedFiles.Add(file);
                    File.Delete(Path.Combine(cacheFolder, file));
                }
                UnityEngine.Debug.Log("Delete delayed - " + string.Join(", ", deletedFiles.ToArray()));
            });
        }

        private void WriteIndex()
        {
            using (var file = new BinaryWriter(OpenIndexFile(FileMode.Create)))
            {
                file.Write("SC");
                file.Write(App.APP_VERSION);
                foreach (var entry in cache)
                {
                    WriteEntity(file, entry.Key, entry.Value);
                }
            }
        }

        private Stream OpenEntity(string name, FileMode fileMode)
        {
            return new BufferedStream(new FileStream(Path.Combine(cacheFolder, name), fileMode));
        }

        public void SaveObjectToCache(string name, SocketConnection.HttpSocketResponse response)
        {
            using (var sw = new StreamWriter(OpenEntity(name, FileMode.CreateNew)))
            {
                JsonHelper.SerializeToStream(sw, response);
            }
        }

        public SocketConnection.HttpSocketResponse ReadObjectFromCache(string name)
        {
            using (var sr = new StreamReader(OpenEntity(name, FileMode.Open)))
            {
                return JsonHelper.DeserializeFromStream<SocketConnection.HttpSocketResponse>(sr);
            }
        }

        public static SocketHttpCacheInterface GetCacheService()
        {
            try
            {
                // Any exception from setting up the folder or reading the index falls back to a
                // cache that stores nothing.
                return new SocketHttpCache();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
                return new SocketHttpCacheDummy();
            }
        }

    }
}
