// Stand-in for the Welririx web UI framework's controls. They derive from System.Web controls;
// a bound control names its value's place with Bind ("Review.ReviewType.Code"), and the host
// fills and reads them (see Host.cs).
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	// A control that holds a value the user can type.
	public interface IValueControl
	{
		string Bind { get; set; }
		object Value { get; set; }
		bool Required { get; set; }
	}

	public class EditBox : WebControl, IValueControl
	{
		public string Bind { get; set; }
		public object Value { get; set; }
		public bool Required { get; set; }
		public string DataType { get; set; }
		public string Caption { get; set; }
		public bool ReadOnly { get; set; }
		// The handler of the look-up button beside the box.
		public string OnPopup { get; set; }
	}

	public class CheckBox : WebControl, IValueControl
	{
		public string Bind { get; set; }
		public object Value { get; set; }
		public bool Required { get; set; }
		public string Caption { get; set; }

		public bool Checked
		{
			get { return Value is bool && (bool)Value; }
			set { Value = value; }
		}
	}

	// A from..to range of a search.
	public class SearchRange : WebControl, IValueControl
	{
		public string Bind { get; set; }
		public object Value { get; set; }
		public bool Required { get; set; }
		public string DataType { get; set; }
		public string Caption { get; set; }
	}

	public class Label : System.Web.UI.WebControls.Label
	{
		// A link: the handler its click fires.
		public string OnClick { get; set; }

		public bool IsVisible
		{
			get { return Visible; }
			set { Visible = value; }
		}
	}

	public class Button : WebControl
	{
		public string Text { get; set; }
		public string OnClick { get; set; }
	}

	public class TextButton : Button
	{
	}

	public class GroupBox : WebControl
	{
		public string Caption { get; set; }
	}

	public class GroupArea : GroupBox
	{
	}

	public class NavigationBar : WebControl
	{
	}

	public class HTMLComments : WebControl, IValueControl
	{
		public string Bind { get; set; }
		public object Value { get; set; }
		public bool Required { get; set; }
	}

	public class TextTemplate : WebControl
	{
	}

	public class DropDownItem : WebControl
	{
		public string Text { get; set; }
		public string OnClick { get; set; }
	}

	public class MapDrawer : WebControl
	{
	}

	// Access IDs: 0 allows, -1 denies.
	public class AttachmentsCtl : WebControl
	{
		public bool CanAdd { get; set; }
		public bool CanDelete { get; set; }
		public bool CanView { get; set; }
		public int ViewAccessId { get; set; }
		public int AddAccessId { get; set; }
		public int DeleteAccessId { get; set; }
	}

	public enum DataType { Integer }

	public class AssetControl : WebControl
	{
	}

	public class GridColumn : WebControl
	{
		public GridColumn()
		{
		}

		public GridColumn(string id, string header, string bind)
		{
			ID = id;
			HeaderText = header;
			Bind = bind;
		}

		public string Bind { get; set; }
		public string HeaderText { get; set; }
		public bool IsKey { get; set; }
		public DataType DataType { get; set; }
		public int DecimalPlaces { get; set; }
		// The component a row stands for, and the viewer a click on the cell opens (with the key of ZoomColumn).
		public string Moniker { get; set; }
		public string Zoom { get; set; }
		public string ZoomColumn { get; set; }
		public string SourceMoniker { get; set; }
		public string SourceMode { get; set; }

		public bool HideAlways
		{
			get { return !Visible; }
			set { Visible = !value; }
		}
	}

	public class Grid : WebControl
	{
		private GridState m_State;

		public string Bind { get; set; }
		public string OnAdd { get; set; }
		public string OnChange { get; set; }
		public string OnDelete { get; set; }
		public string OnSelect { get; set; }
		public bool UseBindForId { get; set; }
		public bool MultiSelect { get; set; }
		public string SortColumn { get; set; }
		// The ID of the column whose value is a row's key.
		public string KeyColumn { get; set; }
		// Access IDs: 0 allows, -1 denies.
		public int ViewAccessID { get { return Visible ? 0 : -1; } set { Visible = value >= 0; } }
		public int AddAccessID { get { return CanAdd ? 0 : -1; } set { CanAdd = value >= 0; } }
		public int DeleteAccessID { get { return CanDelete ? 0 : -1; } set { CanDelete = value >= 0; } }

		public bool CanAdd { get { return State.CanAdd; } set { State.CanAdd = value; } }
		public bool CanEdit { get { return State.CanEdit; } set { State.CanEdit = value; } }
		public bool CanDelete { get { return State.CanDelete; } set { State.CanDelete = value; } }

		private readonly List<GridColumn> m_Columns = new List<GridColumn>();

		public List<GridColumn> Columns
		{
			get { return m_Columns; }
		}

		public IEnumerable<GridColumn> GridColumns
		{
			get { return m_Columns; }
		}

		// The grid's rows and selection, as the host keeps them between requests.
		public GridState State
		{
			get
			{
				if (m_State == null)
				{
					m_State = new GridState(this);
				}
				return m_State;
			}
			set { m_State = value; }
		}

		public Result AddData(DataTable table)
		{
			return State.AddData(table);
		}
	}

	public class TabPane : WebControl
	{
		public string SelectedTab { get; set; }

		public IEnumerable<TabPage> Pages
		{
			get { return Controls.OfType<TabPage>(); }
		}
	}

	public class TabPage : WebControl
	{
		public string Title { get; set; }
		public string OnClick { get; set; }
		// The applet whose handler (Method) a click on the tab fires.
		public string Moniker { get; set; }
		public string Method { get; set; }
		public string AppletId { get; set; }

		public Result LoadContent(string url)
		{
			return Welririx.UI.Web.AppletHost.Current.LoadContent(this, url);
		}
	}

	// Holds a contained applet (a moniker) or a user control inside a view.
	public class UserControlContainer : WebControl
	{
		public string AppletMoniker { get; set; }
		public string AppletId { get; set; }
		public object Key { get; set; }
	}

	public class MenuCommand
	{
		public MenuCommand(string text, string handler)
		{
			Text = text;
			Handler = handler;
		}

		public string Text { get; set; }
		public string Handler { get; set; }
	}

	public class MenuCommandCollection : List<MenuCommand>
	{
	}
}
