/*
 * Drives a shown DesignerMain through its toolbar and through its private save, open and build
 * methods, then reads the deck back from the window's list view. xUnit builds a new window for
 * each test and closes it in Dispose. DesignerMain.TheImageList is static, so it outlives any one
 * window.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using DeckDesigner;
using Xunit;

namespace DeckDesigner.Tests
{
    /// <summary>
    /// The main window's own handling of the deck, through its toolbar as a user drives it.
    /// </summary>
    public class WindowTests : TestSetup, System.IDisposable
    {
        private DesignerMain window;

        public WindowTests()
        {
            window = new DesignerMain();
            window.Show();
        }

        public void Dispose()
        {
            window.Close();
        }

        /// <summary>
        /// Searches only the window's top-level tool strips and clicks every item whose text
        /// matches. A misspelt name clicks nothing and does not fail, and items inside drop-downs
        /// are never reached.
        /// </summary>
        private void Click(string button)
        {
            foreach (Control control in window.Controls)
            {
                if (control is ToolStrip)
                {
                    foreach (ToolStripItem item in ((ToolStrip)control).Items)
                    {
                        if (item.Text == button)
                            item.PerformClick();
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the items of every top-level list view in list order. Each item must be a
        /// CardItem, or the loop's cast throws.
        /// </summary>
        private List<CardItem> Cards()
        {
            List<CardItem> cards = new List<CardItem>();
            foreach (Control control in window.Controls)
            {
                if (control is ListView)
                {
                    foreach (CardItem item in ((ListView)control).Items)
                        cards.Add(item);
                }
            }
            return cards;
        }

        [Fact]
        public void ANewDeckHasItsBackAndCardsTakeTheShownFace()
        {
            Assert.Single(Cards());
            Assert.Equal("Back", Cards()[0].Properties.Type);

            // Card 1 is made Special before the next Add Card, and the expected list shows that
            // new card is also Special. The card added straight after Add Character is Combat, not
            // Damage.
            Click("Add Card");
            Cards()[1].Properties.Type = "Special";
            Click("Add Card");
            Click("Add Character");
            Click("Add Card");
            Assert.Equal(new string[] { "Back", "Special", "Special", "Damage", "Combat" },
                Cards().ConvertAll(delegate(CardItem c) { return c.Properties.Type; }).ToArray());
        }

        [Fact]
        public void DeletingAnImageClearsItsUsesAndMovesTheLaterOnesDown()
        {
            AddImage("a.png", Color.Red);
            AddImage("b.png", Color.Green);
            AddImage("c.png", Color.Blue);
            Click("Add Card");
            Click("Add Card");
            Click("Add Character");
            // Images a, b and c are numbered 1, 2 and 3. Card 1 uses b, card 2 and the character's
            // piece use c, and the character itself uses a.
            Cards()[1].Properties.ImageIndex = 2;
            Cards()[2].Properties.ImageIndex = 3;
            ImageChoice piece = new ImageChoice();
            piece.iImage = 3;
            piece.szImage = "c.png";
            Cards()[3].Properties.SetImageProperty("Piece Image", piece);
            Cards()[3].Properties.ImageIndex = 1;

            // The entry at zero-based position 1, which is b, is removed from the static list. The
            // window is then given b's one-based number 2 so that it renumbers the cards.
            DesignerMain.TheImageList.RemoveAt(1);
            window.ImageDeleted(2);

            // A use of the deleted image drops to 0, a use of a later image moves down from 3 to
            // 2, and a use of an earlier image stays the same.
            Assert.Equal(0, Cards()[1].Properties.ImageIndex);
            Assert.Equal(2, Cards()[2].Properties.ImageIndex);
            Assert.Equal(1, Cards()[3].Properties.ImageIndex);
            Assert.Equal(2, Cards()[3].Properties.GetImageProperty("Piece Image").iImage);
            // The test's own piece still reads 3, so the renumbering may change only what the card
            // stores.
            Assert.Equal(3, piece.iImage);
        }

        [Fact]
        public void ASavedDeckOpensWithTheSameCardsAndImages()
        {
            AddImage("portrait.png", Color.Red);
            Click("Add Card");
            Click("Add Character");
            Cards()[1].Properties.SetStringProperty("Character", "Alice");
            Cards()[1].Properties.ImageIndex = 1;
            Cards()[1].Properties.Zoom = 2f;
            Cards()[2].Properties.Subtype = "Duo";
            Cards()[2].Properties.SetStringProperty("Hitpoints", "14");
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // SaveDeck and OpenDeck are private and take a path, so the test reaches them through
            // Invoke.
            Invoke("SaveDeck", file);

            Click("New Deck");
            Assert.Single(Cards());
            Assert.Empty(DesignerMain.TheImageList);
            Invoke("OpenDeck", file);

            // The reopened list has the Combat card first, then the back, then the character. The
            // expected strings are the items' list texts.
            Assert.Equal(new string[] { "Alice 1/1", "Deck", ": Card" },
                Cards().ConvertAll(delegate(CardItem c) { return c.Text; }).ToArray());
            Assert.Equal("Combat", Cards()[0].Properties.Type);
            Assert.Equal(1, Cards()[0].Properties.ImageIndex);
            Assert.Equal(2f, Cards()[0].Properties.Zoom);
            Assert.Equal("Duo", Cards()[2].Properties.Subtype);
            Assert.Equal("14", Cards()[2].Properties.GetStringProperty("Hitpoints"));
            Assert.Equal("portrait.png", ((ImageListItem)DesignerMain.TheImageList[0]).Text);
            Assert.Equal(file, TemplateConfiguration.GetRecentFiles()[0]);
        }

        /// <summary>
        /// Apply to Cards, with cards 2 and 3 chosen in its list, gives them card 1's picture settings and
        /// colours; card 4 keeps its own.
        /// </summary>
        [Fact]
        public void ApplyToCardsCopiesTheShownCardOntoTheChosenCardsOnly()
        {
            AddImage("a.png", Color.Red);
            for (int i = 0; i < 4; i++)
                Click("Add Card");
            TemplateProperties shown = Cards()[1].Properties;
            shown.ImageIndex = 1;
            shown.Location = new PointF(12, -7);
            shown.Zoom = 0.5f;
            shown.LockImage = true;
            shown.BackColor = Color.Yellow;
            shown.SetColorProperty("Fill Color", new SerializableColor(Color.Red));
            // Card 4, the last one added, is deselected and card 1 is selected, making card 1 the
            // shown card whose settings are copied.
            Cards()[4].Selected = false;
            Cards()[1].Selected = true;
            // Apply to Cards opens the CardList dialog modally, so the click does not return until
            // the dialog closes. This timer ticks inside the dialog's message loop, stops itself,
            // picks dialog items 1 and 2, which stand for cards 2 and 3, and presses OK.
            Timer answer = new Timer();
            answer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!(form is CardList))
                        continue;
                    answer.Stop();
                    foreach (Control control in form.Controls)
                    {
                        if (control is ListView)
                        {
                            ((ListView)control).Items[1].Selected = true;
                            ((ListView)control).Items[2].Selected = true;
                        }
                    }
                    foreach (Control control in form.Controls)
                    {
                        if (control.Text == "OK")
                            ((Button)control).PerformClick();
                    }
                    break;
                }
            };
            answer.Start();

            Click("Apply to Cards");

            foreach (CardItem chosen in new CardItem[] { Cards()[2], Cards()[3] })
            {
                Assert.Equal(1, chosen.Properties.ImageIndex);
                Assert.Equal(new PointF(12, -7), chosen.Properties.Location);
                Assert.Equal(0.5f, chosen.Properties.Zoom);
                Assert.True(chosen.Properties.LockImage);
                Assert.Equal(Color.Yellow.ToArgb(), chosen.Properties.BackColor.ToArgb());
                Assert.Equal("Red", chosen.Properties.GetColorProperty("Fill Color").Name);
            }
            TemplateProperties other = Cards()[4].Properties;
            // Card 4 still holds a new card's settings: no picture, zoom 1, unlocked, and a
            // SteelBlue fill.
            Assert.Equal(0, other.ImageIndex);
            Assert.Equal(1f, other.Zoom);
            Assert.False(other.LockImage);
            Assert.Equal("SteelBlue", other.GetColorProperty("Fill Color").Name);
        }

        /// <summary>
        /// File > Print's deck, eighteen cards and the back, fills two pages and puts the back on a third.
        /// </summary>
        [Fact]
        public void APrintedDeckGivesTheBackAPageWhenTheCardsFillTheirPages()
        {
            for (int i = 0; i < 18; i++)
                Click("Add Card");
            // PreviewPrintController collects the printed pages in memory, so they can be counted
            // afterwards.
            DeckDoc doc = new DeckDoc((TemplateDeckDesign)Invoke("BuildDeck", true));
            PreviewPrintController preview = new PreviewPrintController();
            doc.PrintController = preview;

            doc.Print();

            // The eighteen cards fill two pages, so the back needs a third page.
            Assert.Equal(3, preview.GetPreviewPageInfo().Length);
        }

        /// <summary>
        /// Calls a private one-argument instance method of the window through reflection. An
        /// unknown name makes GetMethod return null and the call throw, and an overloaded name
        /// makes GetMethod throw.
        /// </summary>
        private object Invoke(string method, object argument)
        {
            return typeof(DesignerMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { argument });
        }
    }
}
