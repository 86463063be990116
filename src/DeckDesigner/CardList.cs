/*
 * A dialog that lists every card of a deck and, when OK is pressed, copies layout and appearance
 * settings from one source card onto each card the user selected. The constructor fills the list
 * with one CardItem per card, and the OK handler writes through each item's Properties, so the
 * deck's cards change in place.
 */
namespace DeckDesigner
{
	#region Using Statements

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Security.Permissions;

    #endregion Using Statements

    public class CardList : System.Windows.Forms.Form
    {
        #region Private Member Variables
        ListView listCards;
        Button bttnOK;
        Button bttnCancel;
        TemplateProperties cardProps;
        #endregion Member Variables

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listCards = new System.Windows.Forms.ListView();
            this.bttnOK = new System.Windows.Forms.Button();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listCards
            // 
            this.listCards.Location = new System.Drawing.Point(12, 12);
            this.listCards.Name = "listCards";
            this.listCards.Size = new System.Drawing.Size(231, 209);
            this.listCards.TabIndex = 0;
            this.listCards.UseCompatibleStateImageBehavior = false;
            this.listCards.View = System.Windows.Forms.View.List;
            // 
            // bttnOK
            // 
            this.bttnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnOK.Location = new System.Drawing.Point(87, 231);
            this.bttnOK.Name = "bttnOK";
            this.bttnOK.Size = new System.Drawing.Size(75, 23);
            this.bttnOK.TabIndex = 1;
            this.bttnOK.Text = "OK";
            this.bttnOK.UseVisualStyleBackColor = true;
            this.bttnOK.Click += new System.EventHandler(this.bttnOK_Click);
            // 
            // bttnCancel
            // 
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Location = new System.Drawing.Point(168, 231);
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Size = new System.Drawing.Size(75, 23);
            this.bttnCancel.TabIndex = 2;
            this.bttnCancel.Text = "Cancel";
            this.bttnCancel.UseVisualStyleBackColor = true;
            // 
            // CardList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(255, 266);
            this.Controls.Add(this.bttnCancel);
            this.Controls.Add(this.bttnOK);
            this.Controls.Add(this.listCards);
            this.Name = "CardList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Card List";
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        #region Constructors

        public CardList(TemplateProperties card, TemplateDeckDesign deck)
        {
            InitializeComponent();

            this.cardProps = card;

            // Items appear in the deck's own card order; an empty deck gives an empty list, and OK
            // then changes nothing.
            foreach(TemplateProperties props in deck.Cards)
            {
                this.listCards.Items.Add(new CardItem(props));
            }
        }
        #endregion
        #region Events

        private void bttnOK_Click(object sender, EventArgs e)
        {
            // Only selected items change; with none selected the loop does nothing. Cancel has no
            // handler, so it leaves every card as it was.
            foreach (CardItem item in this.listCards.SelectedItems)
            {
                item.Properties.BackColor = cardProps.BackColor;
                item.Properties.CardBackColor = cardProps.CardBackColor;
                item.Properties.Location = cardProps.Location;
                item.Properties.ImageIndex = cardProps.ImageIndex;
                item.Properties.Flipped = cardProps.Flipped;
                item.Properties.Zoom = cardProps.Zoom;
                item.Properties.Size = cardProps.Size;
                item.Properties.LockImage = cardProps.LockImage;

                // The fill color is held as a named color property rather than a field, so it is
                // copied separately from the values above.
                item.Properties.SetColorProperty("Fill Color", cardProps.GetColorProperty("Fill Color"));
            }
        }
        #endregion 
    } // DeckDesigner.CardList
} // DeckDesigner
