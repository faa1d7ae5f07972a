// Stand-in for the Welririx info-viewer framework: an applet that shows one component in tabs,
// steps to other records (next / previous) and edits an area of its view.
using System;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public abstract class InfoViewerApplet : VisualApplet
	{
		// The primary component (its ID in CompList) and the key the viewer starts on.
		public virtual Result InitInfoViewer(object key, string componentName)
		{
			SaveStateValue("InfoViewerInitVal", key);
			SaveStateValue("InfoViewerComponentName", componentName);
			PrimaryKey = key;
			return Result.Success;
		}

		// Shows a view in a tab page of a tab pane, selects that tab, then runs InitialLoad(tab page ID).
		public Result FillTab(string tabPaneID, string tabPageID, string url)
		{
			var pane = FindControl(tabPaneID) as TabPane;
			var page = FindControl(tabPageID) as TabPage;
			if (page == null)
			{
				return Result.NoDataFound;
			}
			Result result = page.LoadContent(url);
			(pane ?? page.Parent as TabPane).SelectedTab = page.ID;
			result += Host.RunInitialLoad(this, page.ID);
			return result;
		}

		public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			return ShowRecord(val);
		}

		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			return ShowRecord(val);
		}

		// The viewer and the applets contained in it show the record of that key.
		private Result ShowRecord(object val)
		{
			if (val == null || val is string)
			{
				return Result.Success;
			}
			PrimaryKey = val;
			Result result = Result.Success;
			foreach (VisualDelegate child in ChildDelegates)
			{
				child.Applet.PrimaryKey = val;
				result += Host.Invoke(child.Applet, "LoadPrimaryComponent", new object[0]);
			}
			Host.Refresh(this);
			return result;
		}

		// Opens the controls of an area (the control of that ID, else the whole view) for editing;
		// a CmdUpdateRecordSuccess closes them again.
		public virtual Result InfoEditButtonClicked(string editID)
		{
			Control area = FindControl(editID);
			return Host.BeginEdit(this, area);
		}

		// What the viewer does after the applet saved: the shown component is clean again.
		public Result DefaultSaveRule()
		{
			IsClean = true;
			return Page.AddCommand(new CmdUpdateRecordSuccess());
		}
	}
}
