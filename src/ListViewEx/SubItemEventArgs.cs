using System;
using System.Windows.Forms;

namespace ListViewEx
{
    #region SubItemEvents Class
    /// <summary>
    /// These are the event args of the SubItem events
    /// </summary>
    public class SubItemEventArgs : EventArgs
    {
        /// <summary>
        /// -1 until set. In a ListView, index 0 is the item's own text column.
        /// </summary>
        private int _subItemIndex = -1;	    // Index of the current subitem
        private ListViewItem _item = null;	// Reference to the item at the cursor location

        /// <summary>
        /// Constructor
        /// </summary>
        public SubItemEventArgs(ListViewItem item, int subItem)
        {
            _subItemIndex = subItem;
            _item = item;
        }

        /// <summary>
        /// return the subitem index
        /// </summary>
        public int SubItem
        {
            get { return _subItemIndex; }
        }

        /// <summary>
        /// return the list item
        /// </summary>
        public ListViewItem Item
        {
            get { return _item; }
        }
    }
    #endregion
}
