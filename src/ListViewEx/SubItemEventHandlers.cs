/*
 * Declares the delegate types used for sub-item events and for the end of sub-item editing.
 */
using System.Windows.Forms;

namespace ListViewEx
{
	// Event handlers
	public delegate void SubItemEventHandler(object sender, SubItemEventArgs e);
	public delegate void SubItemEndEditingEventHandler(object sender, SubItemEndEditingEventArgs e);


}
