/*
 * Runs each exporter (PDF, Vassal extension, VG folder) on decks built from the TestSetup cards
 * and reads the output back. PDFs are decoded as ISO-8859-1 text and checked with regular
 * expressions for xref offsets, page objects and image streams. Vassal archives are opened as
 * zips, and VG folders are read file by file. Every test writes into its own fresh folder under
 * the temp path, so runs never see each other's output.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using DeckDesigner;
using Ionic.Zip;
using Xunit;

namespace DeckDesigner.Tests
{
    /// <summary>
    /// Each export through its exporter, on a deck built as the main window builds it.
    /// </summary>
    public class ExportTests : TestSetup
    {
        /// <summary>
        /// A new randomly named folder under the temp path. It is left on disk after the test.
        /// </summary>
        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The damage sheet and the four pieces of three characters (a Duo has two) take the first page;
        /// eleven cards take two pages of nine; the back fills one more.
        /// </summary>
        [Fact]
        public void APdfListsEveryObjectInItsXrefAndHasThePagesLaidOut()
        {
            TemplateDeckDesign deck = Deck();
            // Eight copies of the first card make the card total that the summary above counts.
            deck.Cards[0].Count = 8;
            TemplateProperties third = Card("Damage");
            deck.AddDamage(third);
            string file = Path.Combine(TempDir(), "deck.pdf");
            TestProgress progress = new TestProgress();

            new PDFExporter(deck, file).ExportDeck(progress);

            Assert.True(progress.Ended);
            byte[] bytes = File.ReadAllBytes(file);
            // ISO-8859-1 maps each byte to exactly one char, so string positions equal byte
            // offsets and the xref offsets can be used with Substring.
            string pdf = Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
            Assert.StartsWith("%PDF-1.5", pdf);
            // The number after startxref is the byte offset of the cross-reference table, which
            // must start with "xref" and a subsection beginning at object 0.
            int xref = int.Parse(Regex.Match(pdf, @"startxref\n(\d+)").Groups[1].Value);
            Assert.StartsWith("xref\n0 ", pdf.Substring(xref));
            // Only in-use entries end in " n ", so the free entry for object 0 is not counted.
            MatchCollection entries = Regex.Matches(pdf.Substring(xref), @"(\d{10}) 00000 n \n");
            Assert.True(entries.Count > 20);
            int objects = 0;
            foreach (Match entry in entries)
            {
                objects++;
                int offset = int.Parse(entry.Groups[1].Value);
                // Each recorded offset must land exactly on the start of an object header, so one
                // wrong length anywhere in the writer fails here.
                Assert.Matches(@"^\d+ 0 obj\n", pdf.Substring(offset, 12));
            }
            // Every object in the file has one in-use entry, with none missing and none extra.
            Assert.Equal(objects, Regex.Matches(pdf, @"\d+ 0 obj\n").Count);
            // Four page objects, and the page tree's /Count agrees.
            Assert.Equal(4, Regex.Matches(pdf, @"/Type /Page /").Count);
            Assert.Contains("/Count 4 >>", pdf);
            // Ten JPEG streams: 1 + 4 + 4 + 1, as the sum is written.
            Assert.Equal(1 + 4 + 4 + 1, Regex.Matches(pdf, @"/Filter /DCTDecode").Count);
            // The catalog must be object 1, and the trailer must also point at an info object.
            Assert.Matches(@"trailer\n<< /Size \d+ /Root 1 0 R /Info \d+ 0 R >>", pdf);
        }

        /// <summary>
        /// Nine copies and no back fill one page exactly; two backs then take a sheet each, with an
        /// image each. Every page of the tree is written once.
        /// </summary>
        [Fact]
        public void APdfWritesEachPageOfItsTreeOnceAndEachBackOnASheetOfItsOwn()
        {
            TemplateDeckDesign deck = new TemplateDeckDesign();
            TemplateProperties card = Card("Combat");
            card.Count = 9;
            deck.AddCard(card);
            foreach (int backs in new int[] { 0, 2 })
            {
                // Adds backs only up to the wanted total, so the same deck goes from 0 backs to 2
                // across the loop without adding twice.
                for (int i = deck.CardBacks.Length; i < backs; i++)
                    deck.AddBack(Card("Back"));
                string file = Path.Combine(TempDir(), "deck.pdf");
                new PDFExporter(deck, file).ExportDeck(new TestProgress());

                string pdf = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(file));
                // Takes the object numbers listed in the first /Kids array: one card page plus one
                // sheet per back.
                MatchCollection kids = Regex.Matches(Regex.Match(pdf, @"/Kids \[([^\]]*)\]").Groups[1].Value, @"(\d+) 0 R");
                Assert.Equal(1 + backs, kids.Count);
                foreach (Match kid in kids)
                    Assert.Single(Regex.Matches(pdf, "\n" + kid.Groups[1].Value + @" 0 obj\n<< /Type /Page /"));
                List<string> backImages = new List<string>();
                // /I11 is the resource name the back's image is placed under. Distinct object
                // numbers behind it count the different back images.
                foreach (Match back in Regex.Matches(pdf, @"/I11 (\d+) 0 R"))
                {
                    if (!backImages.Contains(back.Groups[1].Value))
                        backImages.Add(back.Groups[1].Value);
                }
                Assert.Equal(backs, backImages.Count);
            }
        }

        [Fact]
        public void ACancelledPdfExportStillEnds()
        {
            TestProgress progress = new TestProgress();
            // Cancellation is requested before the export starts. The test checks that progress is
            // still reported as ended.
            progress.Abort = true;
            string file = Path.Combine(TempDir(), "deck.pdf");
            // The exporter shows its error to the user; no window can open in this test, so the
            // cancel is asked for before any card is drawn and the message box shown is closed.
            System.Threading.Thread closer = CloseMessageBoxes();
            new PDFExporter(Deck(), file).ExportDeck(progress);
            // Stops the helper thread once the export has returned.
            closer.Abort();
            Assert.True(progress.Ended);
        }

        [Fact]
        public void AVassalExtensionHoldsTheBuildFileAndTheCardImages()
        {
            TemplateDeckDesign deck = Deck();
            // A non-ASCII name checks that entry names and the build file keep "Ž" intact.
            deck.Characters[1].SetStringProperty("Character", "Žofie Duo");
            string file = Path.Combine(TempDir(), "deck.vmdx");

            new VassalExporter(VassalVersion.Vassal3_2, deck.CardBacks[0], deck, file).ExportDeck(new TestProgress());

            using (ZipFile zip = new ZipFile(file))
            {
                Assert.Contains("buildFile", zip.EntryFileNames);
                // Image names drop the spaces of the card and character names, for example "Žofie
                // Duo" becomes "Figure-ŽofieDuo.jpg".
                foreach (string name in new string[] { "Back-Deck.jpg", "Combat-Alice-Alice1_1.jpg", "Combat-Alice-Alice2_1.jpg",
                    "Special-Alice-Move2.jpg", "Special-Alice-Move3.jpg", "Figure-BobSingle.jpg", "Figure-ŽofieDuo.jpg" })
                {
                    MemoryStream image = new MemoryStream();
                    zip["images/" + name].Extract(image);
                    Bitmap bmp = new Bitmap(image);
                    // Figure pieces are 80×80. Every card and back image is 145×200.
                    Assert.Equal(name.StartsWith("Figure") ? new Size(80, 80) : new Size(145, 200), bmp.Size);
                }
                MemoryStream build = new MemoryStream();
                zip["buildFile"].Extract(build);
                string xml = Encoding.UTF8.GetString(build.ToArray());
                Assert.Contains("name=\"Test Deck\"", xml);
                // The piece definition names the image file and the card's label.
                Assert.Contains("piece;;;Combat-Alice-Alice2_1.jpg;Alice 2_1/-1", xml);
                Assert.Contains("entryName=\"Žofie Duo\"", xml);
            }
        }

        [Fact]
        public void AVGFolderHoldsTheCfgAndTheGifs()
        {
            TemplateDeckDesign deck = Deck();
            TemplateProperties bob = Card("Combat");
            // A Combat card for Bob, so Bob has a card as well as his damage mat.
            bob.SetStringProperty("Character", "Bob");
            deck.AddCard(bob);
            string dir = TempDir();

            VGExporter.ExportDeck(deck.CardBacks[0], deck, dir);

            // The cfg file is named after the deck with its space removed.
            string cfg = File.ReadAllText(Path.Combine(dir, "TestDeck.cfg"));
            Assert.Contains("Sides:     { [PcImage Special-Alice-Move3.gif] [PcImage Back-", cfg);
            Assert.Contains("PieceSpec: Epic Duels->Test Deck->Damage Mats->Bob Single Card", cfg);
            List<string> pieces = new List<string>();
            foreach (Match piece in Regex.Matches(cfg, @"PieceSpec: (.*)"))
            {
                // No piece spec may appear twice in the cfg.
                Assert.DoesNotContain(piece.Groups[1].Value, pieces);
                pieces.Add(piece.Groups[1].Value);
            }
            foreach (string name in new string[] { "Combat-Alice-1_1.gif", "Combat-Alice-2_1.gif", "Special-Alice-Move2.gif",
                "Damage-BobSingle.gif", "Damage-BobDuo.gif", "BlankDeck.gif" })
            {
                Assert.True(File.Exists(Path.Combine(dir, name)), name);
            }
            // Every image the cfg names must exist in the folder and be a real GIF, not another
            // format saved under a .gif name.
            foreach (Match named in Regex.Matches(cfg, @"\[PcImage ([^\]]+\.gif)\]"))
            {
                using (Image gif = Image.FromFile(Path.Combine(dir, named.Groups[1].Value)))
                    Assert.True(System.Drawing.Imaging.ImageFormat.Gif.Equals(gif.RawFormat), named.Groups[1].Value);
            }
            // Card GIFs keep the full 218×300 card size.
            Assert.Equal(new Size(218, 300), Image.FromFile(Path.Combine(dir, "Combat-Alice-1_1.gif")).Size);
        }
    }
}
