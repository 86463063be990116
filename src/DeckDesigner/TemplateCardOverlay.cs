using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DeckDesigner
{
    /// <summary>
    /// The template layer of a card: its images and the items it draws beneath the cut, kept out
    /// of the cutout. Where it draws nothing it is transparent, so the card design beneath shows.
    /// </summary>
    public class TemplateCardOverlay : UserControl
    {
        private TemplateProperties props = null;
        /// <summary>
        /// Pictures loaded from files beside the template, by path, so each file is read once.
        /// </summary>
        private static Dictionary<string, Image> files = new Dictionary<string, Image>();

        public TemplateCardOverlay()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
            this.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Gets/sets the card whose template layer is painted.
        /// </summary>
        public TemplateProperties Properties
        {
            get { return this.props; }
            set
            {
                this.props = value;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.props == null)
                return;

            // Mono does not clip a child control to its parent's Region, so what lies outside the
            // card's outline is painted in the colour behind the card.
            if (this.Parent != null && this.Parent.Region != null && this.Parent.Parent != null)
            {
                Region outside = new Region(this.ClientRectangle);
                outside.Exclude(this.Parent.Region);
                SolidBrush brush = new SolidBrush(this.Parent.Parent.BackColor);
                e.Graphics.FillRegion(brush, outside);
                brush.Dispose();
                e.Graphics.SetClip(this.Parent.Region, CombineMode.Intersect);
            }

            TemplateDeck deck = TemplateDeck.GetTemplateDeck();
            TemplateFace face = deck.GetSelectedFace(this.props);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.SetClip(GetCutoutRegion(deck, this.props, this.Width, this.Height), CombineMode.Intersect);
            DrawOverlay(deck, face, this.props, face, e.Graphics, false);
        }

        /// <summary>
        /// The card rectangle less the cutout shapes of the card's face and subtype that show.
        /// </summary>
        public static Region GetCutoutRegion(TemplateDeck deck, TemplateProperties props, int width, int height)
        {
            Region region = new Region(new Rectangle(0, 0, width, height));
            TemplateFace face = deck.GetSelectedFace(props);
            TemplateSubtype subtype = deck.GetSelectedSubtype(props);
            List<TemplateShape> cutout = new List<TemplateShape>(face.Cutout);
            if (subtype != null)
            {
                cutout.AddRange(subtype.Cutout);
            }
            foreach (TemplateShape shape in cutout)
            {
                if (IsShown(props, shape.Show))
                {
                    region.Exclude(GetPath(shape));
                }
            }
            return region;
        }

        /// <summary>
        /// Draws the template layer: background images, the face's and then the subtype's items
        /// that lie beneath the cut, and the foreground and overlay images on top. A draft leaves
        /// the images out. Pictures take their image lists from pictureFace.
        /// </summary>
        public static void DrawOverlay(TemplateDeck deck, TemplateFace face, TemplateProperties props,
            TemplateFace pictureFace, Graphics g, bool draft)
        {
            TemplateSubtype subtype = deck.GetSelectedSubtype(props);
            Rectangle card = new Rectangle(0, 0, CardConverter.iWidth, CardConverter.iHeight);
            List<Image> back = new List<Image>();
            List<Image> fore = new List<Image>();
            back.Add(face.BackImage);
            fore.Add(face.ForeImage);
            List<DrawCollection> collections = new List<DrawCollection>(face.DrawCollections);
            if (subtype != null)
            {
                back.Add(subtype.BackImage);
                fore.Add(subtype.ForeImage);
                fore.Add(subtype.OverlayImage);
                collections.AddRange(subtype.DrawCollections);
            }

            if (!draft)
            {
                DrawImages(g, back, card);
            }
            foreach (DrawCollection collection in collections)
            {
                if (collection is PictureCollection)
                {
                    DrawPictures(g, false, pictureFace, props, ((PictureCollection)collection).Pictures);
                }
                else if (collection is AutotextCollection)
                {
                    DrawAutotexts(g, false, props, ((AutotextCollection)collection).AutoTexts);
                }
                else if (collection is ShapeCollection)
                {
                    DrawShapes(g, false, props, ((ShapeCollection)collection).Draw);
                }
            }
            if (!draft)
            {
                DrawImages(g, fore, card);
            }
        }

        private static void DrawImages(Graphics g, List<Image> images, Rectangle card)
        {
            foreach (Image img in images)
            {
                if (img != null)
                {
                    g.DrawImage(img, card);
                }
            }
        }

        /// <summary>
        /// Draws the pictures on the given side of the cut that show. A picture is fitted into its
        /// Bounds keeping its shape, or stretched over them, then turned about their centre.
        /// </summary>
        public static void DrawPictures(Graphics g, bool overCut, TemplateFace face, TemplateProperties props, List<TemplatePicture> pictures)
        {
            foreach (TemplatePicture picture in pictures)
            {
                if (picture.OverCut != overCut || !IsShown(props, picture.Show))
                    continue;
                Image img = GetPictureSource(face, props, picture.Source);
                if (img == null)
                    continue;

                Rectangle from = picture.UseFrom ? picture.From : new Rectangle(0, 0, img.Width, img.Height);
                RectangleF bounds = picture.Bounds;
                if (picture.Bounds.IsEmpty)
                {
                    bounds = new RectangleF(0, 0, from.Width, from.Height);
                }
                else if (!picture.Stretch)
                {
                    float scale = Math.Min(bounds.Width / from.Width, bounds.Height / from.Height);
                    bounds = new RectangleF(bounds.X + (bounds.Width - from.Width * scale) / 2,
                        bounds.Y + (bounds.Height - from.Height * scale) / 2,
                        from.Width * scale, from.Height * scale);
                }

                GraphicsState state = g.Save();
                if (picture.Crop != null)
                {
                    GraphicsPath crop = new GraphicsPath();
                    crop.AddPolygon(picture.Crop);
                    g.SetClip(crop, CombineMode.Intersect);
                }
                float cx = bounds.X + bounds.Width / 2;
                float cy = bounds.Y + bounds.Height / 2;
                g.TranslateTransform(cx, cy);
                g.RotateTransform(picture.Rotate);
                if (picture.Flip)
                {
                    g.ScaleTransform(-1, 1);
                }
                g.TranslateTransform(-cx, -cy);

                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix33 = picture.Transparency;
                ImageAttributes attributes = new ImageAttributes();
                attributes.SetColorMatrix(matrix);
                g.DrawImage(img, Rectangle.Round(bounds), from.X, from.Y, from.Width, from.Height, GraphicsUnit.Pixel, attributes);
                attributes.Dispose();
                g.Restore(state);
            }
        }

        /// <summary>
        /// A picture's source is the chosen image of an image-list property of the face, the image
        /// chosen for an image property, or else a file beside the template.
        /// </summary>
        private static Image GetPictureSource(TemplateFace face, TemplateProperties props, string source)
        {
            if (source == null)
                return null;
            TemplateImageList list = FindProperty(face, source) as TemplateImageList;
            if (list != null)
            {
                return list.Images.GetValueAt(props.GetImageListProperty(source)).Image;
            }
            if (props.Images.ContainsKey(source))
            {
                int index = props.Images[source].iImage;
                if (index > 0 && index <= DesignerMain.TheImageList.Count)
                {
                    return ((ImageListItem)DesignerMain.TheImageList[index - 1]).image;
                }
                return null;
            }

            string file = Path.GetDirectoryName(TemplateDeck.GetTemplateDeck().FileName) +
                Path.DirectorySeparatorChar + GetDisplayString(props, source, face);
            if (!files.ContainsKey(file))
            {
                files[file] = File.Exists(file) ? new Bitmap(file) : null;
            }
            return files[file];
        }

        /// <summary>
        /// Draws the texts on the given side of the cut that show, in their font, colour and
        /// alignment within Position. Modifiers: Upper and Lower change the case, Underline and
        /// Strikeout the font, and Shrink makes the font smaller until the text fits. Glow draws a
        /// halo of that width in a contrasting colour beneath the text; Rotate turns the text a
        /// half turn about the card's centre.
        /// </summary>
        public static void DrawAutotexts(Graphics g, bool overCut, TemplateProperties props, List<TemplateText> texts)
        {
            foreach (TemplateText text in texts)
            {
                if (text.OverCut != overCut || !IsShown(props, text.Show))
                    continue;

                string label = GetDisplayString(props, text.Label, null);
                string[] pos = GetDisplayString(props, text.Position, null).Split(',');
                RectangleF bounds = new RectangleF(ParseFloat(pos[0]), ParseFloat(pos[1]), ParseFloat(pos[2]), ParseFloat(pos[3]));
                Color color = GetColor(props, text.Color);
                Font font = text.Font.ToFont(props);
                bool shrink = false;
                foreach (string modifier in text.Modifiers)
                {
                    switch (modifier)
                    {
                        case "Upper":
                            label = label.ToUpper();
                            break;
                        case "Lower":
                            label = label.ToLower();
                            break;
                        case "Underline":
                            font = new Font(font, font.Style | FontStyle.Underline);
                            break;
                        case "Strikeout":
                            font = new Font(font, font.Style | FontStyle.Strikeout);
                            break;
                        case "Shrink":
                            shrink = true;
                            break;
                    }
                }

                StringFormat format = new StringFormat();
                format.Alignment = text.Alignment;
                format.LineAlignment = text.LineAlignment;
                while (shrink && font.Size > 4 && g.MeasureString(label, font, (int)bounds.Width, format).Height > bounds.Height)
                {
                    font = new Font(font.FontFamily, font.Size - 0.5f, font.Style);
                }

                GraphicsState state = g.Save();
                if (text.Rotate)
                {
                    g.TranslateTransform(CardConverter.iWidth, CardConverter.iHeight);
                    g.RotateTransform(180);
                }
                if (text.Glow > 0)
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddString(label, font.FontFamily, (int)font.Style, g.DpiY * font.SizeInPoints / 72, bounds, format);
                    Pen pen = new Pen(color.GetBrightness() > 0.5f ? Color.Black : Color.White, text.Glow * 2);
                    pen.LineJoin = LineJoin.Round;
                    g.DrawPath(pen, path);
                    pen.Dispose();
                }
                SolidBrush brush = new SolidBrush(color);
                g.DrawString(label, font, brush, bounds, format);
                brush.Dispose();
                font.Dispose();
                g.Restore(state);
            }
        }

        /// <summary>
        /// Draws the shapes on the given side of the cut that show: lines in Color; other shapes
        /// filled with Color when Fill and outlined in Border when Outline. Transparency 0 is
        /// opaque and 255 invisible.
        /// </summary>
        public static void DrawShapes(Graphics g, bool overCut, TemplateProperties props, List<TemplateShape> shapes)
        {
            foreach (TemplateShape shape in shapes)
            {
                if (shape.OverCut != overCut || !IsShown(props, shape.Show))
                    continue;

                int alpha = 255 - shape.Transparency;
                GraphicsPath path = GetPath(shape);
                if (shape.Fill && !(shape is TemplateLine))
                {
                    SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, GetColor(props, shape.Color)));
                    g.FillPath(brush, path);
                    brush.Dispose();
                }
                if (shape.Outline || shape is TemplateLine)
                {
                    string border = shape is TemplateLine ? shape.Color : shape.Border;
                    Pen pen = new Pen(Color.FromArgb(alpha, GetColor(props, border)), shape.Thickness);
                    g.DrawPath(pen, path);
                    pen.Dispose();
                }
                path.Dispose();
            }
        }

        private static GraphicsPath GetPath(TemplateShape shape)
        {
            GraphicsPath path = new GraphicsPath();
            if (shape is TemplateRectangle)
            {
                TemplateRectangle r = (TemplateRectangle)shape;
                path.AddRectangle(new Rectangle(r.X, r.Y, r.Width, r.Height));
            }
            else if (shape is TemplateOval)
            {
                TemplateOval o = (TemplateOval)shape;
                path.AddEllipse(o.X, o.Y, o.Width, o.Height);
            }
            else if (shape is TemplateLine)
            {
                TemplateLine l = (TemplateLine)shape;
                path.AddLine(l.X1, l.Y1, l.X2, l.Y2);
            }
            else if (shape is TemplatePolygon)
            {
                path.AddPolygon(((TemplatePolygon)shape).Points);
            }
            else if (shape is TemplatePolyRectangle)
            {
                path.AddRectangles(((TemplatePolyRectangle)shape).Rectangles);
            }
            return path;
        }

        /// <summary>
        /// Fills the ${Name} placeholders of the text with this card's values: strings, the chosen
        /// text of enums, the chosen key of image lists, and booleans. Enums and image lists are
        /// looked up on the given face, or on the card's own face when none is given. A name the
        /// card does not hold stays as it is.
        /// </summary>
        public static string GetDisplayString(TemplateProperties props, string text, TemplateFace face)
        {
            if (text.IndexOf("${") < 0)
                return text;
            if (face == null)
            {
                face = TemplateDeck.GetTemplateDeck().GetSelectedFace(props);
            }

            string s = text;
            foreach (string name in props.Strings.Keys)
            {
                s = s.Replace("${" + name + "}", props.Strings[name]);
            }
            foreach (string name in props.Enums.Keys)
            {
                TemplateEnum e = FindProperty(face, name) as TemplateEnum;
                int i = props.Enums[name];
                if (e != null && i >= 0 && i < e.Choices.Count)
                {
                    s = s.Replace("${" + name + "}", e.Choices[i]);
                }
            }
            foreach (string name in props.Lists.Keys)
            {
                TemplateImageList list = FindProperty(face, name) as TemplateImageList;
                if (list != null)
                {
                    s = s.Replace("${" + name + "}", list.Images.GetKeyAt(props.Lists[name]));
                }
            }
            foreach (string name in props.Booleans.Keys)
            {
                s = s.Replace("${" + name + "}", props.Booleans[name].ToString());
            }
            return s;
        }

        /// <summary>
        /// Finds a property of the face or of one of its subtypes by name, or null.
        /// </summary>
        private static TemplateProperty FindProperty(TemplateFace face, string name)
        {
            List<TemplateProperty> all = new List<TemplateProperty>(face.Properties);
            foreach (TemplateSubtype subtype in face.Subtypes)
            {
                all.AddRange(subtype.Properties);
            }
            foreach (TemplateProperty p in all)
            {
                if (p.Name == name)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// An item shows when its Show text, placeholders filled, reads true.
        /// </summary>
        private static bool IsShown(TemplateProperties props, string show)
        {
            bool shown;
            return bool.TryParse(GetDisplayString(props, show, null).Trim(), out shown) && shown;
        }

        /// <summary>
        /// A colour is a name or "R,G,B", or a placeholder of a colour property.
        /// </summary>
        private static Color GetColor(TemplateProperties props, string color)
        {
            return new SerializableColor(props.GetCardName(color)).GetColor();
        }

        private static float ParseFloat(string value)
        {
            return float.Parse(value.Trim(), CultureInfo.InvariantCulture);
        }
    }
}
