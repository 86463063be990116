using System;
using System.Windows.Forms;

namespace DeckDesigner
{
    /// <summary>
    /// The user control that shows a card image; TemplateCardDesign derives from it. Mouse input
    /// over a child control, such as an overlay that covers the image, acts on the image itself.
    /// </summary>
    public class TemplateImage : UserControl
    {
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.MouseDown += delegate(object sender, MouseEventArgs me) { this.Focus(); this.OnMouseDown(me); };
            e.Control.MouseMove += delegate(object sender, MouseEventArgs me) { this.OnMouseMove(me); };
            e.Control.MouseUp += delegate(object sender, MouseEventArgs me) { this.OnMouseUp(me); };
            e.Control.MouseWheel += delegate(object sender, MouseEventArgs me) { this.OnMouseWheel(me); };
            e.Control.MouseEnter += delegate(object sender, EventArgs ea) { this.OnMouseEnter(ea); };
            e.Control.MouseLeave += delegate(object sender, EventArgs ea) { this.OnMouseLeave(ea); };
        }
    }
}
