/*
 * Composes hit point cards into one 561 by 543 bitmap. CreateDamageCard first stacks every
 * rendered card image down the left edge, pulling the second up 55 pixels, and tints a strip for
 * the top card's ability. A second pass handles only the first two cards, going from the second
 * back to the first. Beside each it draws a tinted corner panel and a grid of numbered pips for
 * its hit points, and it puts a splitter line between them. DrawLabel centres each pip number, and
 * every border and pip picture is loaded from the folder of the current template deck's file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace DeckDesigner
{
    class CardConverter
    {
        public static int iWidth = 218;
        /// <summary>
        /// Cards are stacked iHeight plus iGapY apart, e.g. 310 pixels with a gap of 10.
        /// </summary>
        public static int iHeight = 300;

        public static void DrawLabel(bool bDraft, Graphics g, int size, Point pt, string szLabel)
        {
            Font fnt = new Font("Arial", size, FontStyle.Bold);
            SizeF szMeasure = g.MeasureString(szLabel, fnt);
            // Moves the text left and up by half its measured size so it is centred on pt; draft
            // output is black, otherwise white.
            PointF pnt = new PointF(pt.X - (szMeasure.Width / 2), pt.Y - (szMeasure.Height / 2));
            if (bDraft)
                g.DrawString(szLabel, fnt, Brushes.Black, pnt);
            else
                g.DrawString(szLabel, fnt, Brushes.White, pnt);
            fnt.Dispose();
        }

        /// <summary>
        /// Nasty converter
        /// </summary>
        /// <param name="damageCards">A List of TemplateProperties, representing hp=cards</param>
        public static Image CreateDamageCard(List<TemplateProperties> damageCards, bool bDraft, int iGapY)
        {
            int x, y;
            Bitmap bmp = new Bitmap(543 + 18, 543);
            Graphics g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            x = 0;
            TemplateDeck td = TemplateDeck.GetTemplateDeck();
            string szPath = System.IO.Path.GetDirectoryName(td.FileName);
            Bitmap bmpCorner = new Bitmap(szPath + System.IO.Path.DirectorySeparatorChar + "hp-right-gray.bmp");
            y = 0;
            for (int i = 0; i < damageCards.Count; i++)
            {
                TemplateProperties tp = damageCards[i];
                Image cardImage = tp.GetCardImage(true, bDraft);
                // With iGapY 10 the first card is drawn at y 0 and the second at 310 - 55 = 255.
                if (i == 1)
                {
                    y -= 55;
                }
                g.DrawImage(cardImage, x, y, cardImage.Width, cardImage.Height);
                cardImage.Dispose();
                y += iGapY + iHeight;
            }
            if (damageCards.Count > 0)
            {
                int ability = damageCards[0].GetImageListProperty("Ability");
                // Stretches a 342 by 28 band taken from y 252 of the corner picture to 419 by 28
                // at y 260, then tints it with the first card's Fill Color at alpha 100.
                Rectangle rctSrc = new Rectangle(0, 252, 342, 28);
                Rectangle rct = new Rectangle(x + 140, 260, 419, 28);
                g.DrawImage(bmpCorner, rct, rctSrc, GraphicsUnit.Pixel);
                Color c = damageCards[0].GetColorProperty("Fill Color").GetColor();
                c = Color.FromArgb(100, c);
                using (SolidBrush brush = new SolidBrush(c))
                    g.FillRectangle(brush, rct);
                //if top card has an ability
                if (ability != 0)
                {
                    int iOffset = 0;
                    // With one card the black box moves 5 pixels left and widens by 5, so its
                    // right edge stays at x + 182; Duo cards get width 57 instead of 37.
                    if (damageCards.Count == 1)
                        iOffset = 5;
                    Rectangle rctBlackAbility;
                    if (damageCards[0].Subtype == "Duo")
                        rctBlackAbility = new Rectangle(x + 145 - iOffset, 260, 57 + iOffset, 28);
                    else
                        rctBlackAbility = new Rectangle(x + 145 - iOffset, 260, 37 + iOffset, 28);
                    g.FillRectangle(Brushes.Black, rctBlackAbility);
                }
            }
            // The second pass starts at the second card's unshifted row, 310 with iGapY 10;
            // walking i from 1 down to 0 draws the first card's extras last, on top of the
            // second's.
            y = iGapY + iHeight;
            int iBottomOffset = 2;
            for (int i = iBottomOffset - 1; i >= 0; i--)
            {
                Image cardImage = null;
                if (i < damageCards.Count)
                {
                    TemplateProperties tp = damageCards[i];
                    cardImage = tp.GetCardImage(true, bDraft);
                    // Lifts y to where the first pass drew this card. With one card, i 1 is
                    // skipped and y goes 310 + 55 - 310 = 55, so this lift still puts i 0 at 0.
                    if (i == 1 || damageCards.Count == 1)
                    {
                        y -= 55;
                    }

                    Rectangle rct = new Rectangle(x + cardImage.Width - 1, y, bmpCorner.Width, bmpCorner.Height);
                    g.DrawImage(bmpCorner, rct);
                    Color c = tp.GetColorProperty("Fill Color").GetColor();
                    c = Color.FromArgb(100, c);
                    using (SolidBrush brush = new SolidBrush(c))
                        g.FillRectangle(brush, rct);
                    Bitmap bmpBottomCorner = new Bitmap(szPath + System.IO.Path.DirectorySeparatorChar + "hp-right-border.gif");
                    g.DrawImage(bmpBottomCorner, rct);
                    bmpBottomCorner.Dispose();

                    Bitmap bmpPip = new Bitmap(szPath + System.IO.Path.DirectorySeparatorChar + "hp_square.bmp");
                    int iHitpoints = int.Parse(tp.GetStringProperty("Hitpoints"));
                    int startX = x + 192;
                    int startY = y + 43;
                    // Counts under 18 need at most three rows of six pips, so the grid moves down
                    // 15 pixels; e.g. 8 gives 8 / 6 = 1.
                    if (iHitpoints / 6 <= 2)
                    {
                        startY += 15;
                    }
                    int iHPRows = 1;
                    // Duo cards draw the pip grid twice, from y + 71 and then from y + 152.
                    if (tp.Subtype == "Duo")
                    {
                        iHPRows = 2;
                        startY = y + 71;
                    }
                    for (int j = 0; j < iHPRows; j++)
                    {
                        // Draws Hitpoints + 1 pips: dark blue first, dark red last, the numbers 1
                        // to Hitpoints - 1 between, wrapping after every sixth; 8 hit points give
                        // 9 pips, six then three.
                        for (int hp = 1; hp <= iHitpoints + 1; hp++)
                        {
                            g.DrawImage(bmpPip, startX, startY, bmpPip.Width, bmpPip.Height);
                            if (hp == 1)
                                g.FillEllipse(Brushes.DarkBlue, startX + 7, startY + 7, bmpPip.Width - 16, bmpPip.Height - 16);
                            else if (hp == iHitpoints + 1)
                                g.FillEllipse(Brushes.DarkRed, startX + 7, startY + 7, bmpPip.Width - 16, bmpPip.Height - 16);
                            else
                                DrawLabel(bDraft, g, 18, new Point(startX + (bmpPip.Width / 2), startY + (bmpPip.Height / 2)), "" + (hp - 1));
                            startX += bmpPip.Width + 5;
                            if (hp % 6 == 0)
                            {
                                startY += bmpPip.Height + 5;
                                startX = x + 192;
                            }
                        }
                        startX = x + 192;
                        startY = y + 152;
                    }
                    bmpPip.Dispose();
                }

                // Undoes the 55 pixel lift so the shared subtraction below lands on the next row
                // up.
                if (i == 1)
                {
                    y += 55;
                }
                else if (damageCards.Count > 1)
                {
                    Bitmap bmpVertBottom = new Bitmap(szPath + System.IO.Path.DirectorySeparatorChar + "hp-splitter.gif");
                    if (cardImage != null)
                    {
                        Rectangle rct = new Rectangle(x, y + iGapY + iHeight - 10 - 55, cardImage.Width + bmpCorner.Width - 1, bmpVertBottom.Height);
                        g.DrawImage(bmpVertBottom, rct);
                    }
                    bmpVertBottom.Dispose();
                }
                if (cardImage != null)
                    cardImage.Dispose();

                y -= (iHeight + iGapY);
            }


            bmpCorner.Dispose();
            g.Dispose();
            return bmp;
        }

    }
}
