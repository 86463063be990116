/*
 * Shows a card's template properties as a list view entry. Its text is the card name taken from
 * the face that the shared template deck selects for those properties. Text is fixed when the item
 * is built, while ToString looks the face up again on each call.
 */
using System.Windows.Forms;

namespace DeckDesigner
{
    public class CardItem : ListViewItem
    {
        TemplateProperties cardProps;
        public TemplateProperties Properties
        {
            get { return this.cardProps; }
            set { this.cardProps = value; }
        }

        public CardItem(TemplateProperties cdp): base()
        {
            this.cardProps = cdp;
            TemplateDeck td = TemplateDeck.GetTemplateDeck();
            TemplateFace tf = td.GetSelectedFace(cdp);
            this.Text = cdp.GetCardName(tf.CardName);
        }

        public override string ToString()
        {
            TemplateDeck td = TemplateDeck.GetTemplateDeck();
            TemplateFace tf = td.GetSelectedFace(this.cardProps);
            return cardProps.GetCardName(tf.CardName);
        }
    }
}
