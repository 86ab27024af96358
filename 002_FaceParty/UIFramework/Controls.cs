/*
 * Keeps a plain Button subclass and a vertical panel that rebuilds one row per photo each time its
 * list is set. Each row holds an open button and a delete button. Their handlers store the row's
 * photo in SelectedPhoto or DeletePhoto before raising Selected or Deleted, so a handler reads
 * that property to learn which photo was tapped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using UIFramework.Photo;

namespace UIFramework.Controls
{
    /// <summary>
    /// The app's image button: a button with Click.
    /// </summary>
    public class StateImageButton : Button
    {
    }

    /// <summary>
    /// An item for each photo of ItemSource: a tap on it raises Selected, its delete button raises
    /// Deleted.
    /// </summary>
    public class PhotoListPanel : StackPanel
    {
        private IList<PhotoFile> itemSource;

        public IList<PhotoFile> ItemSource
        {
            get { return itemSource; }
            set
            {
                // Rows are built only here: adding to or removing from the list afterwards changes
                // nothing on screen until ItemSource is set again. A null list leaves the field
                // null and the rows cleared before the foreach throws.
                itemSource = value;
                Children.Clear();
                foreach (PhotoFile photo in value)
                    Children.Add(CreateItem(photo));
            }
        }

        /// <summary>
        /// Set by the last tap on an open button and kept afterwards; nothing clears it.
        /// </summary>
        public PhotoFile SelectedPhoto { get; private set; }

        public PhotoFile DeletePhoto { get; private set; }

        public event EventHandler Selected;

        public event EventHandler Deleted;

        private StackPanel CreateItem(PhotoFile photo)
        {
            var open = new Button();
            // Each lambda captures its own photo, so every row reports the photo it was built for.
            open.Click += (sender, e) =>
            {
                SelectedPhoto = photo;
                if (Selected != null)
                    Selected(this, EventArgs.Empty);
            };
            var delete = new Button();
            delete.Click += (sender, e) =>
            {
                DeletePhoto = photo;
                if (Deleted != null)
                    Deleted(this, EventArgs.Empty);
            };
            var item = new StackPanel();
            item.Children.Add(open);
            item.Children.Add(delete);
            return item;
        }
    }
}
