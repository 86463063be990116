// Stand-in for the outside PDF-writing library that PDFExporter uses and that no package registry
// serves: a small working replacement written from the exporter's calls, with only the members it
// calls. It writes real PDF objects: each object gets its number when it is made, each Get* call
// returns the object's bytes for the given file offset and records that offset, and
// Utility.CreateXrefTable lists the recorded offsets. A new CatalogDict starts a new document.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace PDFLibrary
{
    public class InvoicePDF
    {
        private static int nextObject = 1;
        private static SortedDictionary<int, long> offsets = new SortedDictionary<int, long>();

        private static int NewObject()
        {
            return nextObject++;
        }

        /// <summary>
        /// The bytes of object num holding body, with its offset recorded for the xref table.
        /// </summary>
        private static byte[] WriteObject(int num, long offset, byte[] body, ref int length)
        {
            offsets[num] = offset;
            byte[] head = Latin1(num + " 0 obj\n");
            byte[] tail = Latin1("\nendobj\n");
            byte[] all = new byte[head.Length + body.Length + tail.Length];
            head.CopyTo(all, 0);
            body.CopyTo(all, head.Length);
            tail.CopyTo(all, head.Length + body.Length);
            length = all.Length;
            return all;
        }

        private static byte[] WriteObject(int num, long offset, string body, ref int length)
        {
            return WriteObject(num, offset, Latin1(body), ref length);
        }

        /// <summary>
        /// A stream object: its dictionary entries, with /Length added, and its data.
        /// </summary>
        private static byte[] WriteStream(int num, long offset, string dict, byte[] data, ref int length)
        {
            byte[] head = Latin1("<< " + dict + " /Length " + data.Length + " >>\nstream\n");
            byte[] tail = Latin1("\nendstream");
            byte[] body = new byte[head.Length + data.Length + tail.Length];
            head.CopyTo(body, 0);
            data.CopyTo(body, head.Length);
            tail.CopyTo(body, head.Length + data.Length);
            return WriteObject(num, offset, body, ref length);
        }

        private static byte[] Latin1(string s)
        {
            return Encoding.GetEncoding("ISO-8859-1").GetBytes(s);
        }

        private static string Text(string s)
        {
            return "(" + (s ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ")";
        }

        public class CatalogDict
        {
            public int objectNum;

            public CatalogDict()
            {
                nextObject = 1;
                offsets.Clear();
                objectNum = NewObject();
            }

            public byte[] GetCatalogDict(int pageTreeNum, long offset, ref int length)
            {
                return WriteObject(objectNum, offset, "<< /Type /Catalog /Pages " + pageTreeNum + " 0 R >>", ref length);
            }
        }

        public class PageTreeDict
        {
            public int objectNum = NewObject();
            private List<int> kids = new List<int>();

            public void AddPage(int pageNum)
            {
                kids.Add(pageNum);
            }

            public byte[] GetPageTree(long offset, ref int length)
            {
                StringBuilder sb = new StringBuilder("<< /Type /Pages /Kids [");
                foreach (int kid in kids)
                {
                    sb.Append(" " + kid + " 0 R");
                }
                sb.Append(" ] /Count " + kids.Count + " >>");
                return WriteObject(objectNum, offset, sb.ToString(), ref length);
            }
        }

        public class FontDict
        {
            public int objectNum = NewObject();
            public string fontName;
            private string baseFont;

            public void CreateFontDict(string name, string font)
            {
                fontName = name;
                baseFont = font;
            }

            public byte[] GetFontDict(long offset, ref int length)
            {
                return WriteObject(objectNum, offset, "<< /Type /Font /Subtype /Type1 /Name /" + fontName +
                    " /BaseFont /" + baseFont + " /Encoding /WinAnsiEncoding >>", ref length);
            }
        }

        public class InfoDict
        {
            public int objectNum = NewObject();
            private string info = "";

            public void SetInfo(string title, string subject, string author, string creator, string producer)
            {
                info = "/Title " + Text(title) + " /Subject " + Text(subject) + " /Author " + Text(author) +
                    " /Creator " + Text(creator) + " /Producer " + Text(producer) +
                    " /CreationDate " + Text("D:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            }

            public byte[] GetInfoDict(long offset, ref int length)
            {
                return WriteObject(objectNum, offset, "<< " + info + " >>", ref length);
            }
        }

        public class PageSize
        {
            public int Width;
            public int Height;
            public int LeftMargin, TopMargin, RightMargin, BottomMargin;

            public PageSize(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }

        public class PageDict
        {
            public int objectNum = NewObject();
            private int parent;
            private PageSize size;
            private int contents;
            private SortedDictionary<string, int> fonts = new SortedDictionary<string, int>();
            private SortedDictionary<string, int> images = new SortedDictionary<string, int>();

            public void CreatePage(int parentNum, PageSize pageSize)
            {
                parent = parentNum;
                size = pageSize;
            }

            public void AddResource(FontDict font, int contentNum)
            {
                fonts[font.fontName] = font.objectNum;
                contents = contentNum;
            }

            public void AddImageResource(string name, ImageDict image, int contentNum)
            {
                images[name] = image.objectNum;
                contents = contentNum;
            }

            /// <summary>
            /// The page's media box is its size; the margins mark its trim box.
            /// </summary>
            public byte[] GetPageDict(long offset, ref int length)
            {
                StringBuilder sb = new StringBuilder("<< /Type /Page /Parent " + parent + " 0 R");
                sb.Append(" /MediaBox [0 0 " + size.Width + " " + size.Height + "]");
                sb.Append(" /TrimBox [" + size.LeftMargin + " " + size.BottomMargin + " " +
                    (size.Width - size.RightMargin) + " " + (size.Height - size.TopMargin) + "]");
                sb.Append(" /Resources << /ProcSet [/PDF /Text /ImageC] /Font <<");
                foreach (KeyValuePair<string, int> font in fonts)
                {
                    sb.Append(" /" + font.Key + " " + font.Value + " 0 R");
                }
                sb.Append(" >> /XObject <<");
                foreach (KeyValuePair<string, int> image in images)
                {
                    sb.Append(" /" + image.Key + " " + image.Value + " 0 R");
                }
                sb.Append(" >> >> /Contents " + contents + " 0 R >>");
                return WriteObject(objectNum, offset, sb.ToString(), ref length);
            }
        }

        public class ContentDict
        {
            public int objectNum = NewObject();
            private StringBuilder stream = new StringBuilder();

            public void SetStream(string s)
            {
                stream.Append(s);
            }

            public byte[] GetContentDict(long offset, ref int length)
            {
                return WriteStream(objectNum, offset, "", Latin1(stream.ToString()), ref length);
            }
        }

        /// <summary>
        /// An image embedded as a JPEG of the given quality; transparent parts become white.
        /// </summary>
        public class ImageDict
        {
            public int objectNum = NewObject();
            public string PDFImageName;
            private long quality;
            private int width;
            private int height;
            private byte[] jpeg = new byte[0];

            public ImageDict(long quality)
            {
                this.quality = quality;
            }

            public void CreateImageDict(string name, Image image)
            {
                PDFImageName = name;
                width = image.Width;
                height = image.Height;
                using (Bitmap flat = new Bitmap(width, height, PixelFormat.Format24bppRgb))
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Graphics g = Graphics.FromImage(flat))
                    {
                        g.Clear(Color.White);
                        g.DrawImage(image, 0, 0, width, height);
                    }
                    ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(),
                        delegate(ImageCodecInfo c) { return c.FormatID == ImageFormat.Jpeg.Guid; });
                    EncoderParameters parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                    flat.Save(ms, codec, parameters);
                    jpeg = ms.ToArray();
                }
            }

            public byte[] GetImageDict(long offset, ref int length)
            {
                return WriteStream(objectNum, offset, "/Type /XObject /Subtype /Image /Name /" + PDFImageName +
                    " /Width " + width + " /Height " + height +
                    " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode", jpeg, ref length);
            }
        }

        public class PageImages
        {
            /// <summary>
            /// Content that draws the named image with its lower left corner at (x, y), w by h
            /// points.
            /// </summary>
            public string ShowImage(string name, int x, int y, int w, int h)
            {
                return "q " + w + " 0 0 " + h + " " + x + " " + y + " cm /" + name + " Do Q\r\n";
            }
        }

        public class Utility
        {
            private long xrefOffset;

            public byte[] GetHeader(string version, ref int length)
            {
                byte[] header = Latin1("%PDF-" + version + "\n%\u00e2\u00e3\u00cf\u00d3\n");
                length = header.Length;
                return header;
            }

            /// <summary>
            /// The cross-reference table of every object made, written at the given offset. An
            /// object made but never written is listed as free.
            /// </summary>
            public byte[] CreateXrefTable(long offset, ref int length)
            {
                xrefOffset = offset;
                StringBuilder sb = new StringBuilder("xref\n0 " + nextObject + "\n0000000000 65535 f \n");
                for (int i = 1; i < nextObject; i++)
                {
                    if (offsets.ContainsKey(i))
                        sb.Append(offsets[i].ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
                    else
                        sb.Append("0000000000 65535 f \n");
                }
                byte[] table = Latin1(sb.ToString());
                length = table.Length;
                return table;
            }

            public byte[] GetTrailer(int catalogNum, int infoNum, ref int length)
            {
                byte[] trailer = Latin1("trailer\n<< /Size " + nextObject + " /Root " + catalogNum + " 0 R /Info " +
                    infoNum + " 0 R >>\nstartxref\n" + xrefOffset + "\n%%EOF\n");
                length = trailer.Length;
                return trailer;
            }
        }
    }
}
