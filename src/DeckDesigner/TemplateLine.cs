/*
 * Stores a TemplateShape as two end points, X1,Y1 and X2,Y2, taken as given by the constructor.
 */
namespace DeckDesigner
{
    public class TemplateLine : TemplateShape
    {
        public int X1;
        public int Y1;
        public int X2;
        public int Y2;

        public TemplateLine(int x1, int y1, int x2, int y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }
    }
}
