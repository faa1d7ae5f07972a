// Stand-in for the Welririx web UI framework: the page base classes of the views and the page
// commands an applet sends to change what the window shows.
using System;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
		// The moniker of the applet the page belongs to.
		public string Applet { get; set; }

		// The host carries out each command on the window when it is added.
		public Action<PageCommand> CommandSink { get; set; }

		public Result AddCommand(PageCommand command)
		{
			if (CommandSink != null)
			{
				CommandSink(command);
			}
			return Result.Success;
		}
	}

	public class InfoViewerPage : Page
	{
	}

	public abstract class PageCommand
	{
	}

	public class CmdSetControlAttribute : PageCommand
	{
		public CmdSetControlAttribute(string controlID, string attribute, object value)
		{
			ControlID = controlID;
			Attribute = attribute;
			Value = value;
		}

		public string ControlID { get; private set; }
		public string Attribute { get; private set; }
		public object Value { get; private set; }
	}

	public class CmdSetValidationMsg : PageCommand
	{
		public CmdSetValidationMsg(string controlID, string message)
		{
			ControlID = controlID;
			Message = message;
		}

		public string ControlID { get; private set; }
		public string Message { get; private set; }
	}

	public class CmdShowTab : PageCommand
	{
		public CmdShowTab(string tabPaneID, string tabPageID, bool show)
		{
			TabPageID = tabPageID;
			Show = show;
		}

		public string TabPageID { get; private set; }
		public bool Show { get; private set; }
	}

	public class CmdSetInternalButtonDisabled : PageCommand
	{
		public CmdSetInternalButtonDisabled(string buttonID, bool disabled)
			: this(null, buttonID, disabled)
		{
		}

		public CmdSetInternalButtonDisabled(string controlID, string buttonID, bool disabled)
		{
			ControlID = controlID;
			ButtonID = buttonID;
			Disabled = disabled;
		}

		public string ControlID { get; private set; }
		public string ButtonID { get; private set; }
		public bool Disabled { get; private set; }
	}

	public class CmdShowMessageBox : PageCommand
	{
		public enum MessageBoxType { OK, Ok = OK, OKOnly = OK, ERROR }

		public CmdShowMessageBox(string message, MessageBoxType type)
		{
			Message = message;
			Type = type;
		}

		public string Message { get; private set; }
		public MessageBoxType Type { get; private set; }
	}

	public class CmdInvokeMethod : PageCommand
	{
		public CmdInvokeMethod(string controlID, string method)
		{
		}
	}

	public class CmdSelectMultipleGridRows : PageCommand
	{
		public CmdSelectMultipleGridRows(string gridID, object keys, bool append)
		{
		}
	}

	public class CmdSetActionButtonCommandsVisibility : PageCommand
	{
		public CmdSetActionButtonCommandsVisibility(string buttonID, bool visible, string commandID, bool show)
		{
			CommandID = commandID;
			Show = visible && show;
		}

		public string CommandID { get; private set; }
		public bool Show { get; private set; }
	}

	public class CmdUpdateRecordSuccess : PageCommand
	{
	}

	// Shows another view (.ascx) in a UserControlContainer of the page.
	public class CmdSwapView : PageCommand
	{
		public CmdSwapView(string containerID, string url)
		{
		}
	}
}
