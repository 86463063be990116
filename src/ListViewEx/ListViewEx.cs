using System;
using System.Drawing;
using System.Windows.Forms;

namespace ListViewEx
{
	/// <summary>
	/// A ListView whose sub items can be edited in place: a click (or a double click) on a cell
	/// raises SubItemClicked, and the handler puts an editor over the cell with StartEditing.
	/// </summary>
	public class ListViewEx : ListView
	{
		private bool _doubleClickActivation = false;
		private Control _editingControl = null;
		private ListViewItem _editItem = null;
		private int _editSubItem = -1;

		/// <summary>
		/// Raised when a sub item is clicked, or double clicked with DoubleClickActivation.
		/// </summary>
		public event SubItemEventHandler SubItemClicked;

		/// <summary>
		/// Raised when an editing session ends, before the text is written to the cell.
		/// </summary>
		public event SubItemEndEditingEventHandler SubItemEndEditing;

		/// <summary>
		/// Whether editing starts on a double click rather than a single one.
		/// </summary>
		public bool DoubleClickActivation
		{
			get { return _doubleClickActivation; }
			set { _doubleClickActivation = value; }
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!_doubleClickActivation)
			{
				RaiseSubItemClicked(e.X, e.Y);
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if (_doubleClickActivation)
			{
				Point pt = PointToClient(Cursor.Position);
				RaiseSubItemClicked(pt.X, pt.Y);
			}
		}

		private void RaiseSubItemClicked(int x, int y)
		{
			ListViewItem item = GetItemAt(x, y);
			if (item == null)
				return;
			for (int i = 0; i < item.SubItems.Count; i++)
			{
				if (GetCellBounds(item, i).Contains(x, y))
				{
					if (SubItemClicked != null)
						SubItemClicked(this, new SubItemEventArgs(item, i));
					return;
				}
			}
		}

		/// <summary>
		/// The cell of a sub item, from the widths of the columns in their display order.
		/// </summary>
		private Rectangle GetCellBounds(ListViewItem item, int subItem)
		{
			Rectangle row = item.GetBounds(ItemBoundsPortion.Entire);
			int left = row.Left;
			foreach (ColumnHeader column in GetColumnsInDisplayOrder())
			{
				if (column.Index == subItem)
					return new Rectangle(left, row.Top, column.Width, row.Height);
				left += column.Width;
			}
			return Rectangle.Empty;
		}

		private ColumnHeader[] GetColumnsInDisplayOrder()
		{
			ColumnHeader[] columns = new ColumnHeader[Columns.Count];
			foreach (ColumnHeader column in Columns)
			{
				columns[column.DisplayIndex] = column;
			}
			return columns;
		}

		/// <summary>
		/// Puts the editor over the cell with the cell's text and focuses it. Enter or leaving the
		/// editor ends the edit with the editor's text; Escape ends it cancelled, with the cell's
		/// own text.
		/// </summary>
		public void StartEditing(Control editor, ListViewItem item, int subItem)
		{
			Rectangle cell = GetCellBounds(item, subItem);
			if (editor.Parent != null)
			{
				cell = editor.Parent.RectangleToClient(RectangleToScreen(cell));
			}
			editor.Bounds = cell;
			string text = item.SubItems[subItem].Text;
			ComboBox combo = editor as ComboBox;
			if (combo != null && combo.DropDownStyle == ComboBoxStyle.DropDownList)
			{
				combo.SelectedIndex = combo.FindStringExact(text);
			}
			else
			{
				editor.Text = text;
			}
			editor.Visible = true;
			editor.BringToFront();
			editor.Focus();

			_editingControl = editor;
			_editItem = item;
			_editSubItem = subItem;
			_editingControl.Leave += new EventHandler(Editor_Leave);
			_editingControl.KeyDown += new KeyEventHandler(Editor_KeyDown);
		}

		private void Editor_Leave(object sender, EventArgs e)
		{
			EndEditing(true);
		}

		private void Editor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				EndEditing(true);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				EndEditing(false);
			}
		}

		private void EndEditing(bool acceptChanges)
		{
			if (_editingControl == null)
				return;
			Control editor = _editingControl;
			_editingControl = null;
			editor.Leave -= new EventHandler(Editor_Leave);
			editor.KeyDown -= new KeyEventHandler(Editor_KeyDown);

			string text = acceptChanges ? editor.Text : _editItem.SubItems[_editSubItem].Text;
			SubItemEndEditingEventArgs e = new SubItemEndEditingEventArgs(_editItem, _editSubItem,
				text, !acceptChanges);
			if (SubItemEndEditing != null)
				SubItemEndEditing(this, e);
			if (!e.Cancel)
			{
				_editItem.SubItems[_editSubItem].Text = e.DisplayText;
			}
			editor.Visible = false;
		}
	}
}
