/*
 * Holds the deck being edited in the list view, where each CardItem wraps one TemplateProperties.
 * The selected card is bound to the property grid and the design control through ShowCard. The
 * deck's pictures live in the static TheImageList, which CardPreview also reads. BuildDeck turns
 * the list and the deck fields into a TemplateDeckDesign: saving serializes it as XML, and the
 * print, export and apply commands consume it, while OpenDeck does the reverse. Commands that hand
 * the deck to another window end with RefreshCards, so the list names, grid and design follow
 * whatever changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using NORTEZA.Progress;

namespace DeckDesigner
{
    /// <summary>
    /// The main window: the deck's cards, back and characters in a list, the selected card's
    /// properties in a grid and its design beside them, and the commands on the deck.
    /// </summary>
    public class DesignerMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// The deck's pictures, as ImageListItem; cards refer to them by one-based index.
        /// </summary>
        public static ArrayList TheImageList = new ArrayList();

        /// <summary>
        /// The open main window.
        /// </summary>
        public static DesignerMain Designer = null;

        /// <summary>
        /// The file the deck was last opened from or saved to, or null.
        /// </summary>
        private string deckFile = null;

        public DesignerMain()
        {
            // InitializeComponent runs first because the following calls fill the menu and list it
            // creates. Designer is published before NewDeck adds the first card.
            this.InitializeComponent();
            Designer = this;
            this.UpdateRecentFiles();
            this.NewDeck();
        }

        #region Deck
        /// <summary>
        /// A new card on the given face, with the template's properties and defaults.
        /// </summary>
        private static TemplateProperties NewCard(string type)
        {
            // The card is built from the currently selected template's properties. Type is set
            // before UpdateProperties so that the update works on the new face.
            TemplateProperties props = new TemplateProperties(TemplateDeck.GetTemplateProperties());
            props.Type = type;
            props.UpdateProperties();
            return props;
        }

        private void NewDeck()
        {
            // Resets everything a deck owns: images, cards, file and deck fields. A new deck
            // always starts with exactly one card, its Back, which becomes the selected card.
            TheImageList.Clear();
            this.listCards.Items.Clear();
            this.deckFile = null;
            this.textDeckName.Text = "New Deck";
            this.textDeckDescription.Text = "";
            this.numDeckX.Value = 0;
            this.numDeckY.Value = 0;
            this.Text = "DeckDesigner";
            this.AddToList(NewCard("Back"));
        }

        private void AddToList(TemplateProperties props)
        {
            CardItem item = new CardItem(props);
            this.listCards.Items.Add(item);
            // Clearing first leaves the new item as the only selected one. Setting Selected raises
            // SelectedIndexChanged, which may already show the card; the ShowCard below makes sure
            // it is shown either way.
            this.listCards.SelectedItems.Clear();
            item.Selected = true;
            item.EnsureVisible();
            this.ShowCard(props);
        }

        private TemplateProperties SelectedCard
        {
            get
            {
                // Null when nothing is selected, as happens briefly while the selection changes.
                // MultiSelect is off, so index 0 is the only selected item.
                if (this.listCards.SelectedItems.Count == 0)
                    return null;
                return ((CardItem)this.listCards.SelectedItems[0]).Properties;
            }
        }

        /// <summary>
        /// Shows the card in the grid and the design, with its own zoom and picture position.
        /// </summary>
        private void ShowCard(TemplateProperties props)
        {
            props.UpdateProperties();
            this.cardDesign.Properties = props;
            // The card's own zoom and picture location are restored into the design control, so
            // each card keeps its own view when switching between cards.
            this.cardDesign.Zoom = props.Zoom;
            this.cardDesign.ImageLocation = props.Location;
            this.checkLockImage.Checked = props.LockImage;
            // Clearing and then reassigning makes the grid take props afresh even when it is
            // already the object shown, so properties added by UpdateProperties appear.
            this.propertyGrid.SelectedObject = null;
            this.propertyGrid.SelectedObject = props;
            this.cardDesign.Invalidate();
        }

        /// <summary>
        /// Brings the list's names, the grid and the design in line with the cards.
        /// </summary>
        private void RefreshCards()
        {
            foreach (CardItem item in this.listCards.Items)
            {
                // Each item's text is recomputed from ToString, so names changed by another window
                // show up in the list.
                item.Text = item.ToString();
            }
            if (this.SelectedCard != null)
            {
                this.ShowCard(this.SelectedCard);
            }
        }

        /// <summary>
        /// The deck as the exporters and the file take it: its cards, its back and its characters,
        /// with its images. For printing, the back and then the characters follow the cards in the
        /// Cards list.
        /// </summary>
        private TemplateDeckDesign BuildDeck(bool forPrint)
        {
            TemplateDeckDesign deck = new TemplateDeckDesign();
            deck.DeckName = this.textDeckName.Text;
            deck.DeckDescription = this.textDeckDescription.Text;
            deck.DeckX = (int)this.numDeckX.Value;
            deck.DeckY = (int)this.numDeckY.Value;
            foreach (ImageListItem item in TheImageList)
            {
                deck.AddImage(item.Text, item.image, item.SubItems[1].Text);
            }

            // Cards are split by Type, so that Back and Damage cards can either follow all the
            // other cards in print order or go into the deck's separate lists. Example: a list of
            // Back, A, Damage1, B gives print Cards A, B, Back, Damage1. For the file it gives
            // Cards A, B, with Back among the backs and Damage1 among the characters.
            List<TemplateProperties> backs = new List<TemplateProperties>();
            List<TemplateProperties> characters = new List<TemplateProperties>();
            foreach (CardItem item in this.listCards.Items)
            {
                if (item.Properties.Type == "Back")
                    backs.Add(item.Properties);
                else if (item.Properties.Type == "Damage")
                    characters.Add(item.Properties);
                else
                    deck.AddCard(item.Properties);
            }
            foreach (TemplateProperties back in backs)
            {
                if (forPrint)
                    deck.AddCard(back);
                else
                    deck.AddBack(back);
            }
            foreach (TemplateProperties character in characters)
            {
                if (forPrint)
                    deck.AddCard(character);
                else
                    deck.AddDamage(character);
            }
            return deck;
        }

        private void SaveDeck(string file)
        {
            // Saves the file form of the deck, with backs and characters kept apart, and records
            // the selected template's name in it. The writer is closed before the path becomes the
            // deck file and joins the recent list.
            TemplateDeckDesign deck = this.BuildDeck(false);
            deck.TemplateName = TemplateConfiguration.GetSelectedTemplate();
            XmlSerializer serializer = new XmlSerializer(typeof(TemplateDeckDesign));
            using (StreamWriter writer = new StreamWriter(file))
            {
                serializer.Serialize(writer, deck);
            }
            this.deckFile = file;
            this.Text = "DeckDesigner - " + Path.GetFileName(file);
            TemplateConfiguration.AddRecentFile(file);
            this.UpdateRecentFiles();
        }

        /// <summary>
        /// Opens a deck on its own template, each card brought in line with that template.
        /// </summary>
        private void OpenDeck(string file)
        {
            // The whole file is deserialized before anything is cleared, so a read that throws
            // leaves the current deck on screen.
            XmlSerializer serializer = new XmlSerializer(typeof(TemplateDeckDesign));
            TemplateDeckDesign deck;
            using (FileStream stream = File.OpenRead(file))
            {
                deck = (TemplateDeckDesign)serializer.Deserialize(stream);
            }

            TheImageList.Clear();
            string[] names = deck.ImageNames;
            Image[] images = deck.GetImages();
            // Names and images are paired by position, so ImageNames must be at least as long as
            // GetImages. Their order sets the one-based indices that cards refer to.
            for (int i = 0; i < images.Length; i++)
            {
                TheImageList.Add(new ImageListItem(names[i], images[i]));
            }

            this.listCards.Items.Clear();
            TemplateProperties template = TemplateDeck.GetTemplateProperties();
            // The list is rebuilt as cards, then backs, then characters. On an opened deck the
            // back therefore follows the cards, rather than leading as it does in a new deck.
            List<TemplateProperties> all = new List<TemplateProperties>(deck.Cards);
            all.AddRange(deck.CardBacks);
            all.AddRange(deck.Characters);
            foreach (TemplateProperties props in all)
            {
                // Each card is fitted to the currently selected template: properties it lacks are
                // copied in, properties the template lacks are dropped, and then UpdateProperties
                // runs.
                props.CopyMissingProperties(template);
                props.RemoveExtraProperties(template);
                props.UpdateProperties();
                this.listCards.Items.Add(new CardItem(props));
            }

            this.textDeckName.Text = deck.DeckName;
            this.textDeckDescription.Text = deck.DeckDescription;
            this.numDeckX.Value = deck.DeckX;
            this.numDeckY.Value = deck.DeckY;
            this.deckFile = file;
            this.Text = "DeckDesigner - " + Path.GetFileName(file);
            TemplateConfiguration.AddRecentFile(file);
            this.UpdateRecentFiles();
            // The first item, whatever its type, becomes the selected and shown card.
            if (this.listCards.Items.Count > 0)
            {
                this.listCards.Items[0].Selected = true;
                this.ShowCard(((CardItem)this.listCards.Items[0]).Properties);
            }
        }

        private void UpdateRecentFiles()
        {
            // The submenu is rebuilt from TemplateConfiguration on every call. Each item's text is
            // the file path that menuRecentFile_Click opens, and the submenu is disabled when the
            // list is empty.
            this.menuRecentFiles.DropDownItems.Clear();
            foreach (string file in TemplateConfiguration.GetRecentFiles())
            {
                ToolStripMenuItem item = new ToolStripMenuItem(file);
                item.Click += new EventHandler(this.menuRecentFile_Click);
                this.menuRecentFiles.DropDownItems.Add(item);
            }
            this.menuRecentFiles.Enabled = this.menuRecentFiles.DropDownItems.Count > 0;
        }

        /// <summary>
        /// The image with this one-based index was removed from TheImageList: every card's
        /// references to it become none, and those past it move down by one.
        /// </summary>
        public void ImageDeleted(int index)
        {
            foreach (CardItem item in this.listCards.Items)
            {
                TemplateProperties props = item.Properties;
                // ImageIndex and every named image choice are remapped the same way, where 0 means
                // no image.
                props.ImageIndex = Reindex(props.ImageIndex, index);
                // Keys are copied to a list first, so the loop is unaffected if SetImageProperty
                // changes props.Images.
                foreach (string name in new List<string>(props.Images.Keys))
                {
                    ImageChoice old = props.Images[name];
                    ImageChoice choice = new ImageChoice();
                    choice.iImage = Reindex(old.iImage, index);
                    // A choice left with no image also gets the name None.
                    choice.szImage = choice.iImage > 0 ? old.szImage : "None";
                    props.SetImageProperty(name, choice);
                }
            }
            this.RefreshCards();
        }

        private static int Reindex(int image, int deleted)
        {
            // Example with image 3 deleted: 3 becomes 0 (none), 5 becomes 4, and 2 stays 2.
            if (image == deleted)
                return 0;
            return image > deleted ? image - 1 : image;
        }

        /// <summary>
        /// Runs an export on a worker thread, showing its progress until it ends. The card shown
        /// is let go meanwhile, so that the window draws nothing the export draws.
        /// </summary>
        private void RunExport(ParameterizedThreadStart export)
        {
            // The selected card is remembered, then unbound from the design and the grid, so
            // neither redraws it while the worker thread uses the deck.
            TemplateProperties selected = this.SelectedCard;
            this.cardDesign.Properties = null;
            this.propertyGrid.SelectedObject = null;
            ProgressWindow progress = new ProgressWindow();
            // The export gets the ProgressWindow as its thread argument. ShowDialog blocks this
            // thread until that window closes, and Join then waits for the export to finish before
            // the card is shown again.
            Thread thread = new Thread(export);
            thread.Start(progress);
            progress.ShowDialog(this);
            thread.Join();
            if (selected != null)
            {
                this.ShowCard(selected);
            }
        }
        #endregion

        #region Commands
        private void menuNew_Click(object sender, EventArgs e)
        {
            this.NewDeck();
        }

        private void menuOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Deck files (*.xml)|*.xml|All files (*.*)|*.*";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this.OpenDeck(dialog.FileName);
            }
        }

        private void menuRecentFile_Click(object sender, EventArgs e)
        {
            this.OpenDeck(((ToolStripMenuItem)sender).Text);
        }

        private void menuSave_Click(object sender, EventArgs e)
        {
            // With no file yet, Save acts as Save As.
            if (this.deckFile == null)
                this.menuSaveAs_Click(sender, e);
            else
                this.SaveDeck(this.deckFile);
        }

        private void menuSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Deck files (*.xml)|*.xml";
            dialog.DefaultExt = "xml";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this.SaveDeck(dialog.FileName);
            }
        }

        private void menuPrint_Click(object sender, EventArgs e)
        {
            // Only the Print Draft menu item asks for a draft; Print and the toolbar Print button
            // pass false. The printed deck has its backs and characters placed after the other
            // cards.
            new DeckDoc(this.BuildDeck(true)).DoPrint(sender == this.menuPrintDraft);
            this.RefreshCards();
        }

        private void menuPrintPreview_Click(object sender, EventArgs e)
        {
            // Uses the same draft rule and print-ordered deck as printing.
            new DeckDoc(this.BuildDeck(true)).ShowPreview(sender == this.menuPrintPreviewDraft);
            this.RefreshCards();
        }

        private void menuExportPdf_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "PDF files (*.pdf)|*.pdf";
            dialog.DefaultExt = "pdf";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // The PDF export gets the file form of the deck and runs on a worker thread
                // through RunExport.
                this.RunExport(new PDFExporter(this.BuildDeck(false), dialog.FileName).ExportDeck);
            }
        }

        private void menuExportVassal_Click(object sender, EventArgs e)
        {
            // Only the 2.3 item picks Vassal2_3; the 3.2 item falls through to Vassal3_2. The
            // default extension follows the version: mdx or vmdx.
            VassalVersion version = sender == this.menuExportVassal23 ? VassalVersion.Vassal2_3 : VassalVersion.Vassal3_2;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "VASSAL extensions (*.vmdx;*.mdx)|*.vmdx;*.mdx";
            dialog.DefaultExt = version == VassalVersion.Vassal2_3 ? "mdx" : "vmdx";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                TemplateDeckDesign deck = this.BuildDeck(false);
                // The deck's first back is passed separately, alongside the deck itself.
                this.RunExport(new VassalExporter(version, deck.CardBacks[0], deck, dialog.FileName).ExportDeck);
            }
        }

        private void menuExportVG_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                TemplateDeckDesign deck = this.BuildDeck(false);
                // Unlike the PDF and VASSAL exports, this one runs on the UI thread with no
                // progress window, then refreshes the cards.
                VGExporter.ExportDeck(deck.CardBacks[0], deck, dialog.SelectedPath);
                this.RefreshCards();
            }
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A new card takes the face of the card shown, or the template's first face when that is
        /// the back or a character.
        /// </summary>
        private void menuAddCard_Click(object sender, EventArgs e)
        {
            // Faces are scanned for the selected card's type. When nothing is selected, or that
            // type is not among the faces, the first face's type is kept.
            TemplateDeck deck = TemplateDeck.GetTemplateDeck();
            string face = deck.Faces[0].Type;
            foreach (TemplateFace f in deck.Faces)
            {
                if (this.SelectedCard != null && f.Type == this.SelectedCard.Type)
                {
                    face = f.Type;
                }
            }
            this.AddToList(NewCard(face));
        }

        private void menuAddCharacter_Click(object sender, EventArgs e)
        {
            // Characters use the Damage type, which BuildDeck keeps apart from the other cards.
            this.AddToList(NewCard("Damage"));
        }

        /// <summary>
        /// Deletes the card shown; the deck keeps its back.
        /// </summary>
        private void menuDeleteCard_Click(object sender, EventArgs e)
        {
            // Back cards are never removed here, and with nothing selected there is nothing to do.
            if (this.SelectedCard == null || this.SelectedCard.Type == "Back")
                return;
            int index = this.listCards.SelectedIndices[0];
            this.listCards.Items.RemoveAt(index);
            // Selects the item now at the same index, or the last one when the removed item was
            // last. Example: removing index 2 of 3 items leaves 2, so index 1 is selected.
            index = Math.Min(index, this.listCards.Items.Count - 1);
            this.listCards.Items[index].Selected = true;
            this.ShowCard(((CardItem)this.listCards.Items[index]).Properties);
        }

        private void menuImages_Click(object sender, EventArgs e)
        {
            ImageList.CreateForm(0).ShowDialog(this);
            // Whatever the images window changed is picked up by RefreshCards afterwards.
            this.RefreshCards();
        }

        private void menuApplyToCards_Click(object sender, EventArgs e)
        {
            if (this.SelectedCard == null)
                return;
            // The dialog gets the selected card and the print-ordered deck, in which backs and
            // characters sit in Cards with the other cards.
            new CardList(this.SelectedCard, this.BuildDeck(true)).ShowDialog(this);
            this.RefreshCards();
        }

        private void menuPreviewCard_Click(object sender, EventArgs e)
        {
            TemplateProperties props = this.SelectedCard;
            if (props == null)
                return;
            // The index 0 is not used for Card and Back previews. The card is shown again after
            // the dialog closes.
            new CardPreview(props, 0, props.Type == "Back" ? PreviewType.Back : PreviewType.Card).ShowDialog(this);
            this.ShowCard(props);
        }

        private void menuOptions_Click(object sender, EventArgs e)
        {
            OptionsForm options = new OptionsForm();
            // Options are loaded into the form and written back only when it closes with OK.
            options.PdfJpegQuality = TemplateConfiguration.GetPdfJpegQuality();
            options.VassalJpegQuality = TemplateConfiguration.GetVassalJpegQuality();
            options.PdfHighQuality = TemplateConfiguration.GetPdfHQResampling();
            options.VassalHighQuality = TemplateConfiguration.GetVassalHQResampling();
            if (options.ShowDialog(this) == DialogResult.OK)
            {
                TemplateConfiguration.SetPdfJpegQuality(options.PdfJpegQuality);
                TemplateConfiguration.SetVassalJpegQuality(options.VassalJpegQuality);
                TemplateConfiguration.SetPdfHQResampling(options.PdfHighQuality);
                TemplateConfiguration.SetVassalHQResampling(options.VassalHighQuality);
            }
        }

        private void menuTemplate_Click(object sender, EventArgs e)
        {
            TemplateSelection selection = new TemplateSelection();
            if (selection.ShowDialog(this) == DialogResult.OK)
            {
                // Changing the template discards the open deck, since cards are built from the
                // template's properties.
                TemplateConfiguration.SetSelectedTemplate(selection.Template);
                this.NewDeck();
            }
        }

        private void listCards_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips a card that is already bound to the design, and the moment during a selection
            // change when nothing is selected.
            if (this.SelectedCard != null && this.SelectedCard != this.cardDesign.Properties)
            {
                this.ShowCard(this.SelectedCard);
            }
        }

        /// <summary>
        /// A new face or subtype brings its properties, with the template's defaults.
        /// </summary>
        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            TemplateProperties props = this.SelectedCard;
            string name = e.ChangedItem.PropertyDescriptor.Name;
            // Only a change of Type or Subtype copies in the template's missing properties and
            // shows the card again, so the grid lists the new face's properties. Every change
            // renames the selected item and repaints the design.
            if (name == "Type" || name == "Subtype")
            {
                props.CopyMissingProperties(TemplateDeck.GetTemplateProperties());
                this.ShowCard(props);
            }
            this.listCards.SelectedItems[0].Text = this.listCards.SelectedItems[0].ToString();
            this.cardDesign.Invalidate();
        }

        private void checkLockImage_CheckedChanged(object sender, EventArgs e)
        {
            // No card is bound during an export. ShowCard setting Checked also lands here, writing
            // the card's own value back.
            if (this.cardDesign.Properties != null)
            {
                this.cardDesign.Properties.LockImage = this.checkLockImage.Checked;
            }
        }

        private void zoomIn_Click(object sender, EventArgs e)
        {
            this.cardDesign.ZoomIn();
        }

        private void zoomOut_Click(object sender, EventArgs e)
        {
            this.cardDesign.ZoomOut();
        }

        private void zoomReset_Click(object sender, EventArgs e)
        {
            this.cardDesign.ZoomReset();
        }
        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuNew;
        private System.Windows.Forms.ToolStripMenuItem menuOpen;
        private System.Windows.Forms.ToolStripMenuItem menuRecentFiles;
        private System.Windows.Forms.ToolStripMenuItem menuSave;
        private System.Windows.Forms.ToolStripMenuItem menuSaveAs;
        private System.Windows.Forms.ToolStripMenuItem menuPrint;
        private System.Windows.Forms.ToolStripMenuItem menuPrintDraft;
        private System.Windows.Forms.ToolStripMenuItem menuPrintPreview;
        private System.Windows.Forms.ToolStripMenuItem menuPrintPreviewDraft;
        private System.Windows.Forms.ToolStripMenuItem menuExportPdf;
        private System.Windows.Forms.ToolStripMenuItem menuExportVassal;
        private System.Windows.Forms.ToolStripMenuItem menuExportVassal23;
        private System.Windows.Forms.ToolStripMenuItem menuExportVassal32;
        private System.Windows.Forms.ToolStripMenuItem menuExportVG;
        private System.Windows.Forms.ToolStripMenuItem menuExit;
        private System.Windows.Forms.ToolStripMenuItem menuDeck;
        private System.Windows.Forms.ToolStripMenuItem menuAddCard;
        private System.Windows.Forms.ToolStripMenuItem menuAddCharacter;
        private System.Windows.Forms.ToolStripMenuItem menuDeleteCard;
        private System.Windows.Forms.ToolStripMenuItem menuImages;
        private System.Windows.Forms.ToolStripMenuItem menuApplyToCards;
        private System.Windows.Forms.ToolStripMenuItem menuPreviewCard;
        private System.Windows.Forms.ToolStripMenuItem menuTools;
        private System.Windows.Forms.ToolStripMenuItem menuOptions;
        private System.Windows.Forms.ToolStripMenuItem menuTemplate;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.Label labelDeckName;
        private System.Windows.Forms.TextBox textDeckName;
        private System.Windows.Forms.Label labelDeckDescription;
        private System.Windows.Forms.TextBox textDeckDescription;
        private System.Windows.Forms.Label labelDeckX;
        private System.Windows.Forms.NumericUpDown numDeckX;
        private System.Windows.Forms.Label labelDeckY;
        private System.Windows.Forms.NumericUpDown numDeckY;
        private System.Windows.Forms.ListView listCards;
        private System.Windows.Forms.ColumnHeader columnCard;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private DeckDesigner.TemplateCardDesign cardDesign;
        private System.Windows.Forms.CheckBox checkLockImage;
        private System.Windows.Forms.Button bttnZoomIn;
        private System.Windows.Forms.Button bttnZoomOut;
        private System.Windows.Forms.Button bttnZoomReset;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private ToolStripMenuItem MenuItem(string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            // A null handler leaves the item with no Click, as for submenu parents such as File or
            // Recent Files.
            if (click != null)
            {
                item.Click += click;
            }
            return item;
        }

        private void ToolButton(string text, Image image, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text, image, click);
            // Buttons show only their image, while the text stays the button's Text.
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStrip.Items.Add(button);
        }

        /// <summary>
        /// Print and Print Draft share one handler, as do the two VASSAL items, so those handlers
        /// tell their items apart by sender. Toolbar buttons pass themselves as sender and so take
        /// the non-draft path.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.menuNew = this.MenuItem("&New Deck", new EventHandler(this.menuNew_Click));
            this.menuOpen = this.MenuItem("&Open...", new EventHandler(this.menuOpen_Click));
            this.menuRecentFiles = this.MenuItem("&Recent Files", null);
            this.menuSave = this.MenuItem("&Save", new EventHandler(this.menuSave_Click));
            this.menuSaveAs = this.MenuItem("Save &As...", new EventHandler(this.menuSaveAs_Click));
            this.menuPrint = this.MenuItem("&Print...", new EventHandler(this.menuPrint_Click));
            this.menuPrintDraft = this.MenuItem("Print &Draft...", new EventHandler(this.menuPrint_Click));
            this.menuPrintPreview = this.MenuItem("Print Pre&view...", new EventHandler(this.menuPrintPreview_Click));
            this.menuPrintPreviewDraft = this.MenuItem("Print Preview Dra&ft...", new EventHandler(this.menuPrintPreview_Click));
            this.menuExportPdf = this.MenuItem("Export P&DF...", new EventHandler(this.menuExportPdf_Click));
            this.menuExportVassal = this.MenuItem("Export &VASSAL", null);
            this.menuExportVassal23 = this.MenuItem("VASSAL &2.3...", new EventHandler(this.menuExportVassal_Click));
            this.menuExportVassal32 = this.MenuItem("VASSAL &3.2...", new EventHandler(this.menuExportVassal_Click));
            this.menuExportVG = this.MenuItem("Export V&G...", new EventHandler(this.menuExportVG_Click));
            this.menuExit = this.MenuItem("E&xit", new EventHandler(this.menuExit_Click));
            this.menuFile = this.MenuItem("&File", null);
            this.menuAddCard = this.MenuItem("&Add Card", new EventHandler(this.menuAddCard_Click));
            this.menuAddCharacter = this.MenuItem("Add C&haracter", new EventHandler(this.menuAddCharacter_Click));
            this.menuDeleteCard = this.MenuItem("&Delete Card", new EventHandler(this.menuDeleteCard_Click));
            this.menuImages = this.MenuItem("&Images...", new EventHandler(this.menuImages_Click));
            this.menuApplyToCards = this.MenuItem("Apply to &Cards...", new EventHandler(this.menuApplyToCards_Click));
            this.menuPreviewCard = this.MenuItem("&Preview Card...", new EventHandler(this.menuPreviewCard_Click));
            this.menuDeck = this.MenuItem("&Deck", null);
            this.menuOptions = this.MenuItem("&Options...", new EventHandler(this.menuOptions_Click));
            this.menuTemplate = this.MenuItem("&Template...", new EventHandler(this.menuTemplate_Click));
            this.menuTools = this.MenuItem("&Tools", null);
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.labelDeckName = new System.Windows.Forms.Label();
            this.textDeckName = new System.Windows.Forms.TextBox();
            this.labelDeckDescription = new System.Windows.Forms.Label();
            this.textDeckDescription = new System.Windows.Forms.TextBox();
            this.labelDeckX = new System.Windows.Forms.Label();
            this.numDeckX = new System.Windows.Forms.NumericUpDown();
            this.labelDeckY = new System.Windows.Forms.Label();
            this.numDeckY = new System.Windows.Forms.NumericUpDown();
            this.listCards = new System.Windows.Forms.ListView();
            this.columnCard = new System.Windows.Forms.ColumnHeader();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.cardDesign = new DeckDesigner.TemplateCardDesign();
            this.checkLockImage = new System.Windows.Forms.CheckBox();
            this.bttnZoomIn = new System.Windows.Forms.Button();
            this.bttnZoomOut = new System.Windows.Forms.Button();
            this.bttnZoomReset = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numDeckX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDeckY)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuExportVassal.DropDownItems.AddRange(new ToolStripItem[] { this.menuExportVassal23, this.menuExportVassal32 });
            this.menuFile.DropDownItems.AddRange(new ToolStripItem[] {
                this.menuNew, this.menuOpen, this.menuRecentFiles, this.menuSave, this.menuSaveAs,
                new ToolStripSeparator(), this.menuPrint, this.menuPrintDraft, this.menuPrintPreview, this.menuPrintPreviewDraft,
                new ToolStripSeparator(), this.menuExportPdf, this.menuExportVassal, this.menuExportVG,
                new ToolStripSeparator(), this.menuExit });
            this.menuDeck.DropDownItems.AddRange(new ToolStripItem[] {
                this.menuAddCard, this.menuAddCharacter, this.menuDeleteCard,
                new ToolStripSeparator(), this.menuImages, this.menuApplyToCards, this.menuPreviewCard });
            this.menuTools.DropDownItems.AddRange(new ToolStripItem[] { this.menuOptions, this.menuTemplate });
            this.menuStrip.Items.AddRange(new ToolStripItem[] { this.menuFile, this.menuDeck, this.menuTools });
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(884, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.ToolButton("New Deck", Properties.Resources.new_deck, new EventHandler(this.menuNew_Click));
            this.ToolButton("Open", Properties.Resources.open16, new EventHandler(this.menuOpen_Click));
            this.ToolButton("Save", Properties.Resources.save16, new EventHandler(this.menuSave_Click));
            this.ToolButton("Print", Properties.Resources.print16, new EventHandler(this.menuPrint_Click));
            this.ToolButton("Print Preview", Properties.Resources.print_preview16, new EventHandler(this.menuPrintPreview_Click));
            this.ToolButton("Add Card", Properties.Resources.add_card, new EventHandler(this.menuAddCard_Click));
            this.ToolButton("Add Character", Properties.Resources.damage, new EventHandler(this.menuAddCharacter_Click));
            this.ToolButton("Images", Properties.Resources.images, new EventHandler(this.menuImages_Click));
            this.ToolButton("Apply to Cards", Properties.Resources.images2, new EventHandler(this.menuApplyToCards_Click));
            this.ToolButton("Preview Card", Properties.Resources.card_back, new EventHandler(this.menuPreviewCard_Click));
            this.ToolButton("Export PDF", Properties.Resources.photos, new EventHandler(this.menuExportPdf_Click));
            this.ToolButton("Zoom In", Properties.Resources.zoomin16, new EventHandler(this.zoomIn_Click));
            this.ToolButton("Zoom Out", Properties.Resources.zoomout16, new EventHandler(this.zoomOut_Click));
            this.ToolButton("Reset Zoom", Properties.Resources.zoomrest16, new EventHandler(this.zoomReset_Click));
            this.toolStrip.Location = new System.Drawing.Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(884, 25);
            this.toolStrip.TabIndex = 1;
            // 
            // labelDeckName
            // 
            this.labelDeckName.AutoSize = true;
            this.labelDeckName.Location = new System.Drawing.Point(12, 60);
            this.labelDeckName.Name = "labelDeckName";
            this.labelDeckName.Text = "Deck name:";
            // 
            // textDeckName
            // 
            this.textDeckName.Location = new System.Drawing.Point(90, 57);
            this.textDeckName.Name = "textDeckName";
            this.textDeckName.Size = new System.Drawing.Size(170, 20);
            this.textDeckName.TabIndex = 2;
            // 
            // labelDeckDescription
            // 
            this.labelDeckDescription.AutoSize = true;
            this.labelDeckDescription.Location = new System.Drawing.Point(12, 86);
            this.labelDeckDescription.Name = "labelDeckDescription";
            this.labelDeckDescription.Text = "Description:";
            // 
            // textDeckDescription
            // 
            this.textDeckDescription.Location = new System.Drawing.Point(90, 83);
            this.textDeckDescription.Multiline = true;
            this.textDeckDescription.Name = "textDeckDescription";
            this.textDeckDescription.Size = new System.Drawing.Size(170, 46);
            this.textDeckDescription.TabIndex = 3;
            // 
            // labelDeckX
            // 
            this.labelDeckX.AutoSize = true;
            this.labelDeckX.Location = new System.Drawing.Point(12, 138);
            this.labelDeckX.Name = "labelDeckX";
            this.labelDeckX.Text = "VASSAL x:";
            // 
            // numDeckX
            // 
            this.numDeckX.Location = new System.Drawing.Point(90, 135);
            this.numDeckX.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numDeckX.Name = "numDeckX";
            this.numDeckX.Size = new System.Drawing.Size(60, 20);
            this.numDeckX.TabIndex = 4;
            // 
            // labelDeckY
            // 
            this.labelDeckY.AutoSize = true;
            this.labelDeckY.Location = new System.Drawing.Point(160, 138);
            this.labelDeckY.Name = "labelDeckY";
            this.labelDeckY.Text = "y:";
            // 
            // numDeckY
            // 
            this.numDeckY.Location = new System.Drawing.Point(180, 135);
            this.numDeckY.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numDeckY.Name = "numDeckY";
            this.numDeckY.Size = new System.Drawing.Size(80, 20);
            this.numDeckY.TabIndex = 5;
            // 
            // listCards
            // 
            this.listCards.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listCards.Columns.Add(this.columnCard);
            this.listCards.FullRowSelect = true;
            this.listCards.HideSelection = false;
            this.listCards.Location = new System.Drawing.Point(12, 164);
            this.listCards.MultiSelect = false;
            this.listCards.Name = "listCards";
            this.listCards.Size = new System.Drawing.Size(248, 426);
            this.listCards.TabIndex = 6;
            this.listCards.View = System.Windows.Forms.View.Details;
            this.listCards.SelectedIndexChanged += new System.EventHandler(this.listCards_SelectedIndexChanged);
            // 
            // columnCard
            // 
            this.columnCard.Text = "Cards";
            this.columnCard.Width = 240;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid.Location = new System.Drawing.Point(270, 57);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(360, 533);
            this.propertyGrid.TabIndex = 7;
            this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            // 
            // cardDesign
            // 
            this.cardDesign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cardDesign.Location = new System.Drawing.Point(648, 57);
            this.cardDesign.Name = "cardDesign";
            this.cardDesign.Size = new System.Drawing.Size(218, 300);
            this.cardDesign.TabIndex = 8;
            // 
            // checkLockImage
            // 
            this.checkLockImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkLockImage.AutoSize = true;
            this.checkLockImage.Location = new System.Drawing.Point(648, 398);
            this.checkLockImage.Name = "checkLockImage";
            this.checkLockImage.TabIndex = 12;
            this.checkLockImage.Text = "Lock image";
            this.checkLockImage.CheckedChanged += new System.EventHandler(this.checkLockImage_CheckedChanged);
            // 
            // bttnZoomIn
            // 
            this.bttnZoomIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnZoomIn.Location = new System.Drawing.Point(648, 366);
            this.bttnZoomIn.Name = "bttnZoomIn";
            this.bttnZoomIn.Size = new System.Drawing.Size(70, 23);
            this.bttnZoomIn.TabIndex = 9;
            this.bttnZoomIn.Text = "Zoom in";
            this.bttnZoomIn.Click += new System.EventHandler(this.zoomIn_Click);
            // 
            // bttnZoomOut
            // 
            this.bttnZoomOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnZoomOut.Location = new System.Drawing.Point(722, 366);
            this.bttnZoomOut.Name = "bttnZoomOut";
            this.bttnZoomOut.Size = new System.Drawing.Size(70, 23);
            this.bttnZoomOut.TabIndex = 10;
            this.bttnZoomOut.Text = "Zoom out";
            this.bttnZoomOut.Click += new System.EventHandler(this.zoomOut_Click);
            // 
            // bttnZoomReset
            // 
            this.bttnZoomReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnZoomReset.Location = new System.Drawing.Point(796, 366);
            this.bttnZoomReset.Name = "bttnZoomReset";
            this.bttnZoomReset.Size = new System.Drawing.Size(70, 23);
            this.bttnZoomReset.TabIndex = 11;
            this.bttnZoomReset.Text = "Reset";
            this.bttnZoomReset.Click += new System.EventHandler(this.zoomReset_Click);
            // 
            // DesignerMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(884, 602);
            this.Controls.Add(this.bttnZoomReset);
            this.Controls.Add(this.bttnZoomOut);
            this.Controls.Add(this.bttnZoomIn);
            this.Controls.Add(this.checkLockImage);
            this.Controls.Add(this.cardDesign);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.listCards);
            this.Controls.Add(this.numDeckY);
            this.Controls.Add(this.labelDeckY);
            this.Controls.Add(this.numDeckX);
            this.Controls.Add(this.labelDeckX);
            this.Controls.Add(this.textDeckDescription);
            this.Controls.Add(this.labelDeckDescription);
            this.Controls.Add(this.textDeckName);
            this.Controls.Add(this.labelDeckName);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "DesignerMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DeckDesigner";
            ((System.ComponentModel.ISupportInitialize)(this.numDeckX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDeckY)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
