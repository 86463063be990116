/*
 * Keeps a list of TemplateText entries, starting empty, on top of DrawCollection.
 */
using System.Collections.Generic;

namespace DeckDesigner
{
    public class AutotextCollection : DrawCollection
    {
        public List<TemplateText> AutoTexts = new List<TemplateText>();
    }
}
