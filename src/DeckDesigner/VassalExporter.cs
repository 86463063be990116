/*
 * Packs a deck design into a zip as a VASSAL module extension. ExportDeck builds the extension's
 * XML build file in a StringBuilder while it renders the card back, each card and each character
 * figure to JPEG and adds them under images/ in the zip; the build file goes in last, at the root.
 * The version given to the constructor picks the XML form of each element. Progress goes to an
 * IProgressCallback whose abort flag is checked between steps; a cancel or any error ends in a
 * message box, and the finally block still closes the zip and ends the progress.
 */
using System;
using System.Text;
using System.IO;
using NORTEZA.Progress;
using System.Security;
using System.Drawing;
using System.Drawing.Imaging;

namespace DeckDesigner
{
    class VassalExporter
    {
        /// <summary>
        /// Set by the constructor and read only by ExportDeck.
        /// </summary>
        VassalVersion version;
        string szFile;
        TemplateProperties back;
        TemplateDeckDesign deck;

        public VassalExporter(VassalVersion ver, TemplateProperties bk, TemplateDeckDesign tdd, string file)
        {
            version = ver;
            back = bk;
            deck = tdd;
            szFile = file;
        }

        public void ExportDeck(object status)
        {
            IProgressCallback p = status as IProgressCallback;
            Zip zip = null;
            MemoryStream stream = null;
            try
            {
                // The range counts one step per card design, not per copy; StepTo below gets the
                // index before the increment, so the last report is Cards.Length - 1.
                p.Begin(0, deck.Cards.Length);

                // Any existing file at szFile is deleted by the Zip constructor.
                zip = new Zip(szFile);

                string DeckName = deck.DeckName;
                // Escaped once for XML and reused in every attribute and slot below, so it must
                // not be escaped again; e.g. "A & B" becomes "A &amp; B".
                DeckName = SecurityElement.Escape(DeckName);
                CheckForAbort(p);

                StringBuilder sb = new StringBuilder();
                //xml stuff
                switch (version)
                {
                    case VassalVersion.Vassal2_3:
                        sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                        sb.AppendLine("<VASSAL.build.module.ModuleExtension module=\"SW Epic Duels\" moduleVersion=\"2.1\" vassalVersion=\"2.6.3\" version=\"1.0\">");
                        sb.AppendLine("    <VASSAL.build.module.ExtensionElement target=\"VASSAL.build.module.PrivateMap:Extension Decks 2\">");
                        break;
                    case VassalVersion.Vassal3_2:
                        sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>");
                        sb.AppendLine("<VASSAL.build.module.ModuleExtension anyModule=\"false\" module=\"SW Epic Duels\" moduleVersion=\"3.2\" vassalVersion=\"3.0.2\" version=\"1.0\">");
                        sb.AppendLine("    <VASSAL.build.module.ExtensionElement target=\"VASSAL.build.module.PrivateMap:Extension Decks\">");
                        break;
                }
                Bitmap bmp;
                //Create each deck
                int iDeckX = deck.DeckX;
                int iDeckY = deck.DeckY;
                CheckForAbort(p);

                // One DrawPile holds every card slot; it stays open here and is closed after the
                // card loop. In 2.3 its name gets " Deck" appended, in 3.2 it is the bare deck
                // name.
                switch (version)
                {
                    case VassalVersion.Vassal2_3:
                        sb.AppendLine("        <VASSAL.build.module.map.DrawPile " +
                            "allowMultiple=\"false\" allowSelect=\"false\" color=\"255,255,255\" draw=\"true\" drawFaceUp=\"false\" " +
                            "faceDown=\"Via right-click Menu\" faceDownFormat=\"\" height=\"200\" " +
                            "name=\"" + DeckName + " Deck\" reshufflable=\"true\" reshuffleCommand=\"Send to Game Table\" " +
                            "reshuffleMessage=\"$playerName$ sends " + DeckName + " deck to Game Table\" " +
                            "reshuffleTarget=\"West Deck\" reverseFormat=\"\" reversible=\"false\" shuffle=\"Never\" shuffleFormat=\"\" " +
                            "width=\"150\" x=\"" + iDeckX + "\" y=\"" + iDeckY + "\">");
                        break;
                    case VassalVersion.Vassal3_2:
                        sb.AppendLine("        <VASSAL.build.module.map.DrawPile " +
                            "allowMultiple=\"false\" allowSelect=\"false\" canSave=\"false\" " +
                            "color=\"51,51,255\" countExpressions=\"\" draw=\"true\" drawFaceUp=\"false\" " +
                            "emptyHotkey=\"\" expressionCounting=\"false\" faceDown=\"Via right-click Menu\" " +
                            "faceDownFormat=\"$playerName$ flips card\" height=\"200\" hotkeyOnEmpty=\"false\" maxStack=\"10\" " +
                            "name=\"" + DeckName + "\" reshufflable=\"true\" reshuffleCommand=\"Send to Game Table\" reshuffleHotkey=\"\" " +
                            "reshuffleMessage=\"$playerName$ sends $deckName$ deck to Game Table\" reshuffleTarget=\"Player 1's Deck\" " +
                            "reverseFormat=\"\" reversible=\"false\" selectDisplayProperty=\"$BasicName$\" selectSortProperty=\"\" shuffle=\"Never\" " +
                            "shuffleFormat=\"\" shuffleHotkey=\"\" width=\"150\" x=\"" + iDeckX + "\" y=\"" + iDeckY + "\">");
                        break;
                    default:
                        break;
                }
                CheckForAbort(p);

                //back
                TemplateDeck td = TemplateDeck.GetTemplateDeck();
                string DeckBack = back.GetCardName(td.Back.CardName);
                string safeDeckBack = MakeSafePath(back.Type + " - " + DeckBack + ".jpg");
                DeckBack = System.Security.SecurityElement.Escape(DeckBack);
                CheckForAbort(p);

                // The back image is stored once and referenced by the flip layer of every card
                // slot.
                bmp = CreateVassalImage(back);
                stream = new MemoryStream();
                ResampleUtility.SaveJpeg(bmp, stream);
                bmp.Dispose();
                stream.Close();
                // ToArray still works after the stream is closed, and gives only the image data.
                zip.AddMemory(safeDeckBack, "images", stream.ToArray());
                // Escaped only after the entry is added, so the zip keeps the plain safe name
                // while the slots reference its XML-escaped form.
                safeDeckBack = SecurityElement.Escape(safeDeckBack);
                CheckForAbort(p);

                //rest of cards
                int index = 0;
                // Each design adds s.Count identical slots to the XML but only one image to the
                // zip.
                foreach (TemplateProperties s in deck.Cards)
                {
                    string cName = s.GetStringProperty("Character");
                    string basicName;
                    // Combat cards are named by character plus attack and defend values, e.g.
                    // character "Kira" with 3 and 1 gives "Kira 3_1"; others use their Name
                    // property.
                    if (s.Type == "Combat")
                    {
                        basicName = cName + " " + s.GetStringProperty("Attack") + "_" + s.GetStringProperty("Defend");
                    }
                    else
                    {
                        basicName = s.GetStringProperty("Name");
                    }
                    // E.g. type "Combat" gives "Combat - Kira - Kira 3_1.jpg", which MakeSafePath
                    // turns into "Combat-Kira-Kira3_1.jpg".
                    string c = s.Type + " - " + cName + " - " + basicName + ".jpg";
                    string safeC = MakeSafePath(c);
                    // safeName keeps the unescaped copy for the zip entry, because safeC and
                    // basicName are XML-escaped next.
                    string safeName = safeC;
                    basicName = SecurityElement.Escape(basicName);
                    safeC = SecurityElement.Escape(safeC);
                    for (int i = 0; i < s.Count; i++)
                    {
                        CheckForAbort(p);

                        switch (version)
                        {
                            case VassalVersion.Vassal2_3:
                                // The slot text holds layers split by tabs and fields split by
                                // semicolons, ending with the card image and its name; the image
                                // name must match the zip entry.
                                sb.AppendLine("            <VASSAL.build.widget.CardSlot " +
                                    "entryName=\"" + basicName + "\" height=\"0\" width=\"0\">" +
                                    "+/null/obs;70,130;" + safeDeckBack + ";Flip card;Gnull;" + DeckName + " Card" + "\t" +
                                    "piece;;;" + safeC + ";" + SafeCardName(basicName) + "/null\t" +
                                    "null;0;0</VASSAL.build.widget.CardSlot>");
                                break;
                            case VassalVersion.Vassal3_2:
                                // The 3.2 form adds a report layer before the flip layer; a comma
                                // inside a field value is written as "\,", as in "70\,130".
                                sb.AppendLine("            <VASSAL.build.widget.CardSlot " +
                                    "entryName=\"" + basicName + "\" height=\"0\" width=\"0\">" +
                                    "+/null/report;70\\,130;$playerName$ ($playerSide$) flips $newPieceName$ *;;;" +
                                    "Flip Card (No Edit Necessary)\t" +
                                    "obs;70,130;" + safeDeckBack + ";Flip Card;Gnull;" + DeckName + ";player:\\" + "\t" +
                                    "piece;;;" + safeC + ";" + SafeCardName(basicName) + "/-1\t" +
                                    "null\\" + "\t" +
                                    "null;0;0</VASSAL.build.widget.CardSlot>");
                                break;
                            default:
                                break;
                        }
                    }
                    bmp = CreateVassalImage(s);
                    stream = new MemoryStream();
                    ResampleUtility.SaveJpeg(bmp, stream);
                    bmp.Dispose();
                    stream.Close();
                    zip.AddMemory(safeName, "images", stream.ToArray());
                    p.StepTo(index++);
                }
                CheckForAbort(p);

                // Closes the DrawPile and its ExtensionElement opened before the cards; each
                // character below gets its own ExtensionElement.
                sb.AppendLine("        </VASSAL.build.module.map.DrawPile>");
                sb.AppendLine("    </VASSAL.build.module.ExtensionElement>");

                for (int i = 0; i < deck.Characters.Length; i++)
                {
                    CheckForAbort(p);

                    TemplateProperties tp = deck.Characters[i];
                    string cName = tp.GetStringProperty("Character");
                    string hp = tp.GetStringProperty("Hitpoints");
                    // E.g. character "Kira" gives the entry "Figure-Kira.jpg".
                    string pieceImage = MakeSafePath("Figure - " + cName + ".jpg");
                    cName = System.Security.SecurityElement.Escape(cName);

                    bmp = CreateVassalPiece(tp);
                    stream = new MemoryStream();
                    ResampleUtility.SaveJpeg(bmp, stream);
                    bmp.Dispose();
                    stream.Close();
                    zip.AddMemory(pieceImage, "images", stream.ToArray());
                    pieceImage = SecurityElement.Escape(pieceImage);

                    // Font size of the hit point label layer in both versions.
                    int fontInc = 18;

                    switch (version)
                    {
                        case VassalVersion.Vassal2_3:
                            sb.AppendLine("    <VASSAL.build.module.ExtensionElement target=\"VASSAL.build.module.PieceWindow" +
                                "/VASSAL.build.widget.TabWidget/VASSAL.build.widget.ListWidget:Extension\">");
                            // The label format ends with the fixed Hitpoints total, e.g. "10"
                            // gives "$pieceName$ ($label$\/10)", with the slash escaped as
                            // SafeCardName does.
                            sb.AppendLine("        <VASSAL.build.widget.PieceSlot entryName=\"" + cName + "\" " +
                                "height=\"85\" width=\"85\">" +
                                "+/null/label;72,130;Change HP;" + fontInc + ";255,255,255;0,0,0;b;0;l;0;b;l;" +
                                "$pieceName$ ($label$\\/" + hp + ");Dialog;0;0" + "\t" +
                                "prototype;Figures\\" + "\t" +
                                "piece;;;" + pieceImage + ";" + cName + "/" + hp + "\t" +
                                "\\" + "\t" +
                                "null;0;0</VASSAL.build.widget.PieceSlot>");
                            break;
                        case VassalVersion.Vassal3_2:
                            // 3.2 targets the Figures piece window and a list named "Extensions"
                            // rather than "Extension".
                            sb.AppendLine("    <VASSAL.build.module.ExtensionElement target=\"VASSAL.build.module.PieceWindow" +
                                ":Figures" +
                                "/VASSAL.build.widget.TabWidget/VASSAL.build.widget.ListWidget:Extensions\">");
                            sb.AppendLine("        <VASSAL.build.widget.PieceSlot entryName=\"" + cName + "\" " +
                                "height=\"0\" width=\"0\">" +
                                "+/null/label;72,130;Change HP;" + fontInc + ";;" + "0,0,0;" +
                                "c;20;c;-20;c;c;$pieceName$ ($label$\\/" + hp + ");Dialog;0;0;" + "TextLabel" + "\t" +
                                "prototype;Figures\\" + "\t" +
                                "piece;;;" + pieceImage + ";" + cName + "/" + hp + "\t" +
                                "\\" + "\t" +
                                "null;0;0</VASSAL.build.widget.PieceSlot>");
                            break;
                        default:
                            break;
                    }

                    sb.AppendLine("    </VASSAL.build.module.ExtensionElement>");
                }
                CheckForAbort(p);

                //Random character
                if (version == VassalVersion.Vassal2_3)
                {
                    sb.AppendLine("    <VASSAL.build.module.ExtensionElement target=\"VASSAL.build.module.PrivateMap:ED Decks" +
                        "/VASSAL.build.module.map.DrawPile:Random Character Deck\">");
                    sb.AppendLine("        <VASSAL.build.widget.CardSlot entryName=\"" + DeckName + "\" height=\"0\" width=\"0\">" +
                        "+/null/obs;70,130;RandomCharacterBack.jpg;Face down;Gplaincardback.jpg;" + DeckName + ";player:" + "\t" +
                        "label;;;12;255,255,255;0,0,0;c;0;c;0;c;c;$pieceName$ ($label$);Dialog;0;0;TextLabel" + "\\" + "\t" +
                        "piece;;;" + safeDeckBack + ";" + DeckName + "/null" + "\t" +
                        DeckName + "\\" + "\t" +
                        "null;0;0</VASSAL.build.widget.CardSlot>");
                    sb.AppendLine("    </VASSAL.build.module.ExtensionElement>");
                }
                CheckForAbort(p);

                sb.AppendLine("</VASSAL.build.module.ModuleExtension>");
                CheckForAbort(p);



                string x = sb.ToString();
                // Encoded as the UTF-8 that the XML declares, so names keep every letter.
                UTF8Encoding encoder = new UTF8Encoding();
                byte[] buf = encoder.GetBytes(x);
                // The build file is the only entry at the zip root; zip.Close then writes the
                // file.
                zip.AddMemory("buildFile", buf);
                zip.Close();
                CheckForAbort(p);
            }
            catch (Exception ex)
            {
                // Errors and a cancel from CheckForAbort both land here and are shown to the user
                // instead of being rethrown.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            finally
            {
                // Closing here saves the zip even after a failure or cancel, keeping whatever
                // entries were added; errors are swallowed, including when zip or stream was never
                // created.
                try
                {
                    zip.Close();
                }
                catch { }
                try
                {
                    stream.Close();
                }
                catch { }
                if(p != null)
                    p.End();
            }
        }

        void CheckForAbort(IProgressCallback callback)
        {
            // Throws a plain Exception so that ExportDeck's catch shows "Export cancelled.".
            if (callback.IsAborting)
                throw new Exception("Export cancelled.");
        }

        /// <summary>
        /// In the slot text a name is followed by "/" and a value, so a slash inside it is written
        /// as "\/"; e.g. "A/B" becomes "A\/B".
        /// </summary>
        private static string SafeCardName(string name)
        {
            return name.Replace("/", "\\/");
        }

        private static Bitmap CreateVassalPiece(TemplateProperties card)
        {
            Image picture = null;
            ImageChoice ic = card.GetImageProperty("Piece Image");
            // A value of 0 or less means no custom picture and a plain white piece; otherwise it
            // is a 1-based index into DesignerMain.TheImageList.
            if (ic.iImage > 0)//using custom image
            {
                ImageListItem imageItem = DesignerMain.TheImageList[ic.iImage - 1] as ImageListItem;
                // Works on a clone so disposing it below leaves the image list's picture intact.
                picture = (imageItem.image.Clone() as System.Drawing.Image);
            }
            int width = 80;
            int height = 80;
            Bitmap bmp = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(bmp);
            g.FillRectangle(System.Drawing.Brushes.White, 0, 0, width, height);
            if (picture != null)
            {
                // Fits the picture into 80 by 80 keeping its shape: a wide picture gets width 80,
                // others height 80, then it is centred. E.g. 160 by 100 scales by 0.5 to 80 by 50,
                // drawn at (0, 15).
                double xScale = width / (double)picture.Width;
                double yScale = height / (double)picture.Height;
                if (picture.Width > picture.Height)
                    height = (int)(picture.Height * xScale);
                else
                    width = (int)(picture.Width * yScale);
                g.DrawImage(picture, new RectangleF((80 - width) / 2, (80 - height) / 2, width, height), new RectangleF(0, 0, picture.Width, picture.Height), GraphicsUnit.Pixel);
                picture.Dispose();
            }
            g.Dispose();
            return bmp;
        }

        private static Bitmap CreateVassalImage(TemplateProperties card)
        {
            // The card image is resampled with a triangle filter to a fixed 145 by 200, close to
            // the 218 by 300 proportions of CardConverter.iWidth and iHeight.
            Image picture = card.GetCardImage(false);

            int width = 145;
            int height = 200;
            ResamplingService resamplingService = new ResamplingService();
            resamplingService.Filter = ResamplingFilters.Triangle;
            ushort[][,] source = ResampleUtility.ConvertBitmapToArray((Bitmap)picture);
            picture.Dispose();
            ushort[][,] result = resamplingService.Resample(source, width, height);
            Bitmap bmp = ResampleUtility.ConvertArrayToBitmap(result);
            return bmp;
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars lists with an underscore, then
        /// removes every space; e.g. "a/b c.jpg" becomes "a_bc.jpg".
        /// </summary>
        static string MakeSafePath(string szName)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            string[] pieces = szName.Split(invalid);
            string szNew = string.Join("_", pieces);
            pieces = szNew.Split(' ');
            szNew = string.Join("", pieces);
            return szNew;
        }
    }
}
