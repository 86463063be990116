/*
 * Prints or previews a deck's cards on pages of up to nine slots in a three-by-three grid.
 * ShowPreview and DoPrint reset the counters, store the draft flag and hand this document to a
 * dialog. OnBeginPrint resets the counters again, so every run, including a preview, starts at the
 * first card. OnPrintPage draws one page, keeps its place in the counters for the next page, and
 * adds each image it fetches or builds to drawn for OnEndPrint to dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for DeckDoc.
	/// </summary>
    class DeckDoc : PrintDocument
	{
		private TemplateDeckDesign myDeck = null;
		private bool bDraft = false;
		/// <summary>
		/// iCard is the deck position being printed, iIndex the copies of it already placed, and
		/// iTotal the slots used over all pages; each OnPrintPage call resumes from them.
		/// </summary>
		private int iCard = 0;
		private int iIndex = 0;
		private int iTotal = 0;
		/// <summary>
		/// Images drawn on the pages. Mono writes a page's drawing only when the page ends, so
		/// they are kept until the printing ends.
		/// </summary>
		private List<Image> drawn = new List<Image>();

		public DeckDoc(TemplateDeckDesign deck)
		{
			myDeck = deck;
		}

		/// <summary>
		/// Show Preview and possibly printing
		/// </summary>
		public void ShowPreview(bool bD)
		{
			iCard = 0;
			iIndex = 0;
			iTotal = 0;
			bDraft = bD;
			PrintPreviewDialog doc = new PrintPreviewDialog();
			doc.Document = this;
			doc.ShowDialog();
			doc.Dispose();
		}

        public Bitmap ResizeBitmap(Bitmap b, int nWidth, int nHeight)
        {
            Bitmap result = new Bitmap(nWidth, nHeight);
            using (Graphics g = Graphics.FromImage(result))
                g.DrawImage(b, 0, 0, nWidth, nHeight);
            return result;
        }

        public void DoPrint(bool bD)
		{
			iCard = 0;
			iIndex = 0;
			iTotal = 0;
			bDraft = bD;
			PrintDialog doc = new PrintDialog();
			doc.Document = this;
			if (doc.ShowDialog() == DialogResult.OK)
			{
				Print();
			}
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			iCard = 0;
			iIndex = 0;
			iTotal = 0;
			base.OnBeginPrint (e);
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			base.OnEndPrint (e);
			foreach (Image img in drawn)
			{
				img.Dispose();
			}
			drawn.Clear();
		}

		/// <summary>
		/// http://www.codeproject.com/cs/miscctrl/CsUsingPrintDoc.asp
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage (e);
			int iLeft = 80;
			int iTop = 50;
			//Laying out the cells.
			int iWidth = CardConverter.iWidth; //inherent width of a card
			int iHeight = CardConverter.iHeight; //inherent height of a card
			int iColumnGap = 20; //Horizontal gap between two cards.
			int iRowGap = 20; //Vertical gap between two rows of cards.
			int iSpace = 20; //SPACE between two CARDS
			// This is the x of the third front column, since iSpace and iColumnGap are both 20;
			// back cards fill each row leftward from there.
			int iBackSideStart = iLeft + iWidth + iSpace + iWidth + iSpace;
			int iCellLeft = iLeft;
			int iCellTop = iTop;
			bool bFirst = true;
			bool bBack = false;
			List<TemplateProperties> damages = new List<TemplateProperties>();
			int iDamagePrintY = 50;
			// This stops after nine slots; bFirst lets the first slot through, because iTotal is
			// already a multiple of nine when a page starts, e.g. 9 after page one.
			while ((bFirst || iTotal % 9 != 0) && iCard < myDeck.Cards.Length)
			{
				TemplateProperties tp = myDeck.Cards[iCard];
				Image img = null;
				int iCount = 1;
				if (tp != null)
				{
					img = tp.GetCardImage(true, bDraft);
					drawn.Add(img);
					iCount = tp.Count;
					// bBack is local, so the first Back card switches the rest of that page only
					// to the mirrored back side.
					if (!bBack && tp.Type == "Back")
					{
						bBack = true;
						iCellLeft = iBackSideStart;
					}
				}
				while ((bFirst || iTotal % 9 != 0) && iIndex < iCount)
				{
					bFirst = false;
					if (tp != null)
					{
						if (bDraft)
						{
							e.Graphics.DrawRectangle(Pens.Black, iCellLeft, iCellTop, iWidth, iHeight);
						}
						// Damage cards use a slot but are not drawn in it; each pair becomes one
						// 488 by 472 image, and the next pair goes 522 lower.
						if (tp.Type == "Damage")
						{
							damages.Add(tp);
							if (damages.Count == 2)
							{
								Image damImg = CardConverter.CreateDamageCard(damages, bDraft, iSpace);
								Rectangle destRect = new Rectangle(iLeft, iDamagePrintY, 488, 472);
								e.Graphics.DrawImage(damImg, destRect);
								drawn.Add(damImg);
								damages.Clear();
								iDamagePrintY += destRect.Height + 50;
							}
						}
						else
						{
							e.Graphics.DrawImage(img, iCellLeft, iCellTop, img.Width, img.Height);
						}
					}
					// Every third slot, e.g. iTotal 2, 5 or 8, ends a row: the cursor drops one
					// row and returns to that side's first column.
					if ((iTotal + 1) % 3 == 0)
					{
						iCellTop += iHeight + iRowGap;
						if (!bBack)
						{
							iCellLeft = iLeft;
						}
						else
						{
							iCellLeft = iBackSideStart;
						}
					}
					else
					{
						if (!bBack)
						{
							iCellLeft = iCellLeft + iWidth + iColumnGap;
						}
						else
						{
							iCellLeft = iCellLeft - (iWidth + iColumnGap);
						}
					}
					iTotal++;
					iIndex++;
				}
				// A card is done once all its copies are placed; a count of zero skips it without
				// using a slot.
				if (iIndex == iCount)
				{
					iIndex = 0;
					iCard++;
				}
			}
			if (damages.Count > 0)
			{
				Image damImg = CardConverter.CreateDamageCard(damages, bDraft, iSpace);
				Rectangle destRect = new Rectangle(iLeft, iDamagePrintY, 488, 472);
				e.Graphics.DrawImage(damImg, destRect);
				drawn.Add(damImg);
				damages.Clear();
			}
			// determine if last page
			if (myDeck.Cards.Length > 0)
			{
				TemplateProperties tp = myDeck.Cards[myDeck.Cards.Length - 1];
				// More pages remain while the cursor has not passed the last card, or is on it
				// with copies left; a null last card counts as one copy.
				if (iCard < myDeck.Cards.Length - 1 || (iCard == myDeck.Cards.Length - 1 && iIndex < (tp == null ? 1 : tp.Count)))
				{
					e.HasMorePages = true;
				}
				else
				{
					e.HasMorePages = false;
				}
			}
			else
			{
				e.HasMorePages = false;
			}
		}
	}
}
