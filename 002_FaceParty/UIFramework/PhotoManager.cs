using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;

namespace UIFramework.Photo
{
    /// <summary>
    /// A photo kept in the app's isolated storage.
    /// </summary>
    public class PhotoFile
    {
        public PhotoFile(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    /// <summary>
    /// The recent photos, newest first, and the one being edited; each change raises PropertyChanged.
    /// </summary>
    public class PhotoManager : INotifyPropertyChanged
    {
        public PhotoManager()
        {
            Photos = new List<PhotoFile>();
        }

        public List<PhotoFile> Photos { get; private set; }

        public PhotoFile EditingPhoto { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Keeps a copy of the photo in storage, first among the recent photos, and edits it.
        /// </summary>
        public void BeginEditNewPhoto(Stream photo)
        {
            var file = new PhotoFile(Guid.NewGuid().ToString("N"));
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var copy = store.CreateFile(file.FileName))
            {
                photo.CopyTo(copy);
            }
            Photos.Insert(0, file);
            BeginEditPhoto(file);
        }

        public void BeginEditPhoto(PhotoFile photo)
        {
            EditingPhoto = photo;
            OnPropertyChanged("EditingPhoto");
        }

        public Stream OpenEditingPhoto()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.OpenFile(EditingPhoto.FileName, FileMode.Open, FileAccess.Read);
        }

        public void DeletePhoto(PhotoFile photo)
        {
            Photos.Remove(photo);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.DeleteFile(photo.FileName);
            OnPropertyChanged("Photos");
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
