/*
 * Builds template cards, renders them with GetCardImage and checks single pixels at fixed
 * coordinates. Every test therefore depends on the 218 by 300 card and on where the template
 * places its cutout, name, band and circles.
 */
using System.Drawing;
using DeckDesigner;
using Xunit;

namespace DeckDesigner.Tests
{
    /// <summary>
    /// How a card of the shipped template is drawn, through GetCardImage as the exports and the
    /// previews draw it.
    /// </summary>
    public class RenderingTests : TestSetup
    {
        /// <summary>
        /// The template paints this frame colour around the cutout, and the tests expect it
        /// exactly.
        /// </summary>
        private static readonly Color Background = Color.FromArgb(0xd8, 0xc8, 0xa0);

        private static TemplateProperties RedCombatCard()
        {
            TemplateProperties card = Card("Combat");
            // Add returns the picture's zero-based position in the image list. The card counts
            // pictures from one, so zero means no picture. The red picture is made the same size
            // as the card.
            card.ImageIndex = DesignerMain.TheImageList.Add(new ImageListItem("red.png", Solid(Color.Red, 218, 300), "PNG")) + 1;
            return card;
        }

        [Fact]
        public void ThePictureShowsThroughTheCutoutOnlyAndTheCornersAreRounded()
        {
            Bitmap image = (Bitmap)RedCombatCard().GetCardImage(false);

            Assert.Equal(new Size(218, 300), image.Size);
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(100, 100).ToArgb());
            // Six pixels in from the left edge and 38 down from the top both lie outside the
            // cutout, so the red picture must not reach them.
            Assert.Equal(Background.ToArgb(), image.GetPixel(6, 100).ToArgb());
            Assert.Equal(Background.ToArgb(), image.GetPixel(100, 38).ToArgb());
            // Opposite corners of the Combat card are fully transparent, while the Damage card
            // below keeps an opaque corner.
            Assert.Equal(0, image.GetPixel(0, 0).A);
            Assert.Equal(0, image.GetPixel(217, 299).A);

            Bitmap character = (Bitmap)Card("Damage").GetCardImage(false);
            Assert.Equal(255, character.GetPixel(0, 0).A);
        }

        [Fact]
        public void ItemsFollowOverCutShowAndPlaceholders()
        {
            TemplateProperties card = RedCombatCard();
            card.SetStringProperty("Name", "MMMMMMMMMMMM");
            card.SetColorProperty("Fill Color", new SerializableColor(Color.Lime));
            Bitmap shown = (Bitmap)card.GetCardImage(false);

            // The name lies over the picture, inside the cutout, in white.
            Assert.True(CountOf(shown, Color.White, new Rectangle(18, 168, 182, 20)) > 20);
            // The band takes the card's fill colour, and the attack circle shows.
            Assert.Equal(Color.Lime.ToArgb(), shown.GetPixel(201, 286).ToArgb());
            Assert.Equal(Color.White.ToArgb(), shown.GetPixel(24, 217).ToArgb());

            // Boolean property 0 is Show Values, as the next line confirms. With it off, the
            // attack circle is gone and the band's lime fill shows in its place.
            card.SetBooleanProperty(0, false);
            Assert.False(card.GetBooleanProperty("Show Values"));
            Bitmap hidden = (Bitmap)card.GetCardImage(false);
            Assert.Equal(Color.Lime.ToArgb(), hidden.GetPixel(24, 217).ToArgb());
        }

        [Fact]
        public void ASubtypeAddsItsOwnItemsAndADraftLeavesTheImagesOut()
        {
            TemplateProperties card = Card("Special");
            card.Subtype = "Defend";
            Bitmap defend = (Bitmap)card.GetCardImage(false);
            Assert.Equal(Color.DarkBlue.ToArgb(), defend.GetPixel(17, 200).ToArgb());

            card.Subtype = "Attack";
            Assert.NotEqual(Color.DarkBlue.ToArgb(), ((Bitmap)card.GetCardImage(false)).GetPixel(17, 200).ToArgb());

            // The second argument asks for a draft. The margin pixel that the full render paints
            // is then left transparent.
            Bitmap draft = (Bitmap)card.GetCardImage(false, true);
            Assert.Equal(0, draft.GetPixel(6, 100).A);
        }

        /// <summary>
        /// Counts pixels whose ARGB value equals the colour exactly. The rectangle's right and
        /// bottom edges are excluded, and an empty rectangle gives zero.
        /// </summary>
        private static int CountOf(Bitmap image, Color color, Rectangle area)
        {
            int count = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
                        count++;
            return count;
        }
    }
}
