// Stand-in for the Welririx web UI framework: the applet base classes. An applet asks the host
// (AppletHost) to open its views and child applets; state values live per applet instance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public enum PageValidationMode { None, Full }

	// What an applet holds of another applet (its parent or a contained child); with no applet, the
	// server's own window that hosts a contained applet opened alone.
	public class VisualDelegate
	{
		public VisualDelegate(VisualApplet applet)
		{
			Applet = applet;
		}

		public VisualApplet Applet { get; private set; }

		public string AppletID
		{
			get { return Applet == null ? "" : Applet.VContext.InstanceId; }
		}

		public string Moniker
		{
			get { return Applet == null ? "" : Applet.Moniker; }
		}
	}

	// Names the applet a call goes to: its instance ID.
	public class VisualContext
	{
		public VisualContext(string callerInstanceId, Page page, object session, string appletId, string moniker, object args, object values)
		{
			AppletID = appletId;
		}

		public string AppletID { get; private set; }
	}

	public abstract class VisualApplet
	{
		private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

		protected VisualApplet()
		{
			CompList = new ComponentList();
		}

		public AppletHost Host { get; set; }
		public Context VContext { get; set; }
		public ComponentList CompList { get; private set; }
		public VisualDelegate ParentDelegate { get; set; }
		public object PrimaryKey { get; set; }
		public PageValidationMode PageValidationMode { get; set; }

		public Context Context
		{
			get { return VContext; }
		}

		// The applets contained in this applet's views.
		public IEnumerable<VisualDelegate> ChildDelegates
		{
			get { return Host.ContainedApplets(this).Select(a => new VisualDelegate(a)); }
		}

		public VisualDelegate FindChild(string moniker)
		{
			return ChildDelegates.FirstOrDefault(d => d.Moniker == moniker);
		}

		// Calls a method of the applet the context names, as the server does for a request.
		public static Result CallEventProc(VisualContext context, string method, object[] args, bool refresh)
		{
			VisualApplet applet = AppletHost.Current.FindApplet(context.AppletID);
			return applet == null ? Result.NoDataFound : AppletHost.Current.Invoke(applet, method, args ?? new object[0]);
		}

		// The grids show their bound collections again.
		public Result UpdateGridStates()
		{
			Host.Refresh(this);
			return Result.Success;
		}

		// The usual close of a look-up popup: its value (or the selected key of its grid) goes into
		// the control that opened it.
		public Result SystemPopupClosed(params object[] values)
		{
			if (values == null || values.Length == 0 || VContext.SourceID == null)
			{
				return Result.Success;
			}
			var state = values[0] as GridState;
			object value = state != null ? state.SelectedKey : values[0];
			return value == null ? Result.Success : SetControlValue(VContext.SourceID, Converter.CastToString(value));
		}

		// A key handed over as a one-item array is the item.
		public object UnwrapArray(object value)
		{
			var array = value as Array;
			return array != null && array.Length == 1 ? array.GetValue(0) : value;
		}

		public User CurrentUser
		{
			get { return VContext == null ? null : VContext.CurrentUser; }
		}

		public string Moniker
		{
			get { return GetType().FullName; }
		}

		// Where the applet's views are; the host resolves a view by its file name.
		public string PagePath
		{
			get { return "/Welririx/CDR/Project"; }
		}

		protected virtual string PageUrl
		{
			get { return PagePath + "/" + GetType().Name.Replace("Applet", "") + ".aspx"; }
		}

		public Page Page
		{
			get { return VContext.Page; }
		}

		#region State

		public object GetStateValue(string name)
		{
			object value;
			return m_State.TryGetValue(name, out value) ? value : null;
		}

		public void SaveStateValue(string name, object value)
		{
			m_State[name] = value;
		}

		public void ClearStateValue(string name)
		{
			m_State.Remove(name);
		}

		#endregion

		#region Life cycle

		protected virtual Result SetDefaultValues()
		{
			CompList.CurrentUser = CurrentUser;
			return Result.Success;
		}

		internal Result RunSetDefaultValues()
		{
			return SetDefaultValues();
		}

		// Loads the applet's primary component (the first of its CompList) for PrimaryKey.
		protected virtual Result LoadPrimaryComponent()
		{
			IComponent primary = CompList.FirstOrDefault();
			if (primary == null || PrimaryKey == null)
			{
				return Result.Success;
			}
			primary.Clear();
			primary.Key = PrimaryKey;
			return primary.LoadByKey();
		}

		// A grid's delete: the rows of DeletedKeys go from the collection the grid is bound to.
		protected virtual Result DeleteGridRows(GridState gridState)
		{
			return Host.DeleteBoundRows(this, gridState);
		}

		public virtual Result InitView()
		{
			return Result.Success;
		}

		public virtual Result InitView(object key)
		{
			return InitView();
		}

		// Runs after the view is loaded.
		protected virtual Result InitialLoad()
		{
			return Result.Success;
		}

		// Runs after a part of the view (a tab's content) is loaded.
		protected virtual Result InitialLoad(string id)
		{
			return Result.Success;
		}

		internal Result RunInitialLoad(string id)
		{
			return id == null ? InitialLoad() : InitialLoad(id);
		}

		protected virtual Result RetrieveStateSettings()
		{
			return Result.Success;
		}

		protected virtual void SaveStateSettings()
		{
		}

		protected virtual void SaveStateSettings(bool final)
		{
			SaveStateSettings();
		}

		protected virtual void CleanUpStateSettings()
		{
		}

		internal Result BeforeRequest()
		{
			return RetrieveStateSettings();
		}

		internal void AfterRequest(bool final)
		{
			SaveStateSettings(final);
			if (final)
			{
				CleanUpStateSettings();
			}
		}

		public bool IsClean { get; set; }

		// Whether the applet shows a view of its own (not only the server's to-do list grid).
		public bool InViewPage
		{
			get { return Host.Windows.Any(w => w.Applet == this); }
		}
		public bool PerformToWindow { get; set; }
		public string DefaultTitle { get; set; }

		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection collection)
		{
			collection = new BusObjPageCollection();
			return Result.Success;
		}

		public virtual Result OnValidate()
		{
			return ValidatePageControls();
		}

		#endregion

		#region Components

		public object NewComponent(string moniker)
		{
			return ServerApplication.NewComponent(moniker, null, CurrentUser);
		}

		public object NewComponent(string moniker, User user)
		{
			return ServerApplication.NewComponent(moniker, null, user);
		}

		public object NewComponent(Type type)
		{
			return ServerApplication.NewComponent(type, CurrentUser);
		}

		public object NewComponent(Type type, User user)
		{
			return ServerApplication.NewComponent(type, user);
		}

		public T NewComponent<T>()
		{
			return ServerApplication.NewComponent<T>(CurrentUser);
		}

		#endregion

		#region Windows

		public Result OpenWindow(string url, int width, int height)
		{
			return Host.OpenView(this, url, null, false);
		}

		public Result OpenModalWindow(string url, int width, int height, string title)
		{
			return Host.OpenView(this, url, title, true);
		}

		public Result SetViewPage(string url)
		{
			return Host.OpenView(this, url, null, false);
		}

		public Result CloseView(params object[] values)
		{
			return Host.CloseView(this, values);
		}

		// Closes this applet's modal window; with the name of a method of the applet, then calls it
		// (with the values after the name) as the next request. Without one, where that was the
		// applet's last window, or where the applet has no modal window (a child applet's own window),
		// the applet closes and hands the values to its caller.
		public Result CloseModalView(params object[] values)
		{
			string method = values.Length > 0 ? values[0] as string : null;
			if (method != null && !Host.HasMethod(this, method))
			{
				method = null;
			}
			bool modal = Host.Windows.Any(w => w.Applet == this && w.Modal);
			Result result = Host.CloseModal(this, method, values.Skip(1).ToArray());
			return method == null && (!modal || Host.FindApplet(VContext.InstanceId) == null) ? result + Host.CloseApplet(this, values) : result;
		}

		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			return Host.CallChild(this, moniker, callback, args);
		}

		// Calls a method of a contained child applet.
		public Result CallChildApplet(VisualDelegate child, string method, params object[] args)
		{
			return Host.Invoke(child.Applet, method, args);
		}

		// Shows another view in a UserControlContainer of this applet's window.
		public Result SwapView(string containerID, string url, out CmdSwapView command)
		{
			command = new CmdSwapView(containerID, url);
			return Host.SwapView(this, containerID, url);
		}

		public Result SetCurrentTab(string tabPaneID, string tabPageID)
		{
			var pane = FindControl(tabPaneID) as TabPane;
			if (pane == null)
			{
				return Result.NoDataFound;
			}
			pane.SelectedTab = tabPageID;
			return Result.Success;
		}

		public Result OpenMessageBox(string message)
		{
			return OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.OK);
		}

		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type)
		{
			Host.ShowMessage(this, message);
			return Result.Success;
		}

		public Result OpenErrorBox(Exception e)
		{
			Host.ShowMessage(this, "Error: " + e.Message);
			return Result.Success;
		}

		#endregion

		#region Controls

		// The decorated (page-unique) ID of a control of this applet's views; null where it has none.
		public string GetDecoratedName(string id)
		{
			return FindControl(id) == null ? null : Host.DecoratedName(this, id);
		}

		public System.Web.UI.Control FindControl(string id)
		{
			return Host.FindControl(this, id);
		}

		public T FindControl<T>(string id) where T : System.Web.UI.Control
		{
			return FindControl(id) as T;
		}

		public object GetControlValue(string id)
		{
			return Host.GetControlValue(this, id);
		}

		public object GetControlValueContaining(string part)
		{
			if (part == null)
			{
				return null;
			}
			string key = VContext.ControlValues.Keys.Cast<string>().FirstOrDefault(k => k.Contains(part));
			return key == null ? null : VContext.ControlValues[key];
		}

		public object GetControlValContaining(string part)
		{
			return GetControlValueContaining(part);
		}

		public T GetControlValueContaining<T>(string part)
		{
			object value = GetControlValueContaining(part);
			return value is T ? (T)value : default(T);
		}

		public T GetControlValContaining<T>(string part)
		{
			return GetControlValueContaining<T>(part);
		}

		public Result ShowControl(string id, bool show)
		{
			return SetControlAttribute(id, "Visible", show);
		}

		public Result SetControlAttribute(string id, string attribute, object value)
		{
			return Page.AddCommand(new CmdSetControlAttribute(id, attribute, value));
		}

		public Result SetControlValue(string id, object value)
		{
			return Host.SetControlValue(this, id, value);
		}

		public Result SetControlValueContaining(string part, object value)
		{
			if (part == null)
			{
				return Result.NoDataFound;
			}
			string key = VContext.ControlValues.Keys.Cast<string>().FirstOrDefault(k => k.Contains(part));
			return key == null ? Result.NoDataFound : SetControlValue(key, value);
		}

		public Result SetValidationMessage(string id, string message)
		{
			Host.SetValidationMessage(this, id, message);
			return Result.Success;
		}

		public Result ValidatePageControls()
		{
			return Host.ValidatePageControls(this);
		}

		#endregion

		#region Strings

		public Result LoadLocalString(ref string text, string key)
		{
			return ServerApplication.Strings.LoadLocalString(ref text, this, key);
		}

		public Result LoadLocalString(ref string text, string key, string[] args)
		{
			return ServerApplication.Strings.LoadLocalString(ref text, this, key, args);
		}

		public string LoadLocalString(string key)
		{
			return LoadLocalString(key, new string[0]);
		}

		public string LoadLocalString(string key, string[] args)
		{
			string text = key;
			LoadLocalString(ref text, key, args);
			return text;
		}

		public string LoadLocalString(string key, string fallback)
		{
			string text = fallback;
			LoadLocalString(ref text, key);
			return text;
		}

		public LocalStrings Strings
		{
			get { return ServerApplication.Strings; }
		}

		#endregion

		#region Parent delegate

		public object GetDelegateProperty(VisualDelegate applet, string property)
		{
			if (applet == null || applet.Applet == null)
			{
				return null;
			}
			PropertyInfo prop = applet.Applet.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			return prop == null ? null : prop.GetValue(applet.Applet, null);
		}

		public Result CallParentDelegate(string method, params object[] args)
		{
			return ParentDelegate == null ? Result.NoDataFound : Host.Invoke(ParentDelegate.Applet, method, args);
		}

		#endregion
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
	}

	// An applet shown inside a UserControlContainer of another applet's view.
	public abstract class ContainedVisualApplet : VisualApplet
	{
		public UserControlContainer Container { get; set; }

		// Opened alone: the server hosts the applet in a container of a window of its own (the parent
		// delegate stands for that window) and calls InitViewEx with the key.
		public override Result InitView(object key)
		{
			if (Container != null)
			{
				return base.InitView(key);
			}
			if (ParentDelegate == null)
			{
				ParentDelegate = new VisualDelegate(null);
			}
			return Host.OpenAlone(this, key);
		}

		// Loads the applet's view (PageUrl) into the container; the key is the hosting applet's.
		public virtual Result InitViewEx(object key, UserControlContainer ucc)
		{
			Container = ucc;
			PrimaryKey = key;
			return Host.OpenView(this, PageUrl, null, false);
		}
	}
}

namespace Welririx.UI.Web.Events
{
	public delegate Welririx.Core.Result EventDelegate(params object[] values);
}

namespace Welririx.UI.Web
{
	// The business objects a page edits, as the server's page framework lists them.
	public class BusObjPageCollection : ArrayList
	{
	}
}
