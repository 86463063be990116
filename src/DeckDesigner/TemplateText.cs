/*
 * Holds the settings of one text item: font, label, position, colour, modifiers and flags. Both
 * alignments start at Near, Glow at 0, OverCut off and Show at the string "true".
 */
using System.Collections.Generic;
using System.Drawing;

namespace DeckDesigner
{
    public class TemplateText
    {
        public StringAlignment Alignment = StringAlignment.Near;
        public StringAlignment LineAlignment = StringAlignment.Near;
        public TemplateFont Font;
        public string Label;
        public string Position;
        public string Color;
        public List<string> Modifiers = new List<string>();
        public bool OverCut = false;
        public int Glow = 0;
        public bool Rotate;
        public string Show = "true";
    }
}
