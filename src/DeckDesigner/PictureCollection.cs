/*
 * Keeps a list of TemplatePicture entries, starting empty, on top of DrawCollection.
 */
using System.Collections.Generic;

namespace DeckDesigner
{
    public class PictureCollection : DrawCollection
    {
        public List<TemplatePicture> Pictures = new List<TemplatePicture>();
    }
}
