/*
 * Loads and saves the recent-photo list as one isolated-storage file name per line. Load builds a
 * fresh PhotoManager and adds, in file order, each listed name whose file still exists. Save
 * rewrites the list from PhotoManager.Photos in their current order, so the order survives a
 * restart.
 */
using System.IO;
using System.IO.IsolatedStorage;
using UIFramework.Photo;

namespace UIFramework.Framework
{
    /// <summary>
    /// The app's state kept in isolated storage across starts: the recent photos, newest first, one
    /// file name a line.
    /// </summary>
    public class Persistence
    {
        private const string FileName = "Persistence.txt";

        public PhotoManager PhotoManager { get; private set; }

        public static Persistence Load()
        {
            var persistence = new Persistence { PhotoManager = new PhotoManager() };
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return persistence;
                using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open, FileAccess.Read)))
                {
                    string name;
                    while ((name = reader.ReadLine()) != null)
                    {
                        // A name whose file is gone is skipped, so the next Save drops it from the
                        // list.
                        if (store.FileExists(name))
                            persistence.PhotoManager.Photos.Add(new PhotoFile(name));
                    }
                }
            }
            return persistence;
        }

        public void Save()
        {
            // CreateFile replaces any earlier list; an empty Photos writes an empty file, which
            // Load reads as no photos.
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile(FileName)))
            {
                foreach (PhotoFile photo in PhotoManager.Photos)
                    writer.WriteLine(photo.FileName);
            }
        }
    }
}
