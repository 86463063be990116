/*
 * Checks the resampling service and the JPEG writer through ResampleUtility's bitmap-array
 * conversions. Each filter runs on a fresh service, and the JPEG quality is set through
 * TemplateConfiguration before every save.
 */
using System.Drawing;
using System.IO;
using DeckDesigner;
using Xunit;

namespace DeckDesigner.Tests
{
    public class ResampleTests : TestSetup
    {
        [Fact]
        public void ResamplingGivesTheSizeKeepsFlatColourAndBlendsAnEdge()
        {
            Bitmap source = Solid(Color.FromArgb(10, 20, 30), 40, 30);
            using (Graphics g = Graphics.FromImage(source))
            {
                // SourceCopy writes the brush's zero alpha directly; blending would leave the
                // right half unchanged.
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.FillRectangle(new SolidBrush(Color.FromArgb(0, 0, 0, 0)), 20, 0, 20, 30);
            }
            foreach (ResamplingFilters filter in new ResamplingFilters[] { ResamplingFilters.Triangle, ResamplingFilters.Lanczos8 })
            {
                ResamplingService service = new ResamplingService();
                service.Filter = filter;
                Bitmap result = ResampleUtility.ConvertArrayToBitmap(
                    service.Resample(ResampleUtility.ConvertBitmapToArray(source), 145, 200));

                Assert.Equal(new Size(145, 200), result.Size);
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), result.GetPixel(5, 100).ToArgb());
                // The edge at x 20 of 40 maps to 72.5 of 145. Column 5 lies deep in the opaque
                // half and column 140 deep in the clear half, while column 72 straddles the edge
                // and must be partly transparent.
                Assert.Equal(0, result.GetPixel(140, 100).A);
                Assert.InRange(result.GetPixel(72, 100).A, 1, 254);
            }
        }

        [Fact]
        public void JpegsAreSavedAtTheVassalQuality()
        {
            Bitmap card = (Bitmap)Card("Combat").GetCardImage(false);
            long[] sizes = new long[2];
            int i = 0;
            foreach (long quality in new long[] { 20, 100 })
            {
                TemplateConfiguration.SetVassalJpegQuality(quality);
                MemoryStream stream = new MemoryStream();
                ResampleUtility.SaveJpeg(card, stream);
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, Image.FromStream(stream).RawFormat.Guid);
                sizes[i++] = stream.Length;
            }
            // Quality 100 must give more than twice the bytes of quality 20, which shows the
            // setting reaches the encoder.
            Assert.True(sizes[0] * 2 < sizes[1]);
        }
    }
}
