/*
 * Holds a color as text, either a known color name or "R,G,B", so it can be stored and rebuilt;
 * GetColor parses that text back and Name reads or replaces it directly.
 */
using System.Drawing;

namespace DeckDesigner
{
    public class SerializableColor
    {
        private string myColor = "White";

        public SerializableColor()
        {}

        public SerializableColor(Color col)
        {
            if (col.IsNamedColor)
            {
                myColor = col.Name;
            }
            else
            {
                // Alpha is dropped, so an unnamed color of 10, 20, 30 is stored as "10,20,30".
                myColor = col.R + "," + col.G + "," + col.B;
            }
        }

        public SerializableColor(string col)
        {
            myColor = col;
        }

        public Color GetColor()
        {
            string[] arr = myColor.Split(',');

            // Exactly three comma parts are read as RGB; anything else is looked up by name.
            if (arr.Length == 3)
            {
                return Color.FromArgb(int.Parse(arr[0]), int.Parse(arr[1]), int.Parse(arr[2]));
            }
            else
            {
                return Color.FromName(myColor);
            }
        }

        public string Name
        {
            get
            {
                return myColor;
            }

            set
            {
                myColor = value;
            }
        }
    }
}
