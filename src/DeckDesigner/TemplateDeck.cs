/*
 * Loads a card-deck template from an XML file into a list of faces, a back face, a damage face and
 * ordered categories, and hands out one shared instance that is built on first use.
 * GetTemplateDeck creates a new TemplateProperties before it builds the deck, because
 * ReadProperties writes each property's default into that object while the file is parsed. Parsing
 * runs from the constructor into ReadTemplateFace and from there into ReadShapes, GetXmlText,
 * GetXmlPicture and ReadProperties, and every image path is resolved against the template file's
 * folder. Static maps record each property name's display order and category. The first value
 * written for a name is kept, and the maps are not cleared when the deck is reset. GetSelectedFace
 * and GetSelectedSubtype turn a type name into something to draw, and fall back to the first entry
 * when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.IO;

namespace DeckDesigner
{
    public class TemplateDeck
    {
        /// <summary>
        /// Path of the template XML. Its directory is the base for every Background, Foreground,
        /// Overlay and ImageList image, and the path is also passed to each TemplateFont.
        /// </summary>
        public string FileName = "";

        /// <summary>
        /// Stays 0 when the template has no RoundCorners element.
        /// </summary>
        public int CornerRadius = 0;
        /// <summary>
        /// Faces in file order. Faces[0] is what GetSelectedFace returns when no type matches.
        /// </summary>
        public List<TemplateFace> Faces = new List<TemplateFace>();

        public TemplateFace Back = new TemplateFace();

        public List<CategoryOrder> Categories = new List<CategoryOrder>();

        /// <summary>
        /// Builds the shared deck and its TemplateProperties on the first call and returns the same
        /// deck until ResetTemplateDeck clears it.
        /// </summary>
        public static TemplateDeck GetTemplateDeck()
        {
            if (templateDeck == null)
            {
                // Must be assigned before the constructor runs, since ReadProperties registers
                // defaults into templateProps during parsing.
                templateProps = new TemplateProperties();
                // Clears a "Back" type on the new properties, so GetSelectedFace(props) goes
                // through the normal type lookup instead of returning the back face.
                if (templateProps.Type == "Back")
                {
                    templateProps.Type = "";
                }

                String szTemplate = TemplateConfiguration.GetSelectedTemplate();

                // For selected template "Classic" in directory "Templates", the path is
                // Templates/Classic/Classic.xml, using the platform separator.
                String szTemplateFile = TemplateConfiguration.GetTemplateDirectory() +
                                        Path.DirectorySeparatorChar + szTemplate + Path.DirectorySeparatorChar +
                                        szTemplate + ".xml";
                templateDeck = new TemplateDeck(szTemplateFile);
                // Shown once the deck is kept, so that what draws meanwhile doesn't load it again.
                if (templateDeck.loadError != null)
                    System.Windows.Forms.MessageBox.Show("The template " + szTemplateFile + " could not be loaded: " + templateDeck.loadError);
            }
            return templateDeck;
        }

        /// <summary>
        /// Returns -1 for a property that had no order attribute in any face read so far.
        /// </summary>
        public static int GetPropertyOrder(string name)
        {
            if (propOrder.ContainsKey(name))
            {
                return propOrder[name];
            }
            return -1;
        }

        /// <summary>
        /// Finds the category recorded for the property, then returns the first CategoryOrder in
        /// the deck with that name. Returns null when the property has no category or its category
        /// is not listed under Categories. This call can trigger loading the deck.
        /// </summary>
        public static CategoryOrder GetPropertyCategory(string name)
        {
            if (propCategory.ContainsKey(name))
            {
                string cat = propCategory[name];
                TemplateDeck deck = GetTemplateDeck();
                foreach (CategoryOrder c in deck.Categories)
                {
                    if (c.Category == cat)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the first order seen. If two faces both give "Cost" an order, the one read first
        /// wins.
        /// </summary>
        public static void SetPropertyOrder(string name, int order)
        {
            if (!propOrder.ContainsKey(name))
            {
                propOrder.Add(name, order);
            }
        }

        /// <summary>
        /// Keeps the first category seen for a name, the same way SetPropertyOrder does.
        /// </summary>
        public static void SetPropertyCategory(string name, string cat)
        {
            if (!propCategory.ContainsKey(name))
            {
                propCategory.Add(name, cat);
            }
        }

        /// <summary>
        /// Only the deck is dropped. The old TemplateProperties stays until the next
        /// GetTemplateDeck replaces it, and the order and category maps keep their entries.
        /// </summary>
        public static void ResetTemplateDeck()
        {
            templateDeck = null;
        }

        /// <summary>
        /// A null templateProps means no deck has been built yet, so building one also creates the
        /// properties.
        /// </summary>
        public static TemplateProperties GetTemplateProperties()
        {
            if (templateProps == null)
            {
                GetTemplateDeck();
            }
            return templateProps;
        }


        /// <summary>
        /// Static and filled during parsing. Because they are never cleared, names from earlier
        /// loads still answer after a reset.
        /// </summary>
        private static Dictionary<string, int> propOrder = new Dictionary<string, int>();
        private static Dictionary<string, string> propCategory = new Dictionary<string, string>();

        private static TemplateDeck templateDeck = null;

        private static TemplateProperties templateProps = null;

        /// <summary>
        /// Like Back, this is replaced by the parsed DamageTemplate, and GetSelectedFace("Damage")
        /// returns it before searching Faces.
        /// </summary>
        public TemplateFace Damage = new TemplateFace();

        /// <summary>
        /// Holds only the exception message. Null means every section parsed without throwing.
        /// </summary>
        private string loadError = null;

        /// <summary>
        /// Any failure while loading is kept for GetTemplateDeck to show. The deck keeps whatever was
        /// read before the failure, and every field after it stays at its initial value. For
        /// example, a missing DamageTemplate makes ReadTemplateFace throw on null, and Damage
        /// remains an empty TemplateFace.
        /// </summary>
        public TemplateDeck(string szTemplateFile)
        {
            FileName = szTemplateFile;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(FileName);

                // A missing DeckTemplate root makes node null, so the next lookup throws and the
                // error is stored in loadError.
                XmlNode node = doc.SelectSingleNode("DeckTemplate");

                // Load Rounded Corner Size
                XmlNode rnode = node.SelectSingleNode("RoundCorners");
                if (rnode != null)
                {
                    // A non-integer value throws and stops the load here, so Faces, Back and
                    // Damage keep their initial values.
                    CornerRadius = int.Parse(rnode.InnerText);
                }

                // FaceTemplates is required, since faces is used without a null check. Each Face
                // child becomes one TemplateFace.
                XmlNode faces = node.SelectSingleNode("FaceTemplates");
                XmlNodeList faceList = faces.SelectNodes("Face");
                foreach (XmlNode face in faceList)
                {
                    TemplateFace tFace = ReadTemplateFace(face);
                    Faces.Add(tFace);
                }

                // Categories is optional. Each Category needs Name and Order children (see
                // ReadCategory).
                XmlNode cats = node.SelectSingleNode("Categories");
                if (cats != null)
                {
                    XmlNodeList catList = cats.SelectNodes("Category");
                    foreach (XmlNode cat in catList)
                    {
                        CategoryOrder c = ReadCategory(cat);
                        Categories.Add(c);
                    }
                }

                // Back is read after the faces and categories, so a failure here still leaves
                // Faces and Categories filled in.
                XmlNode back = node.SelectSingleNode("BackTemplate");
                TemplateFace backFace = ReadTemplateFace(back);
                Back = backFace;

                XmlNode damage = node.SelectSingleNode("DamageTemplate");
                TemplateFace damageFace = ReadTemplateFace(damage);
                Damage = damageFace;
            }
            catch (Exception ex)
            {
                loadError = ex.Message;
            }
        }

        /// <summary>
        /// Both Name and Order are required. A missing element or a non-integer Order throws, and
        /// the constructor catches it.
        /// </summary>
        private CategoryOrder ReadCategory(XmlNode cat)
        {
            XmlNode nCat = cat.SelectSingleNode("Name");
            XmlNode nOrder = cat.SelectSingleNode("Order");

            CategoryOrder c = new CategoryOrder(nCat.InnerText, int.Parse(nOrder.InnerText));
            return c;
        }

        /// <summary>
        /// Turns one face element into a TemplateFace: its layered draw collections, Type,
        /// CardName, optional TypeName, cutout, images, properties and subtypes. Subtypes repeat
        /// the same layering with their own images and properties.
        /// </summary>
        private TemplateFace ReadTemplateFace(XmlNode face)
        {
            TemplateFace tFace = new TemplateFace();

            //
            //  Get All the sub-Shapes
            //  First we split the Xml can get the proper items in the proper order
            //
            XmlNodeList drawEntries = face.SelectNodes("Draw | AutoTexts | Pictures");
            // The union XPath returns matches in document order, so layers keep the file's
            // interleaving. For example, Draw, AutoTexts, Draw gives three collections in that
            // order.
            foreach (XmlNode e in drawEntries)
            {
                if (e.Name == "Draw")
                {
                    ShapeCollection collection = new ShapeCollection();
                    ReadShapes(e, collection.Draw);
                    tFace.DrawCollections.Add(collection);
                }
                else if (e.Name == "AutoTexts")
                {
                    AutotextCollection collection = new AutotextCollection();
                    XmlNodeList txtList = e.SelectNodes("AutoText");
                    foreach (XmlNode txt in txtList)
                    {
                        TemplateText tText = GetXmlText(txt);
                        collection.AutoTexts.Add(tText);
                    }
                    tFace.DrawCollections.Add(collection);
                }
                else if (e.Name == "Pictures")
                {
                    PictureCollection collection = new PictureCollection();
                    XmlNodeList pictList = e.SelectNodes("Picture");
                    foreach (XmlNode pict in pictList)
                    {
                        TemplatePicture tPict = GetXmlPicture(pict);
                        collection.Pictures.Add(tPict);
                    }
                    tFace.DrawCollections.Add(collection);
                }
            }

            XmlNode types = face.SelectSingleNode("Type");
            // Type is required and is set before ReadProperties runs, because ReadProperties uses
            // face.Type as the key for registering properties.
            tFace.Type = types.InnerText;

            XmlNode names = face.SelectSingleNode("CardName");
            tFace.CardName = names.InnerText;

            XmlNode tnames = face.SelectSingleNode("TypeName");
            if (tnames != null)
            {
                tFace.TypeName = tnames.InnerText;
            }

            XmlNode cutNode = face.SelectSingleNode("Cutout");
            // ReadShapes returns at once on a null node, so a face without Cutout gets an empty
            // cutout list.
            ReadShapes(cutNode, tFace.Cutout);

            XmlNode userImage = face.SelectSingleNode("UserImage");
            if (userImage != null)
            {
                tFace.UserImage = Boolean.Parse(userImage.InnerText);
            }

            // Image names are relative to the template file's folder. A file that is missing or
            // not an image makes the Bitmap constructor throw, which ends the load.
            String szDirectory = Path.GetDirectoryName(FileName);
            XmlNode backImage = face.SelectSingleNode("Background");
            if (backImage != null)
            {
                tFace.BackImage = new Bitmap(szDirectory + Path.DirectorySeparatorChar + backImage.InnerText);
            }
            XmlNode foreImage = face.SelectSingleNode("Foreground");
            if (foreImage != null)
            {
                tFace.ForeImage = new Bitmap(szDirectory + Path.DirectorySeparatorChar + foreImage.InnerText);
            }


            XmlNode properties = face.SelectSingleNode("Properties");
            if (properties != null)
            {
                XmlNodeList names2 = properties.SelectNodes("Property");
                // "All" registers these as face-wide properties, while subtype properties below
                // are registered under the subtype's Type.
                ReadProperties(tFace, "All", names2, tFace.Properties);
            }

            XmlNode subtypes = face.SelectSingleNode("Subtypes");
            if (subtypes != null)
            {
                XmlNodeList subtypeList = subtypes.SelectNodes("Subtype");
                foreach (XmlNode subtype in subtypeList)
                {
                    // Each Subtype is parsed like a face, but also accepts an Overlay image and
                    // has no CardName or TypeName.
                    TemplateSubtype tSubtype = new TemplateSubtype();

                    //
                    //  Get all the sub elements again
                    //
                    XmlNodeList drawEntries2 = subtype.SelectNodes("Draw | AutoTexts | Pictures");
                    foreach (XmlNode e in drawEntries2)
                    {
                        if (e.Name == "Draw")
                        {
                            ShapeCollection collection = new ShapeCollection();
                            ReadShapes(e, collection.Draw);
                            tSubtype.DrawCollections.Add(collection);
                        }
                        else if (e.Name == "AutoTexts")
                        {
                            AutotextCollection collection = new AutotextCollection();
                            XmlNodeList txtList = e.SelectNodes("AutoText");
                            foreach (XmlNode txt in txtList)
                            {
                                TemplateText tText = GetXmlText(txt);
                                collection.AutoTexts.Add(tText);
                            }
                            tSubtype.DrawCollections.Add(collection);
                        }
                        else if (e.Name == "Pictures")
                        {
                            PictureCollection collection = new PictureCollection();
                            XmlNodeList pictList = e.SelectNodes("Picture");
                            foreach (XmlNode pict in pictList)
                            {
                                TemplatePicture tPict = GetXmlPicture(pict);
                                collection.Pictures.Add(tPict);
                            }
                            tSubtype.DrawCollections.Add(collection);
                        }
                    }

                    // Required, and set before ReadProperties so the subtype's properties are
                    // registered under this Type.
                    tSubtype.Type = subtype.SelectSingleNode("Type").InnerText;

                    XmlNode bImage = subtype.SelectSingleNode("Background");
                    if (bImage != null)
                    {
                        tSubtype.BackImage = new Bitmap(szDirectory + Path.DirectorySeparatorChar + bImage.InnerText);
                    }
                    XmlNode fImage = subtype.SelectSingleNode("Foreground");
                    if (fImage != null)
                    {
                        tSubtype.ForeImage = new Bitmap(szDirectory + Path.DirectorySeparatorChar + fImage.InnerText);
                    }
                    XmlNode oImage = subtype.SelectSingleNode("Overlay");
                    if (oImage != null)
                    {
                        tSubtype.OverlayImage = new Bitmap(szDirectory + Path.DirectorySeparatorChar + oImage.InnerText);
                    }

                    XmlNode cNode = subtype.SelectSingleNode("Cutout");
                    ReadShapes(cNode, tSubtype.Cutout);

                    XmlNode subProperties = subtype.SelectSingleNode("Properties");
                    if (subProperties != null)
                    {
                        XmlNodeList names2 = subProperties.SelectNodes("Property");
                        // tFace is passed so that subtype properties are keyed by both the parent
                        // face's Type and this subtype's Type.
                        ReadProperties(tFace, tSubtype.Type, names2, tSubtype.Properties);
                    }

                    tFace.Subtypes.Add(tSubtype);
                }
            }

            return tFace;
        }

        /// <summary>
        /// Adds one TemplateShape for each recognised child element of node, in document order.
        /// Children with other names, including comments and text, fall through the switch and are
        /// skipped.
        /// </summary>
        private void ReadShapes(XmlNode node, List<TemplateShape> list)
        {
            if (node == null)
                return;

            foreach (XmlNode child in node.ChildNodes)
            {
                TemplateShape shape = null;
                switch (child.Name)
                {
                    case "Rectangle":
                        XmlNode bounds = child.SelectSingleNode("Bounds");
                        string[] pos = bounds.InnerText.Split(',');
                        // Bounds must hold at least four comma-separated integers; fewer or
                        // non-numeric values throw.
                        shape = new TemplateRectangle(int.Parse(pos[0]), int.Parse(pos[1]), int.Parse(pos[2]), int.Parse(pos[3]));
                        break;
                    case "Line":
                        XmlNodeList bounds2 = child.SelectNodes("Point");
                        // Only the first two Point children are used, as start and end. Fewer than
                        // two throws.
                        string[] pos2 = bounds2[0].InnerText.Split(',');
                        string[] pos3 = bounds2[1].InnerText.Split(',');
                        shape = new TemplateLine(int.Parse(pos2[0]), int.Parse(pos2[1]),
                                             int.Parse(pos3[0]), int.Parse(pos3[1]));
                        break;
                    case "Oval":
                        XmlNode bounds3 = child.SelectSingleNode("Bounds");
                        string[] pos4 = bounds3.InnerText.Split(',');
                        shape = new TemplateOval(int.Parse(pos4[0]), int.Parse(pos4[1]), int.Parse(pos4[2]), int.Parse(pos4[3]));
                        break;
                    case "Polygon":
                        // Offsets default to 0 and Rotate to false when their elements are absent.
                        int xoffset = 0;
                        int yoffset = 0;
                        bool rotate = false;

                        XmlNode xoffsetNode = child.SelectSingleNode("XOffset");
                        if (xoffsetNode != null)
                            xoffset = int.Parse(xoffsetNode.InnerText);
                        XmlNode yoffsetNode = child.SelectSingleNode("YOffset");
                        if (yoffsetNode != null)
                            yoffset = int.Parse(yoffsetNode.InnerText);
                        XmlNode rotateNode = child.SelectSingleNode("Rotate");
                        if (rotateNode != null)
                            rotate = Boolean.Parse(rotateNode.InnerText);


                        XmlNodeList bounds4 = child.SelectNodes("Point");
                        Point[] polyPts = new Point[bounds4.Count];
                        for (int i = 0; i < bounds4.Count; i++)
                        {
                            string[] polyPos = bounds4[i].InnerText.Split(',');
                            // The offset is added before any rotation. For example, "10,20" with
                            // XOffset 5 becomes (15,20).
                            polyPts[i] = new Point(int.Parse(polyPos[0]) + xoffset, int.Parse(polyPos[1]) + yoffset);
                            if (rotate)
                            {
                                // A half turn around (109,150). For example, (109,160) maps to
                                // (109,140).
                                polyPts[i] = Rotate(polyPts[i], new Point(109, 150), Math.PI);
                            }
                        }
                        shape = new TemplatePolygon(polyPts);
                        break;
                    case "PolyRectangle":
                        // Each Bounds child becomes one rectangle, in document order; the shape
                        // has as many rectangles as there are Bounds elements.
                        XmlNodeList bounds5 = child.SelectNodes("Bounds");
                        Rectangle[] polyRs = new Rectangle[bounds5.Count];
                        for (int i = 0; i < bounds5.Count; i++)
                        {
                            string[] polyPos = bounds5[i].InnerText.Split(',');
                            polyRs[i] = new Rectangle(int.Parse(polyPos[0]),
                                                                int.Parse(polyPos[1]),
                                                                int.Parse(polyPos[2]),
                                                                int.Parse(polyPos[3]));
                        }
                        shape = new TemplatePolyRectangle(polyRs);
                        break;
                }

                // Settings shared by every shape kind. Each one is changed only when its element
                // is present; otherwise the shape keeps its own default.
                if (shape != null)
                {
                    XmlNode show = child.SelectSingleNode("Show");
                    if (show != null)
                    {
                        shape.Show = show.InnerText;
                    }

                    XmlNode fill = child.SelectSingleNode("Fill");
                    if (fill != null)
                    {
                        shape.Fill = Boolean.Parse(fill.InnerText);
                    }

                    XmlNode outline = child.SelectSingleNode("Outline");
                    if (outline != null)
                    {
                        shape.Outline = Boolean.Parse(outline.InnerText);
                    }

                    XmlNode overCut = child.SelectSingleNode("OverCut");
                    if (overCut != null)
                    {
                        shape.OverCut = Boolean.Parse(overCut.InnerText);
                    }

                    XmlNode thick = child.SelectSingleNode("Thickness");
                    if (thick != null)
                    {
                        shape.Thickness = int.Parse(thick.InnerText);
                    }

                    XmlNode trans = child.SelectSingleNode("Transparency");
                    if (trans != null)
                    {
                        shape.Transparency = int.Parse(trans.InnerText);
                    }

                    XmlNode color = child.SelectSingleNode("Color");
                    if (color != null)
                    {
                        shape.Color = color.InnerText;
                    }

                    XmlNode border = child.SelectSingleNode("Border");
                    if (border != null)
                    {
                        shape.Border = border.InnerText;
                    }

                    list.Add(shape);
                }
            }
        }

        //
        //  Rotate a point about a given origin by a given angle.
        //
        private Point Rotate(Point point, Point origin, double angle)
        {
            // The standard 2D rotation about origin. The (int) cast truncates toward zero, so
            // fractional results lose their fraction.
            int x = origin.X + (int)((point.X - origin.X) * Math.Cos(angle) - (point.Y - origin.Y) * Math.Sin(angle));
            int y = origin.Y + (int)((point.X - origin.X) * Math.Sin(angle) + (point.Y - origin.Y) * Math.Cos(angle));
            return new Point(x, y);
        }

        /// <summary>
        /// Builds one TemplateText. TextFont, Bounds, TextValue and TextColor are required, and
        /// Bounds is kept as the raw string, not parsed.
        /// </summary>
        private TemplateText GetXmlText(XmlNode node)
        {
            TemplateText tText = new TemplateText();

            XmlNode fNode = node.SelectSingleNode("TextFont");
            tText.Font = GetXmlFont(fNode);
            tText.Position = node.SelectSingleNode("Bounds").InnerText;
            tText.Label = node.SelectSingleNode("TextValue").InnerText;
            tText.Color = node.SelectSingleNode("TextColor").InnerText;

            // Rotate and OverCut are set to false explicitly when absent, while Glow and the
            // alignments keep the object's own defaults.
            XmlNode rNode = node.SelectSingleNode("Rotate");
            if (rNode != null)
            {
                tText.Rotate = Boolean.Parse(rNode.InnerText);
            }
            else
            {
                tText.Rotate = false;
            }

            XmlNode ocNode = node.SelectSingleNode("OverCut");
            if (ocNode != null)
            {
                tText.OverCut = Boolean.Parse(ocNode.InnerText);
            }
            else
            {
                tText.OverCut = false;
            }

            XmlNode glNode = node.SelectSingleNode("Glow");
            if (glNode != null)
            {
                tText.Glow = int.Parse(glNode.InnerText);
            }

            XmlNode aNode = node.SelectSingleNode("Alignment");
            if (aNode != null)
            {
                // "Right" maps to Far, "Center" to Center, and any other text, such as "Left", to
                // Near.
                switch (aNode.InnerText)
                {
                    case "Right":
                        tText.Alignment = StringAlignment.Far;
                        break;
                    case "Center":
                        tText.Alignment = StringAlignment.Center;
                        break;
                    default:
                        tText.Alignment = StringAlignment.Near;
                        break;
                }
            }
            XmlNode alNode = node.SelectSingleNode("LineAlignment");
            if (alNode != null)
            {
                switch (alNode.InnerText)
                {
                    case "Bottom":
                        tText.LineAlignment = StringAlignment.Far;
                        break;
                    case "Center":
                        tText.LineAlignment = StringAlignment.Center;
                        break;
                    default:
                        tText.LineAlignment = StringAlignment.Near;
                        break;
                }
            }

            // Lets nail down the modifers, if any
            XmlNodeList modList = node.SelectNodes("Modifier");
            // Every Modifier child is kept in document order; with none the list is left as it
            // was.
            foreach (XmlNode mod in modList)
            {
                tText.Modifiers.Add(mod.InnerText);
            }

            XmlNode showNode = node.SelectSingleNode("Show");
            if (showNode != null)
            {
                tText.Show = showNode.InnerText;
            }

            return tText;
        }


        /// <summary>
        /// FontSize is passed on as text and not parsed here. FontSize, FontStyle and FontName are
        /// all required.
        /// </summary>
        private TemplateFont GetXmlFont(XmlNode node)
        {
            String szSize = node.SelectSingleNode("FontSize").InnerText;

            FontStyle nStyle = FontStyle.Regular;
            // An unrecognised style such as "BoldItalic" stays Regular.
            switch (node.SelectSingleNode("FontStyle").InnerText)
            {
                case "Regular":
                    nStyle = FontStyle.Regular;
                    break;
                case "Bold":
                    nStyle = FontStyle.Bold;
                    break;
                case "Italic":
                    nStyle = FontStyle.Italic;
                    break;
            }

            String szFontName = node.SelectSingleNode("FontName").InnerText;

            // The template file path goes to TemplateFont along with the font details.
            TemplateFont tFont = new TemplateFont(FileName, szFontName, szSize, nStyle);
            return tFont;
        }

        /// <summary>
        /// Builds one TemplatePicture. Every child element is optional, and only From, Crop and
        /// Rotate take special handling.
        /// </summary>
        private TemplatePicture GetXmlPicture(XmlNode node)
        {
            TemplatePicture picture = new TemplatePicture();

            XmlNode nSource = node.SelectSingleNode("Source");
            if (nSource != null)
            {
                picture.Source = nSource.InnerText;
            }

            XmlNode nFrom = node.SelectSingleNode("From");
            if (nFrom != null)
            {
                string[] from = nFrom.InnerText.Split(',');
                picture.From = new Rectangle(int.Parse(from[0]),int.Parse(from[1]),int.Parse(from[2]),int.Parse(from[3]));
                // UseFrom records whether From was given, so a From of all zeros can still be told
                // apart from no From at all.
                picture.UseFrom = true;
            }
            else
            {
                picture.UseFrom = false;
            }

            XmlNode nCrop = node.SelectSingleNode("Crop");
            if (nCrop != null)
            {
                XmlNodeList pointNodes = nCrop.SelectNodes("Point");
                // A Crop element with no Point children leaves picture.Crop as it was. Crop is set
                // to null only when the whole element is missing.
                if ((pointNodes != null) && (pointNodes.Count > 0))
                {
                    picture.Crop = new Point[pointNodes.Count];
                    for (int i = 0; i < pointNodes.Count; i++)
                    {
                        string[] points = pointNodes[i].InnerText.Split(',');
                        picture.Crop[i] = new Point(int.Parse(points[0]), int.Parse(points[1]));
                    }
                }
            }
            else
            {
                picture.Crop = null;
            }

            XmlNode nBounds = node.SelectSingleNode("Bounds");
            if (nBounds != null)
            {
                string[] bounds = nBounds.InnerText.Split(',');
                picture.Bounds = new Rectangle(int.Parse(bounds[0]), int.Parse(bounds[1]), int.Parse(bounds[2]), int.Parse(bounds[3]));
            }

            XmlNode nRotate = node.SelectSingleNode("Rotate");
            if (nRotate != null)
            {
                // "true" means 180 degrees and "false" means 0; any other text is read as a degree
                // count, so "90" gives 90.
                if (nRotate.InnerText.Trim() == "true")
                {
                    picture.Rotate = 180;
                }
                else if (nRotate.InnerText.Trim() == "false")
                {
                    picture.Rotate = 0;
                }
                else
                {
                    picture.Rotate = int.Parse(nRotate.InnerText);
                }
            }

            XmlNode nFlip = node.SelectSingleNode("Flip");
            if (nFlip != null)
            {
                picture.Flip = bool.Parse(nFlip.InnerText);
            }

            XmlNode nOverCut = node.SelectSingleNode("OverCut");
            if (nOverCut != null)
            {
                picture.OverCut = bool.Parse(nOverCut.InnerText);
            }

            XmlNode nStretch = node.SelectSingleNode("Stretch");
            if (nStretch != null)
            {
                picture.Stretch = bool.Parse(nStretch.InnerText);
            }

            XmlNode nShow = node.SelectSingleNode("Show");
            if( nShow != null )
            {
                picture.Show = nShow.InnerText;
            }

            XmlNode nTrans = node.SelectSingleNode("Transparency");
            if( nTrans != null )
            {
                // Scales 0–255 to 0–1. For example, 255 gives 1.0 and 128 gives about 0.502.
                picture.Transparency = (int.Parse(nTrans.InnerText) + 0.0f)/255.0f;
            }

            return picture;
        }

        /// <summary>
        /// For each Property node, adds an entry to properties and registers a default in
        /// templateProps under the face Type, szType and the name. It then records any order and
        /// category. The type attribute picks Color, Image, ImageList, Enum, Boolean or, for a
        /// missing or other value, plain text.
        /// </summary>
        private void ReadProperties(TemplateFace face, string szType, XmlNodeList propFaces, List<TemplateProperty> properties)
        {
            String szFace = face.Type;
            foreach (XmlNode node in propFaces)
            {
                // The default name is the node's full InnerText. ImageList and Enum replace it
                // with their Name child, since their InnerText also includes the text of their
                // Image or Choice children.
                String szName = node.InnerText;
                XmlAttribute Type = node.Attributes["type"];
                XmlAttribute Default = node.Attributes["default"];
                XmlAttribute order = node.Attributes["order"];
                XmlAttribute category = node.Attributes["category"];
                XmlAttribute catorder = node.Attributes["catorder"];

                if ((Type != null) && Type.Value.Equals("Color"))
                {
                    properties.Add(new TemplateProperty(szName));
                    if (Default != null)
                    {
                        // The default is a color name resolved by Color.FromName, for example
                        // "Red"; black is used when no default is given.
                        templateProps.AddProperty(szFace, szType, szName, Color.FromName(Default.Value));
                    }
                    else
                    {
                        templateProps.AddProperty(szFace, szType, szName, Color.Black);
                    }
                }
                else if ((Type != null) && Type.Value.Equals("Image"))
                {
                    properties.Add(new TemplateProperty(szName));
                    // Image properties start at index 0 with "None" and ignore any default
                    // attribute.
                    ImageChoice img = new ImageChoice();
                    img.iImage = 0;
                    img.szImage = "None";
                    templateProps.AddProperty(szFace, szType, szName, img);
                }
                else if ((Type != null) && Type.Value.Equals("ImageList"))
                {
                    String szDirectory = Path.GetDirectoryName(FileName);
                    XmlNode nName = node.SelectSingleNode("Name");
                    if (nName != null)
                    {
                        szName = nName.InnerText;
                        // The selection index starts at 0. Image elements without a src attribute
                        // are skipped, and the key is each Image node's text.
                        templateProps.AddPropertyImageList(szFace, szType, szName, 0);

                        XmlNodeList imageList = node.SelectNodes("Image");
                        OrderedDictionary<string, TemplateImageListImage> imgList = new OrderedDictionary<string, TemplateImageListImage>();
                        foreach (XmlNode nImage in imageList)
                        {
                            XmlAttribute image = nImage.Attributes["src"];
                            if( image != null )
                            {
                                Bitmap img = new Bitmap(szDirectory + Path.DirectorySeparatorChar + image.Value);
                                imgList.Add(nImage.InnerText, new TemplateImageListImage(image.Value, img));
                            }
                        }

                        // Without a Name child, nothing is added for an ImageList or Enum node,
                        // but order and category below are still recorded under the InnerText
                        // name.
                        properties.Add(new TemplateImageList(szName, imgList));
                    }
                }
                else if ((Type != null) && Type.Value.Equals("Enum"))
                {
                    XmlNode nName = node.SelectSingleNode("Name");
                    if (nName != null)
                    {
                        szName = nName.InnerText;
                        // Starts at choice 0; the choices keep document order.
                        templateProps.AddPropertyEnum(szFace, szType, szName, 0);

                        XmlNodeList enums = node.SelectNodes("Choice");
                        List<string> eList = new List<string>();
                        foreach (XmlNode nEnum in enums)
                        {
                            eList.Add(nEnum.InnerText);
                        }

                        properties.Add(new TemplateEnum(szName, eList));
                    }
                }
                else if ((Type != null) && Type.Value.Equals("Boolean"))
                {
                    properties.Add(new TemplateProperty(szName));
                    if (Default != null)
                    {
                        // Boolean.Parse accepts "true" or "false" in any case; other text throws
                        // and ends the load.
                        templateProps.AddProperty(szFace, szType, szName, Boolean.Parse(Default.Value));
                    }
                    else
                    {
                        templateProps.AddProperty(szFace, szType, szName, false);
                    }

                }
                else
                {
                    properties.Add(new TemplateProperty(szName));
                    if (Default != null)
                    {
                        templateProps.AddProperty(szFace, szType, szName, Default.Value);
                    }
                    else
                    {
                        templateProps.AddProperty(szFace, szType, szName, "");
                    }
                }

                // Done for every property type. Since SetPropertyOrder and SetPropertyCategory
                // keep the first value, a name defined in several faces takes its order and
                // category from the face read first.
                if (order != null)
                {
                    SetPropertyOrder(szName, int.Parse(order.Value));
                }
                if (category != null)
                {
                    SetPropertyCategory(szName, category.Value);
                }

            }
        }

        //
        //  Goes through the list of configured faces and finds the right one
        //  based on input.  This defaults to general if none match.
        //
        public TemplateFace GetSelectedFace(String type)
        {
            // Lookup order: "Damage" goes straight to Damage, then the first face with a matching
            // Type, then Back, then Faces[0]. Null comes back only when nothing matched and there
            // are no faces.
            if (type == "Damage")
            {
                return Damage;
            }

            foreach (TemplateFace face in Faces)
            {
                if (face.Type.Equals(type))
                {
                    return face;
                }
            }

            if ((Back != null) && Back.Type.Equals(type))
            {
                return Back;
            }

            if (Faces.Count > 0)
            {
                return Faces[0];
            }
            return null;
        }

        //
        //  This version also takes into account the setting of type in TemplateProperties.
        //
        public TemplateFace GetSelectedFace(TemplateProperties props)
        {
            // "Back" and "Damage" go straight to those faces; any other type uses the string
            // lookup and its Faces[0] fallback.
            TemplateFace face = null;
            if (props.Type == "Back")
            {
                face = Back;
            }
            else if (props.Type == "Damage")
            {
                face = Damage;
            }
            else
            {
                face = GetSelectedFace(props.Type);
            }
            // Passes the resolved face's Type back to props, so after a fallback props names the
            // face actually returned.
            props.SetFace(face.Type);
            return face;
        }

        /// <summary>
        /// Returns the subtype of the selected face whose Type equals props.Subtype. If none
        /// matches, it uses the first subtype and writes its Type back to props, and returns null
        /// only when the face has no subtypes.
        /// </summary>
        public TemplateSubtype GetSelectedSubtype(TemplateProperties props)
        {
            TemplateFace face = GetSelectedFace(props);
            foreach (TemplateSubtype subtype in face.Subtypes)
            {
                if (subtype.Type.Equals(props.Subtype))
                {
                    return subtype;
                }
            }

            if (face.Subtypes.Count > 0)
            {
                props.SetSubtype(face.Subtypes[0].Type);
                return face.Subtypes[0];
            }

            return null;
        }
    }
}
