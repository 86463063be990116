/*
 * A list-view row that carries an Image next to its display name, with one sub-item naming the
 * image format. Clone builds a new row from the name, the same Image reference and the format
 * text, so the copy and the original share one Image object.
 */
using System;

using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;

namespace DeckDesigner
{
    public class ImageListItem : ListViewItem
    {
        /// <summary>
        /// Set by every constructor; from-file rows load it from disk, and the other two take the
        /// caller's Image as given.
        /// </summary>
        public Image image = null;

        public ImageListItem(string name)
        {
            Text = Path.GetFileName(name);
            image = Image.FromFile(name);
        }

        public ImageListItem(string name, Image img)
        {
            Text = name;
            image = img;

            // RawFormat is compared against GIF, BMP and PNG in turn, and any other format, TIFF
            // included, is labelled "JPG".
            ImageFormat format = image.RawFormat;

            if (format.Equals(ImageFormat.Gif))
            {
                SubItems.Add("GIF");
            }
            else if (format.Equals(ImageFormat.Bmp))
            {
                SubItems.Add("BMP");
            }
            else if (format.Equals(ImageFormat.Png))
            {
                SubItems.Add("PNG");
            }
            else
            {
                SubItems.Add("JPG");
            }
        }

        public ImageListItem(string name, Image img, string format)
        {
            Text = name;
            image = img;
            SubItems.Add(format);
        }

        public override object Clone()
        {
            // SubItems[1] is the format column added by the two image-taking constructors; the
            // clone reuses its text instead of checking the format again.
            ListViewItem c = new ImageListItem(Text, image, SubItems[1].Text);
            return c;
        }
    }
}
