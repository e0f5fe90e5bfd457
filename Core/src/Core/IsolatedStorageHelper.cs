/*
 * Wraps the per-application isolated store in static helpers, each of which opens the store, does
 * one file operation and disposes the store again. Save and Load hand the opened stream to caller
 * callbacks, so the file format belongs entirely to the caller. Load returns null for a missing
 * file rather than throwing. DeleteDirectory differs from the rest: it works on a store the caller
 * has already opened and removes a whole directory tree recursively.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace Core
{
    public static class IsolatedStorageHelper
    {
        public static void Save<T>(string fileName, T data, Action<T, Stream> writeAction) where T : class
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(fileName)) store.DeleteFile(fileName);

                var fileDirectory = Path.GetDirectoryName(fileName);

                // A bare name such as settings.dat has an empty directory part, so no directory is
                // created for it.
                if (!string.IsNullOrEmpty(fileDirectory))
                {
                    store.CreateDirectory(fileDirectory);
                }

                using (var stream = store.CreateFile(fileName))
                {
                    // The stream is disposed when writeAction returns or throws; an exception from
                    // writeAction reaches the caller after the old file has already been deleted.
                    writeAction(data, stream);
                }
            }
        }

        /// <summary>
        /// Returns null only when the file does not exist; exceptions from readAction propagate,
        /// and its return value is passed through unchanged.
        /// </summary>
        public static T Load<T>(string fileName, Func<Stream, T> readAction) where T : class
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(fileName))
                {
                    using (var stream = store.OpenFile(fileName, FileMode.Open, FileAccess.Read))
                    {
                        return readAction(stream);
                    }
                }
            }

            return null;
        }

        public static void Delete(string fileName)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(fileName))
                {
                    store.DeleteFile(fileName);
                }
            }
        }

        public static void DeleteDirectory(IsolatedStorageFile fs, string dirName)
        {
            // The pattern matches direct children only, e.g. "Shared" gives "Shared\\*"; the
            // returned names are bare, so each is combined with dirName before use.
            string dirPattern = dirName + "\\*";
            string[] files = fs.GetFileNames(dirPattern);
            foreach (string file in files)
                fs.DeleteFile(Path.Combine(dirName, file));

            string[] dirs = fs.GetDirectoryNames(dirPattern);
            // Subdirectories are emptied and removed first, because the parent directory can only
            // be deleted once it is empty.
            foreach (string dir in dirs)
                DeleteDirectory(fs, Path.Combine(dirName, dir));

            fs.DeleteDirectory(dirName);
        }

        public static bool Exists(string fileName)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(fileName);
            }
        }

        public static long GetAvailableFreeSpace()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.AvailableFreeSpace;
            }
        }

        public static long GetQuota()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.Quota;
            }
        }
    }
}
