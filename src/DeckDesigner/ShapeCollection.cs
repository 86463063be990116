/*
 * Keeps a list of TemplateShape entries named Draw, starting empty, on top of DrawCollection.
 */
using System.Collections.Generic;

namespace DeckDesigner
{
    public class ShapeCollection : DrawCollection
    {
        public List<TemplateShape> Draw = new List<TemplateShape>();
    }
}
