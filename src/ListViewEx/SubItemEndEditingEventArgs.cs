using System.Windows.Forms;

namespace ListViewEx
{
	/// <summary>
	/// Event subscriber arguments triggered an editing session of a sub item ends.
	/// </summary>
	public class SubItemEndEditingEventArgs : SubItemEventArgs
	{
		private string _text = string.Empty;
		/// <summary>
		/// The constructor always overwrites this default. Handlers can change both values to alter
		/// the text written back or to abort the edit.
		/// </summary>
		private bool _cancel = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="item">Item hit</param>
		/// <param name="subItem">Sub item hit</param>
		/// <param name="display">The subitem's text to display</param>
		/// <param name="cancel">Flag indicating if the editing of the cell
		/// should be aborted</param>
		public SubItemEndEditingEventArgs(ListViewItem item, int subItem, 
			string display, bool cancel) : base (item, subItem)
		{
			// The display text may be null; no value is checked here.
			_text = display;
			_cancel = cancel;
		}

		/// <summary>
		/// Get/Set Text value
		/// </summary>
		public string DisplayText
		{
			get { return _text; }
			set { _text = value; }
		}

		/// <summary>
		/// Get/Set Cancel value
		/// </summary>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
	}
}
