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
	// What the applet knows of the current request.
	public class ViewContext
	{
		public ViewContext(string instanceId, Hashtable session)
		{
			InstanceId = instanceId;
			Session = session;
			ControlValues = new Hashtable();
		}

		public string InstanceId { get; private set; }
		public Hashtable Session { get; private set; }
		// The decorated ID of the control that fired the handler.
		public string SourceID { get; set; }
		public Hashtable ControlValues { get; private set; }
		public Page Page { get; set; }
		public User CurrentUser { get; set; }
	}

	public abstract class VisualApplet
	{
		private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

		protected VisualApplet()
		{
			CompList = new ComponentList();
		}

		public AppletHost Host { get; set; }
		public ViewContext VContext { get; set; }
		public ComponentList CompList { get; private set; }
		public VisualApplet ParentDelegate { get; set; }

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

		protected virtual Result LoadPrimaryComponent()
		{
			return Result.Success;
		}

		// A grid's delete: the host calls it with the grid state whose DeletedKeys the user marked.
		protected virtual Result DeleteGridRows(GridState gridState)
		{
			return Result.Success;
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

		protected virtual Result InitialLoad(string id)
		{
			return InitialLoad();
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
				CleanUpStateSettings();
		}

		public bool IsClean { get; set; }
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

		public object NewComponent(string moniker, object parent, User user)
		{
			return ServerApplication.NewComponent(moniker, parent, user);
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

		public T NewComponent<T>(User user)
		{
			return ServerApplication.NewComponent<T>(user);
		}

		#endregion

		#region Windows

		public Result OpenWindow(string url, int width, int height)
		{
			return Host.OpenView(this, url, null, false);
		}

		public Result OpenWindow(string url, int width, int height, string title)
		{
			return Host.OpenView(this, url, title, false);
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
			return Host.CloseApplet(this, values);
		}

		// Closes this applet's modal window; with a method name, then calls that method of the applet.
		public Result CloseModalView(params object[] values)
		{
			string method = values.Length > 0 ? values[0] as string : null;
			return Host.CloseModal(this, method);
		}

		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			return Host.CallChild(this, moniker, callback, args);
		}

		public Result CallChildApplet(EventDelegate callback, string moniker, params object[] args)
		{
			return Host.CallChild(this, moniker, callback, args);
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

		public Result OpenErrorBox(Result result)
		{
			Host.ShowMessage(this, "Error: " + result.Description);
			return Result.Success;
		}

		#endregion

		#region Controls

		// The decorated (page-unique) ID of a control of this applet's views.
		public string GetDecoratedName(string id)
		{
			return Host.DecoratedName(this, id);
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
			string key = VContext.ControlValues.Keys.Cast<string>().FirstOrDefault(k => k.Contains(part));
			return key == null ? null : VContext.ControlValues[key];
		}

		public object GetControlValContaining(string part)
		{
			return GetControlValueContaining(part);
		}

		public Result SetControlValue(string id, object value)
		{
			return Host.SetControlValue(this, id, value);
		}

		public Result SetControlValueContaining(string part, object value)
		{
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

		public object GetDelegateProperty(VisualApplet applet, string property)
		{
			if (applet == null)
				return null;
			PropertyInfo prop = applet.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			return prop == null ? null : prop.GetValue(applet, null);
		}

		public Result CallParentDelegate(string method, params object[] args)
		{
			return ParentDelegate == null ? Result.NoDataFound : Host.Invoke(ParentDelegate, method, args);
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

		public virtual Result InitViewEx(object key, UserControlContainer ucc)
		{
			Container = ucc;
			return Result.Success;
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
	public class BusObjPageCollection : List<IComponent>
	{
	}
}
