/*
 * Reads and writes one JSON object of type T in Unity's persistent data folder. Load returns null
 * when the file is absent or cannot be parsed. SaveOne writes the named file and deletes every
 * other file that matches the given pattern, so one save remains.
 */
using System;
using System.IO;
using UnityEngine;

namespace drataVio.core
{
    public class FileSerializer<T> where T : class
    {
        public T Load(string file)
        {
            var path = Path.Combine(Application.persistentDataPath, file);
            if (!File.Exists(path)) { return null; }

            try
            {
                using (var reader = new StreamReader(path))
                {
                    return JsonHelper.DeserializeFromStream<T>(reader);
                }
            }
            catch (Exception e)
            {
                // Read and parse errors turn into a warning and a null result, so callers must
                // treat null as having no saved data.
                UnityEngine.Debug.LogWarning("reading " + file + " failed - " + e.Message);
                return null;
            }
        }

        public void SaveOne(string file, string glob, T obj)
        {
            var folder = Application.persistentDataPath;
            Directory.CreateDirectory(folder);
            // Old copies are removed before the write; the target file is skipped here and then
            // overwritten.
            foreach (var other in Directory.GetFiles(folder, glob))
            {
                if (Path.GetFileName(other) != file) { File.Delete(other); }
            }

            using (var writer = new StreamWriter(Path.Combine(folder, file)))
            {
                JsonHelper.SerializeToStream(writer, obj);
            }
        }
    }
}
