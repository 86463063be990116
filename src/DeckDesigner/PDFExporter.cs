/*
 * Renders a deck design to a PDF file in three stages. It writes the header and closes the file,
 * then builds every page, content stream and image object in memory. Last, it appends pages,
 * content streams, catalog, page tree, font, images, info, cross-reference table and trailer, in
 * that order. When there are characters, a first page holds the damage card and one piece per
 * character, two for a Duo. Card fronts follow in a 3x3 grid with each copy placed separately, and
 * each card back then fills a sheet of its own. The progress callback is checked for abort between
 * steps, and any failure, a cancel included, ends in a message box.
 */
using System;
using System.Collections.Generic;
using PDFLibrary;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DeckDesigner
{
    public class PDFExporter
    {
        /// <summary>
        /// A4 in PDF points of 1/72 inch; every position below is measured in these units.
        /// </summary>
        private const int PageWidth = 595;
        private const int PageHeight = 842;
        TemplateDeckDesign deck;
        String szPdf;

        public PDFExporter(TemplateDeckDesign tdd, String pdf)
        {
            this.deck = tdd;
            this.szPdf = pdf;
        }

        /// <summary>
        /// status is read as the progress callback. Begin sets the range to the number of distinct
        /// cards, StepTo reports each card as its copies are placed, and End runs in finally.
        /// </summary>
        public void ExportDeck(Object status)
        {
            // Read once and passed to every card image render, fronts and backs alike.
            Boolean IsHqResample = TemplateConfiguration.GetPdfHQResampling();
            NORTEZA.Progress.IProgressCallback callback = status as NORTEZA.Progress.IProgressCallback;
            FileStream fsPdf = null;
            try
            {
                callback.Begin(0, deck.Cards.Length);
                long quality = TemplateConfiguration.GetPdfJpegQuality();
                InvoicePDF.CatalogDict catalogDict = new InvoicePDF.CatalogDict();
                InvoicePDF.PageTreeDict pageTreeDict = new InvoicePDF.PageTreeDict();
                InvoicePDF.FontDict TimesRoman = new InvoicePDF.FontDict();
                InvoicePDF.InfoDict infoDict = new InvoicePDF.InfoDict();
                TimesRoman.CreateFontDict("T1", "Times-Roman");
                infoDict.SetInfo(deck.DeckName, "Auto-Generated", "Deck Designer", "Deck Designer", "wiki.example/Deck-Designer");
                InvoicePDF.Utility util = new InvoicePDF.Utility();
                CheckForAbort(callback);
                // The header goes to a new or truncated file, which is then closed. The later
                // stages reopen it in Append mode, so the file's length at each write is the byte
                // offset where that object starts.
                fsPdf = new FileStream(szPdf, FileMode.Create);
                int length = 0;
                fsPdf.Write(util.GetHeader("1.5", ref length), 0, length);
                fsPdf.Close();
                List<InvoicePDF.PageDict> pages = new List<InvoicePDF.PageDict>();
                List<InvoicePDF.ContentDict> contents = new List<InvoicePDF.ContentDict>();
                CheckForAbort(callback);
                InvoicePDF.PageDict page;
                InvoicePDF.ContentDict content;
                InvoicePDF.ImageDict damageImageDict = null;
                // Create a damage card if there are characters
                int chars = 0;
                // Pieces are counted first so characterPieces can be sized before any is drawn.
                // Example: one Duo and two other characters give 4.
                foreach (TemplateProperties character in deck.Characters)
                {
                    CheckForAbort(callback);
                    chars += (character.Subtype == "Duo" ? 2 : 1);
                }

                InvoicePDF.ImageDict[] characterPieces = new InvoicePDF.ImageDict[chars];
                if (deck.Characters.Length > 0)
                {
                    CheckForAbort(callback);
                    // The damage image object exists only when there are characters; the write
                    // stage tests the same condition before writing it and the pieces.
                    damageImageDict = new InvoicePDF.ImageDict(quality);
                }
                // One image object per distinct card, whatever its Count. Copies refer to it by
                // name, so a card with Count 3 is embedded once and drawn three times.
                InvoicePDF.ImageDict[] imageDicts = new InvoicePDF.ImageDict[deck.Cards.Length];
                for (int i = 0; i < imageDicts.Length; i++)
                {
                    CheckForAbort(callback);
                    imageDicts[i] = new InvoicePDF.ImageDict(quality);
                }
                InvoicePDF.ImageDict cardBackDict = null;
                List<InvoicePDF.ImageDict> cardBackDicts = new List<InvoicePDF.ImageDict>();
                if (deck.CardBacks.Length > 0)
                {
                    // The first back's image; each later back gets its own below.
                    cardBackDict = new InvoicePDF.ImageDict(quality);
                }
                CheckForAbort(callback);
                int col = 3;
                int row = 3;
                int count = 0;
                InvoicePDF.PageImages PageImage = new InvoicePDF.PageImages();
                // Damage page: the card is drawn 233 by 226 points, two thirds of 350 by 339 under
                // integer division, at x 50 and y 842-50-226 = 566.
                if (deck.Characters.Length > 0)
                {
                    List<TemplateProperties> characters = 
                        new List<TemplateProperties>(deck.Characters);
                    Image image = CardConverter.CreateDamageCard(characters, false, 20);
                    CreateNewPage(pageTreeDict, TimesRoman, out page, out content);
                    damageImageDict.CreateImageDict("I1", image);
                    page.AddImageResource(damageImageDict.PDFImageName, damageImageDict, content.objectNum);
                    content.SetStream(PageImage.ShowImage("I1", 50, PageHeight - 50 - 339 * 2 / 3, 350 * 2 / 3, 339 * 2 / 3));
                    content.SetStream("q" + "\r\n");
                    // Create character pieces
                    int heightpos = PageHeight - 50 - 339 * 2 / 3 - 10;
                    int totalPieces = 0;
                    // Pieces form a column at the right margin. Each is 80 points wide, so x =
                    // 595-80-10 = 505; heightpos starts at 556, ten below the card's y, and drops
                    // by 100 per piece (80 high plus a 20 gap). totalPieces names them IPC1, IPC2
                    // and so on, and fills characterPieces in the order the write stage emits
                    // them.
                    for (int i = 0; i < deck.Characters.Length; i++)
                    {
                        int piecesToPrint = (deck.Characters[i].Subtype == "Duo" ? 2 : 1);
                        for (int j = 0; j < piecesToPrint; j++)
                        {
                            CheckForAbort(callback);
                            Bitmap pdfChar = CreatePdfPiece(deck.Characters[i]);
                            characterPieces[totalPieces] = new InvoicePDF.ImageDict(quality);
                            characterPieces[totalPieces].CreateImageDict("IPC" + (totalPieces + 1), pdfChar);
                            page.AddImageResource(characterPieces[totalPieces].PDFImageName, characterPieces[totalPieces], content.objectNum);
                            content.SetStream(PageImage.ShowImage("IPC" + (totalPieces + 1),
                                PageWidth - pdfChar.Width - 10, heightpos, pdfChar.Width, pdfChar.Height));
                            heightpos -= pdfChar.Height + 20;
                            pdfChar.Dispose();
                            totalPieces++;
                        }
                    }
                    pages.Add(page);
                    contents.Add(content);
                }
                CheckForAbort(callback);
                // Card fronts always start on a fresh page, apart from the damage page.
                CreateNewPage(pageTreeDict, TimesRoman, out page, out content);
                int cardsPerPage = 0;
                int cardWidth = 156;
                int cardHeight = 215;
                // Centres the 3x3 grid on the page. Half the page is 297 by 421 in whole points:
                // 297-234=63 from the left, and the top row starts at 842-(421-322)-215=528.
                int widthpos = PageWidth / 2 - cardWidth * col / 2;
                int heightpos2 = PageHeight - (PageHeight / 2 - cardHeight * row / 2) - cardHeight;
                int widthposOrig = widthpos;
                int heightposOrig = heightpos2;
                // count tallies placed copies across all cards, not per card, so a card's copies
                // continue wherever the previous card stopped in the grid.
                for (int i = 0; i < deck.Cards.Length; i++)
                {
                    TemplateProperties card = deck.Cards[i];
                    Image img = card.GetCardImage(true, false, IsHqResample);
                    // Front image names run I2, I3 and so on, so none clashes with the damage
                    // card's I1.
                    imageDicts[i].CreateImageDict("I" + (2 + i), img);
                    page.AddImageResource(imageDicts[i].PDFImageName, imageDicts[i], content.objectNum);
                    for (int j = 0; j < card.Count; j++)
                    {
                        CheckForAbort(callback);
                        content.SetStream(PageImage.ShowImage("I" + (2 + i), widthpos, heightpos2, cardWidth, cardHeight));
                        count++;
                        // After every third copy, x returns to the left column and y drops one
                        // card height, so the rows sit at 528, 313 and 98.
                        if (count % col == 0)
                        {
                            widthpos = widthposOrig;
                            heightpos2 -= cardHeight;
                        }
                        else
                            widthpos += cardWidth;
                        if (count % (col * row) == 0)
                        {
                            content.SetStream("Q" + "\r\n");
                            pages.Add(page);
                            contents.Add(content);
                            // A page can close partway through a card's copies, and the new page
                            // then needs the image resource again. Example: with 7 copies placed,
                            // a card of Count 4 fills counts 8 and 9, and the page closes with j =
                            // 1. Copies 10 and 11 then go on the new page under the same name.
                            // When a card's last copy closes the page, the next card adds its own
                            // resource instead.
                            CreateNewPage(pageTreeDict, TimesRoman, out page, out content);
                            if (j < card.Count - 1) // Take care of multiple card copies
                                page.AddImageResource(imageDicts[i].PDFImageName, imageDicts[i], content.objectNum);
                            widthpos = widthposOrig;
                            heightpos2 = heightposOrig;
                        }
                    }

                    // Reports the card's zero-based index once all its copies are placed.
                    callback.StepTo(i);
                }
                // Closes a partly filled last page. When the count is an exact multiple of nine,
                // that page was already closed inside the loop, and the fresh empty page is used
                // by the backs or never written.
                if (count % (col * row) != 0)
                {
                    content.SetStream("Q" + "\r\n");
                    pages.Add(page);
                    contents.Add(content);
                    // A new page is opened here only when backs follow; otherwise none is created.
                    if (deck.CardBacks.Length > 0)
                        CreateNewPage(pageTreeDict, TimesRoman, out page, out content);
                }
                CheckForAbort(callback);
                // Each back is drawn nine times, a full sheet.
                cardsPerPage = 9;
                count = 0;
                // Backs fill each row right to left, starting at the right column x = 63+2*156 =
                // 375, the mirror of the fronts' order.
                widthpos = widthposOrig + (col - 1) * cardWidth;
                int widthposOrig2 = widthpos;
                heightpos2 = heightposOrig;
                foreach (TemplateProperties card in deck.CardBacks)
                {
                    // The previous back closed its sheet, so this back starts a sheet and an image
                    // of its own.
                    if (count == cardsPerPage)
                    {
                        CreateNewPage(pageTreeDict, TimesRoman, out page, out content);
                        cardBackDict = new InvoicePDF.ImageDict(quality);
                        count = 0;
                    }
                    // Each back's image object is listed once, and the write stage emits exactly
                    // this list.
                    cardBackDicts.Add(cardBackDict);
                    Image img = card.GetCardImage(true, false, IsHqResample);
                    // Each back's image is named "I11" on its own sheet.
                    cardBackDict.CreateImageDict("I" + (cardsPerPage + 2), img);
                    page.AddImageResource(cardBackDict.PDFImageName, cardBackDict, content.objectNum);
                    for (int j = 0; j < cardsPerPage; j++)
                    {
                        CheckForAbort(callback);
                        content.SetStream(PageImage.ShowImage("I" + (cardsPerPage + 2), widthpos, heightpos2, cardWidth, cardHeight));
                        count++;
                        if (count % col == 0)
                        {
                            widthpos = widthposOrig2;
                            heightpos2 -= cardHeight;
                        }
                        else
                            widthpos -= cardWidth;
                        if (count % (col * row) == 0)
                        {
                            // On the ninth copy the sheet's stream is ended and queued. count
                            // stays at 9, so the next back's check above opens a new sheet and a
                            // new image object.
                            content.SetStream("Q" + "\r\n");
                            pages.Add(page);
                            contents.Add(content);
                            if (count != cardsPerPage)
                            {
                                CreateNewPage(pageTreeDict, TimesRoman, out page, out content);
                                page.AddImageResource(cardBackDict.PDFImageName, cardBackDict, content.objectNum);
                            }                            
                            widthpos = widthposOrig2;
                            heightpos2 = heightposOrig;
                        }

                    }
                    if (count % (col * row) != 0)
                    {
                        content.SetStream("Q" + "\r\n");
                        pages.Add(page);
                        contents.Add(content);
                    }
                }
                CheckForAbort(callback);
                length = 0;
                // pageTreeDict.AddPage runs as each page is written, so the page tree, written
                // further down, lists exactly the pages queued.
                fsPdf = new FileStream(szPdf, FileMode.Append);
                foreach (InvoicePDF.PageDict p in pages)
                {
                    CheckForAbort(callback);
                    pageTreeDict.AddPage(p.objectNum);
                    fsPdf.Write(p.GetPageDict(fsPdf.Length, ref length), 0, length);
                }
                foreach (InvoicePDF.ContentDict c in contents)
                {
                    CheckForAbort(callback);
                    fsPdf.Write(c.GetContentDict(fsPdf.Length, ref length), 0, length);
                }
                fsPdf.Close();
                CheckForAbort(callback);
                fsPdf = new FileStream(szPdf, FileMode.Append);
                // The catalog takes the page tree's object number. The page tree itself comes only
                // now, after every page has been added to it above.
                fsPdf.Write(catalogDict.GetCatalogDict(pageTreeDict.objectNum, fsPdf.Length, ref length), 0, length);
                fsPdf.Write(pageTreeDict.GetPageTree(fsPdf.Length, ref length), 0, length);
                fsPdf.Write(TimesRoman.GetFontDict(fsPdf.Length, ref length), 0, length);
                CheckForAbort(callback);
                // Image objects are written in the order they were made: damage card, pieces, card
                // fronts, then backs.
                if (deck.Characters.Length > 0)
                {
                    fsPdf.Write(damageImageDict.GetImageDict(fsPdf.Length, ref length), 0, length);
                    foreach (InvoicePDF.ImageDict i in characterPieces)
                    {
                        CheckForAbort(callback);
                        fsPdf.Write(i.GetImageDict(fsPdf.Length, ref length), 0, length);
                    }
                }
                foreach (InvoicePDF.ImageDict i in imageDicts)
                {
                    CheckForAbort(callback);
                    fsPdf.Write(i.GetImageDict(fsPdf.Length, ref length), 0, length);
                }
                foreach (InvoicePDF.ImageDict i in cardBackDicts)
                    fsPdf.Write(i.GetImageDict(fsPdf.Length, ref length), 0, length);
                CheckForAbort(callback);
                // Info, cross-reference table and trailer end the file; the trailer takes the
                // catalog and info object numbers.
                fsPdf.Write(infoDict.GetInfoDict(fsPdf.Length, ref length), 0, length);
                fsPdf.Write(util.CreateXrefTable(fsPdf.Length, ref length), 0, length);
                fsPdf.Write(util.GetTrailer(catalogDict.objectNum, infoDict.objectNum, ref length), 0, length);
                fsPdf.Close();
                CheckForAbort(callback);
            }
            catch (Exception ex)
            {
                // Any exception, including "Export cancelled." from CheckForAbort, ends the export
                // here with its message shown. The part of the file already written stays on disk.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // fsPdf may already be closed or never opened. Any error from Close is swallowed
                // so that End still runs.
                try
                {
                    fsPdf.Close();
                }
                catch { }
                if (callback != null)
                    callback.End();
            }

        }

        private void CheckForAbort(NORTEZA.Progress.IProgressCallback callback)
        {
            // Throws instead of returning, so one check unwinds the whole export to the catch in
            // ExportDeck. With checks between most steps, a cancel takes effect within about one
            // image or copy.
            if (callback.IsAborting)
                throw new Exception("Export cancelled.");
        }

        /// <summary>
        /// Each page shares the single font dictionary. It joins the page tree only when it is
        /// written, so a page left unused is not listed.
        /// </summary>
        private static void CreateNewPage(InvoicePDF.PageTreeDict pageTreeDict,
            InvoicePDF.FontDict TimesRoman,
            out InvoicePDF.PageDict page, out InvoicePDF.ContentDict content)
        {

            // Every page is A4 with 10-point margins and is created with the page tree's object
            // number.
            page = new InvoicePDF.PageDict();
            content = new InvoicePDF.ContentDict();
            InvoicePDF.PageSize pageSize = new InvoicePDF.PageSize(PageWidth, PageHeight);
            pageSize.SetMargins(10, 10, 10, 10);
            page.CreatePage(pageTreeDict.objectNum, pageSize);
            page.AddResource(TimesRoman, content.objectNum);
        }

        /// <summary>
        /// Draws the character's "Piece Image" into an 80 by 80 white square with a black border.
        /// iImage is a one-based index into DesignerMain.TheImageList. When it is 0 the square is
        /// left blank with its border. The list image is cloned, so disposing it here leaves the
        /// list's copy untouched.
        /// </summary>
        private static Bitmap CreatePdfPiece(TemplateProperties card)
        {
            Image image = null;
            ImageChoice choice = card.GetImageProperty("Piece Image");
            if (choice.iImage > 0)
            {
                ImageListItem li = DesignerMain.TheImageList[choice.iImage - 1] as ImageListItem;
                image = li.image.Clone() as Image;
            }
            int w = 80;
            int h = 80;
            Bitmap myImage = new Bitmap(w, h);
            Graphics gMyImage = Graphics.FromImage(myImage);
            gMyImage.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            gMyImage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gMyImage.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            gMyImage.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            gMyImage.FillRectangle(Brushes.White, 0, 0, w, h);

            if (image != null)
            {
                double widthratio = w / (image.Width + 0.0);
                double heightratio = h / (image.Height + 0.0);
                // The longer side is fitted to 80, the other is scaled by the same ratio, and the
                // result is centred. Example: 200 by 100 gives a ratio of 0.4, so h = 40 and the
                // image is drawn at (0, 20), 80 by 40. A square image takes the else branch and
                // fills 80 by 80.
                if (image.Width > image.Height)
                    h = (int)(image.Height * widthratio);
                else
                    w = (int)(image.Width * heightratio);
                gMyImage.DrawImage(image,
                    new RectangleF((80 - w) / 2, (80 - h) / 2, w, h),
                    new RectangleF(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                image.Dispose();
            }


            // A one-pixel pen covers width plus one pixels, so 0 to 79 keeps the border inside the
            // 80-pixel bitmap.
            gMyImage.DrawRectangle(Pens.Black, 0, 0, 79, 79);
            gMyImage.Dispose();
            return myImage;
        }
    }
}
