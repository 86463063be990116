/*
 * Stores a TemplateShape as an X, Y position with a Width and Height, all taken as given by the
 * constructor.
 */
namespace DeckDesigner
{
    public class TemplateRectangle : TemplateShape
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public TemplateRectangle(int x, int y, int w, int h)
        {
            X = x;
            Y = y;
            Width = w;
            Height = h;
        }
    }
}
