/*
 * Exercises the dialogs a user edits a deck through: the in-place cell editor of the list view,
 * the grid's image editor with its image list dialog, and the zoomable card preview. The tests
 * drive them without real input. A TextBox subclass raises key events, a stub editor service plays
 * the user inside the shown dialog, and reflection calls the protected mouse handlers. Each test
 * builds its own controls on the images and cards that TestSetup provides.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DeckDesigner;
using Xunit;

namespace DeckDesigner.Tests
{
    public class DialogTests : TestSetup
    {
        /// <summary>
        /// An editor whose keys a test can press.
        /// </summary>
        private class KeyBox : TextBox
        {
            public void Press(Keys key)
            {
                // OnKeyDown is protected on Control, so this public wrapper is the only way the
                // test can reach it.
                OnKeyDown(new KeyEventArgs(key));
            }
        }

        [Fact]
        public void AnInPlaceEditIsWrittenOnEnterAndLeftAsItWasOnEscape()
        {
            Form form = new Form();
            ListViewEx.ListViewEx list = new ListViewEx.ListViewEx();
            list.View = View.Details;
            list.Columns.Add("Image", 100);
            list.Columns.Add("Format", 60);
            list.Items.Add(new ListViewItem(new string[] { "pic.png", "JPG" }));
            KeyBox editor = new KeyBox();
            // Hidden at first, so the later check that it is visible shows that StartEditing
            // itself brought the editor up.
            editor.Visible = false;
            form.Controls.Add(list);
            form.Controls.Add(editor);
            form.Show();
            ListViewEx.SubItemEndEditingEventArgs ended = null;
            // Keeps only the arguments of the latest end of editing, so each check below sees the
            // edit that just ended.
            list.SubItemEndEditing += delegate(object sender, ListViewEx.SubItemEndEditingEventArgs e) { ended = e; };

            // Column 1 is the "Format" sub-item. The editor must open holding that cell's current
            // text.
            list.StartEditing(editor, list.Items[0], 1);
            Assert.True(editor.Visible);
            Assert.Equal("JPG", editor.Text);
            editor.Text = "PNG";
            // Escape ends the edit as cancelled. The typed "PNG" is dropped, and both the event
            // and the cell still show "JPG".
            editor.Press(Keys.Escape);
            Assert.True(ended.Cancel);
            Assert.Equal("JPG", ended.DisplayText);
            Assert.Equal("JPG", list.Items[0].SubItems[1].Text);
            Assert.False(editor.Visible);

            list.StartEditing(editor, list.Items[0], 1);
            editor.Text = "GIF";
            // Enter ends the same kind of edit as accepted, and the typed text replaces the cell's
            // value.
            editor.Press(Keys.Enter);
            Assert.False(ended.Cancel);
            Assert.Equal("GIF", list.Items[0].SubItems[1].Text);
            form.Close();
        }

        /// <summary>
        /// The grid's image editor opens the image list on the current image and gives the one
        /// chosen there.
        /// </summary>
        [Fact]
        public void TheImageEditorGivesTheImageChosenInTheList()
        {
            AddImage("first.png", Color.Red);
            AddImage("second.png", Color.Blue);
            ImageChoice current = new ImageChoice();
            // The current value points at index 1. The stub service checks that the list opens
            // with that index selected.
            current.iImage = 1;
            current.szImage = "first.png";
            Service service = new Service();

            // The context is null because the editor only needs the provider. The provider hands
            // back the stub below for every service type asked for.
            ImageChoice chosen = (ImageChoice)new ImageSelection().EditValue(null, service, current);

            Assert.Equal(1, service.SelectedWhenShown);
            Assert.Equal(2, chosen.iImage);
            Assert.Equal("second.png", chosen.szImage);

            service.Result = DialogResult.Cancel;
            // On Cancel, the editor returns the very object it was given rather than a changed
            // copy.
            Assert.Same(current, new ImageSelection().EditValue(null, service, current));
        }

        /// <summary>
        /// Stands in for both the service provider and the editor service. ShowDialog acts as the
        /// user: it reads the selection the dialog opened with, then picks index 2.
        /// </summary>
        private class Service : IServiceProvider, IWindowsFormsEditorService
        {
            public int SelectedWhenShown;
            public DialogResult Result = DialogResult.OK;
            public object GetService(Type serviceType) { return this; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
            public DialogResult ShowDialog(Form dialog)
            {
                DeckDesigner.ImageList list = ((ImageListForm)dialog).ImageList;
                // The dialog is shown before the selection is read, so the test sees the state the
                // user would see on opening.
                dialog.Show();
                // Recorded while the dialog is up, and checked after EditValue returns.
                SelectedWhenShown = list.Selected();
                list.MakeSelection(2);
                dialog.Hide();
                return Result;
            }
        }

        [Fact]
        public void APreviewShowsTheImageOrTheCard()
        {
            AddImage("first.png", Color.Red);
            TemplateProperties card = Card("Combat");
            foreach (PreviewType type in new PreviewType[] { PreviewType.Image, PreviewType.Card })
            {
                CardPreview preview = new CardPreview(card, 0, type);
                PictureBoxCtrl.PictureBox box = null;
                foreach (Control c in preview.Controls)
                {
                    // The last PictureBox among the preview's direct child controls is the one
                    // kept.
                    box = c as PictureBoxCtrl.PictureBox ?? box;
                }
                Bitmap shown = (Bitmap)box.ImageSource;
                // An image preview shows the bare 60×80 image. A card preview shows the drawn
                // 218×300 card.
                Assert.Equal(type == PreviewType.Image ? new Size(60, 80) : new Size(218, 300), shown.Size);
                Size before = box.View;
                // Zooming in must widen the visible size in both preview modes.
                box.ZoomIn();
                Assert.True(box.View.Width > before.Width);
            }
        }

        /// <summary>
        /// Dragging the zoomed card past the end of its scroll range and back moves it back at once.
        /// </summary>
        [Fact]
        public void APreviewDraggedPastItsEdgeMovesBackAtOnce()
        {
            CardPreview preview = new CardPreview(Card("Combat"), 0, PreviewType.Card);
            preview.Show();
            PictureBoxCtrl.PictureBox box = null;
            foreach (Control c in preview.Controls)
            {
                box = c as PictureBoxCtrl.PictureBox ?? box;
            }
            // Six zoom steps make the picture larger than its panel, so the panel has a scroll
            // range to drag across.
            for (int i = 0; i < 6; i++)
                box.ZoomIn();
            Panel panel = (Panel)box.Controls[0];
            Control picture = panel.Controls[0];
            // The drag starts at y = 0. A move by +5000 goes to y = −5000, far past any scroll
            // range, and the move by −20 goes back to y = 20.
            Mouse(picture, "OnMouseDown", 0);
            Mouse(picture, "OnMouseMove", 5000);
            // The panel's scroll position at the far end of the drag. It is negative once the
            // panel has scrolled.
            int end = panel.AutoScrollPosition.Y;
            Mouse(picture, "OnMouseMove", -20);
            preview.Close();
            Assert.True(end < 0);
            // Moving back by 20 pixels must change the position right away, not only after the
            // overshoot beyond the edge has been undone.
            Assert.True(panel.AutoScrollPosition.Y > end);
        }

        /// <summary>
        /// Calls a protected Control mouse handler by reflection with the left button held. The y
        /// coordinate is −up, so a positive value means a move upward.
        /// </summary>
        private static void Mouse(Control control, string handler, int up)
        {
            typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, -up, 0) });
        }
    }
}
