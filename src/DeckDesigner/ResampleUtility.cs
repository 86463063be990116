/*
 * Carries image data between GDI+ bitmaps and the per-channel sample planes that
 * ResamplingService.Resample takes and returns, and writes images as JPEG. ConvertBitmapToArray
 * locks the bitmap as 32-bit ARGB, copies its rows into a packed byte buffer, then splits each
 * pixel into separate red, green, blue and alpha planes indexed [x, y]. ConvertArrayToBitmap runs
 * the same path backwards, clamping each sample to 255 before packing it. SaveJpeg finds the
 * installed JPEG encoder and encodes with the quality TemplateConfiguration gives.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace DeckDesigner
{
    /// <summary>
    /// Moves images between bitmaps and the channel planes ResamplingService works on, and saves
    /// JPEGs at the configured quality.
    /// </summary>
    public class ResampleUtility
    {
        /// <summary>
        /// Returns the planes red, green, blue and alpha, each plane[x, y] with samples 0..255.
        /// </summary>
        public static ushort[][,] ConvertBitmapToArray(Bitmap bmp)
        {
            int w = bmp.Width;
            int h = bmp.Height;
            byte[] data = new byte[w * h * 4];
            // Asking LockBits for Format32bppArgb makes GDI+ present the pixels in that format
            // whatever the bitmap's own format, so the byte layout used below holds for any source
            // bitmap.
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < h; y++)
            {
                // Rows are copied one at a time, each starting at Scan0 plus y times Stride, so
                // the code never relies on Stride equalling w * 4. The buffer itself is packed,
                // with row y starting at y * w * 4.
                Marshal.Copy(new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), data, y * w * 4, w * 4);
            }
            bmp.UnlockBits(bd);

            ushort[][,] planes = new ushort[4][,];
            for (int c = 0; c < 4; c++)
            {
                planes[c] = new ushort[w, h];
            }
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Format32bppArgb keeps each pixel in memory as blue, green, red, alpha, so i
                    // + 2 is red and i is blue. Pixel (1, 2) of a 3-wide image starts at (2 * 3 +
                    // 1) * 4 = 28.
                    int i = (y * w + x) * 4;
                    planes[0][x, y] = data[i + 2];
                    planes[1][x, y] = data[i + 1];
                    planes[2][x, y] = data[i];
                    planes[3][x, y] = data[i + 3];
                }
            }
            return planes;
        }

        public static Bitmap ConvertArrayToBitmap(ushort[][,] planes)
        {
            // Width and height come from the red plane alone, so the other three planes must be at
            // least as large.
            int w = planes[0].GetLength(0);
            int h = planes[0].GetLength(1);
            byte[] data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int i = (y * w + x) * 4;
                    // Resampled samples can exceed 255, so they are clamped before the byte cast
                    // and saturate instead of wrapping: 300 gives 255, not 44.
                    data[i + 2] = (byte)Math.Min(255, (int)planes[0][x, y]);
                    data[i + 1] = (byte)Math.Min(255, (int)planes[1][x, y]);
                    data[i] = (byte)Math.Min(255, (int)planes[2][x, y]);
                    data[i + 3] = (byte)Math.Min(255, (int)planes[3][x, y]);
                }
            }

            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < h; y++)
            {
                Marshal.Copy(data, y * w * 4, new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), w * 4);
            }
            bmp.UnlockBits(bd);
            return bmp;
        }

        /// <summary>
        /// Saves the image as a JPEG at the VASSAL image quality of the options.
        /// </summary>
        public static void SaveJpeg(Image img, Stream stream)
        {
            ImageCodecInfo jpeg = null;
            // Keeps the last installed encoder whose format is JPEG. If none matches, jpeg is
            // still null when it is passed to Save.
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == ImageFormat.Jpeg.Guid)
                {
                    jpeg = codec;
                }
            }
            EncoderParameters parameters = new EncoderParameters(1);
            // The quality is fetched from TemplateConfiguration on every call rather than held
            // here.
            parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, TemplateConfiguration.GetVassalJpegQuality());
            img.Save(stream, jpeg, parameters);
        }
    }
}
