// Stand-in for the Welririx server's applet host: it signs a user in, creates applets by moniker,
// loads their views (ViewLoader), binds controls to the applets' components, runs handlers and
// keeps the stack of windows. ReviewHost and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web
{
	public class Window
	{
		public VisualApplet Applet { get; set; }
		public string ViewFile { get; set; }
		public string Title { get; set; }
		public bool Modal { get; set; }
		public Control Root { get; set; }
		// The page that takes the applet's commands: the root, or one of its own for a user control.
		public Page Page { get; set; }
		public EventDelegate SearchCallback { get; set; }
		// An applet outside this module: only its moniker and arguments are shown.
		public string OutsideMoniker { get; set; }
		public object[] OutsideArgs { get; set; }
		public EventDelegate OutsideCallback { get; set; }
		public VisualApplet OutsideCaller { get; set; }
		public List<string> Messages = new List<string>();
		// The controls an info viewer's edit opened.
		public List<System.Web.UI.WebControls.WebControl> Editing = new List<System.Web.UI.WebControls.WebControl>();
		// What the server hands a handler of this window beyond the user's values (the to-do grid's
		// ID, the calendar's items), and the server's own lines of the window (commands, items).
		public List<object> Extras = new List<object>();
		public Func<IEnumerable<string>> ServerLines { get; set; }
		public Dictionary<string, string> ValidationMessages = new Dictionary<string, string>();
	}

	public class AppletHost
	{
		private readonly List<Window> m_Windows = new List<Window>();
		private readonly Dictionary<VisualApplet, Tuple<VisualApplet, EventDelegate>> m_Callers = new Dictionary<VisualApplet, Tuple<VisualApplet, EventDelegate>>();
		private readonly Hashtable m_Session = new Hashtable();
		private readonly HashSet<IValueControl> m_Typed = new HashSet<IValueControl>();
		// A contained applet and the container of its view.
		private readonly Dictionary<VisualApplet, UserControlContainer> m_Contained = new Dictionary<VisualApplet, UserControlContainer>();
		private int m_NextInstance = 1;
		// Methods CloseModalView names: the next requests, run after the current one.
		private readonly List<Tuple<VisualApplet, string, object[]>> m_Next = new List<Tuple<VisualApplet, string, object[]>>();
		// Windows a request opened: as the server does when their page has loaded, their applet's
		// InitialLoad runs after the request (m_Requests counts the requests running), then the
		// steps that wait for it.
		private readonly List<Window> m_Loading = new List<Window>();
		private readonly List<Func<Result>> m_AfterLoad = new List<Func<Result>>();
		private int m_Requests;

		public AppletHost(string dataFile)
		{
			Database.Load(dataFile);
			Users = User.LoadUsers();
			CurrentUser = Users.FirstOrDefault();
			ViewFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Views");
			Current = this;
		}

		// The host of the running request, for the framework's static calls.
		public static AppletHost Current { get; private set; }

		public IList<User> Users { get; private set; }
		public User CurrentUser { get; private set; }
		public string ViewFolder { get; set; }

		public IList<Window> Windows
		{
			get { return m_Windows; }
		}

		public Window Top
		{
			get { return m_Windows.LastOrDefault(); }
		}

		public Result SignIn(string name)
		{
			User user = Users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
			if (user == null)
			{
				return new Result(1, ResultSeverity.Error, "No user " + name);
			}
			CurrentUser = user;
			m_Session.Clear();
			return Result.Success;
		}

		#region Applets

		// Creates the applet of that moniker, SetDefaultValues, then InitView with the arguments.
		public Result Open(string moniker, params object[] args)
		{
			return CallChild(null, moniker, null, args);
		}

		public VisualApplet Create(string moniker, VisualDelegate parentDelegate)
		{
			Type type = ServerApplication.FindType(moniker);
			if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
			{
				return null;
			}
			var applet = (VisualApplet)Activator.CreateInstance(type);
			applet.Host = this;
			applet.ParentDelegate = parentDelegate;
			applet.VContext = new Context("a" + m_NextInstance++, m_Session) { CurrentUser = CurrentUser };
			applet.RunSetDefaultValues();
			applet.AfterRequest(false);
			return applet;
		}

		public Result CallChild(VisualApplet caller, string moniker, EventDelegate callback, object[] args)
		{
			args = args ?? new object[0];
			VisualApplet applet = Create(moniker, null);
			if (applet == null)
			{
				m_Windows.Add(new Window { Title = "Called " + moniker, OutsideMoniker = moniker, OutsideArgs = args, OutsideCallback = callback, OutsideCaller = caller });
				return Result.Success;
			}
			m_Callers[applet] = Tuple.Create(caller, callback);
			return Invoke(applet, "InitView", args);
		}

		// Runs the step now, or, during a request, after the windows it opened have loaded.
		public Result WhenLoaded(VisualApplet applet, Func<Result> step)
		{
			if (m_Requests == 0)
			{
				return step();
			}
			m_AfterLoad.Add(step);
			return Result.Success;
		}

		// Calls a method of an applet by name with the arguments, as the server does for a request.
		public Result Invoke(VisualApplet applet, string method, object[] args)
		{
			MethodInfo target = FindMethod(applet.GetType(), method, args);
			// Values that fit no overload one by one go as one array (a child called with several keys).
			if (target == null && args.Length > 1 && FindMethod(applet.GetType(), method, new object[] { args }) != null)
			{
				args = new object[] { args };
				target = FindMethod(applet.GetType(), method, args);
			}
			if (target == null)
			{
				return new Result(1, ResultSeverity.Error, "No method " + method + " taking " + args.Length + " values on " + applet.GetType().Name);
			}
			object[] values = Arguments(target, args);
			Result result = applet.BeforeRequest();
			object returned;
			m_Requests++;
			try
			{
				returned = target.Invoke(applet, values);
			}
			catch (TargetInvocationException e)
			{
				throw new InvalidOperationException(method + " failed: " + e.InnerException.Message, e.InnerException);
			}
			finally
			{
				m_Requests--;
			}
			result += LoadOpened();
			if (IsOpen(applet))
			{
				applet.AfterRequest(false);
				Refresh(applet);
			}
			return result + (returned as Result ?? Result.Success) + RunNext();
		}

		// The requests CloseModalView asked for, once the current one is done.
		private Result RunNext()
		{
			Result result = Result.Success;
			while (m_Requests == 0 && m_Next.Count > 0)
			{
				Tuple<VisualApplet, string, object[]> next = m_Next[0];
				m_Next.RemoveAt(0);
				if (IsOpen(next.Item1))
				{
					result += Invoke(next.Item1, next.Item2, next.Item3);
				}
			}
			return result;
		}

		// The overload the values fit best: the same types, then assignable ones, then a params array,
		// then values that convert.
		private static MethodInfo FindMethod(Type type, string name, object[] args)
		{
			var methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Where(m => m.Name == name).ToList();
			Func<MethodInfo, bool> plain = m => !(m.GetParameters().Length == 1 && IsParams(m.GetParameters()[0]));
			return methods.FirstOrDefault(m => plain(m) && Fits(m, args, true) && m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType == args[i].GetType()).All(b => b))
				?? methods.FirstOrDefault(m => plain(m) && Fits(m, args, true))
				?? methods.FirstOrDefault(m => !plain(m))
				?? methods.FirstOrDefault(m => Fits(m, args, false));
		}

		private static bool IsParams(ParameterInfo p)
		{
			return p.GetCustomAttributes(typeof(ParamArrayAttribute), false).Length > 0;
		}

		// The server's values a handler takes after the user's: those of the window of the applet.
		private object[] WithExtras(VisualApplet applet, string method, object[] args)
		{
			Window window = m_Windows.LastOrDefault(w => w.Applet == applet);
			if (window == null || window.Extras.Count == 0 || FindMethod(applet.GetType(), method, args) != null)
			{
				return args;
			}
			for (int n = 1; n <= window.Extras.Count; n++)
			{
				object[] longer = args.Concat(window.Extras.Take(n)).ToArray();
				if (FindMethod(applet.GetType(), method, longer) != null)
				{
					return longer;
				}
			}
			return args;
		}

		private static bool Fits(MethodInfo m, object[] args, bool exact)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && IsParams(ps[0]))
			{
				return true;
			}
			if (ps.Length != args.Length)
			{
				return false;
			}
			for (int i = 0; i < ps.Length; i++)
			{
				if (args[i] == null)
				{
					continue;
				}
				if (ps[i].ParameterType.IsInstanceOfType(args[i]))
				{
					continue;
				}
				if (exact || !CanConvert(args[i], ps[i].ParameterType))
				{
					return false;
				}
			}
			return true;
		}

		private static bool CanConvert(object value, Type type)
		{
			try
			{
				ConvertArgument(value, type);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static object ConvertArgument(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, Convert.ToString(value, CultureInfo.InvariantCulture), true);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static object[] Arguments(MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && IsParams(ps[0]) && !(args.Length == 1 && args[0] is object[]))
			{
				return new object[] { args };
			}
			return ps.Select((p, i) => ConvertArgument(args[i], p.ParameterType)).ToArray();
		}

		private bool IsOpen(VisualApplet applet)
		{
			return m_Windows.Any(w => w.Applet == applet) || m_Contained.ContainsKey(applet);
		}

		public VisualApplet FindApplet(string instanceId)
		{
			return m_Windows.Select(w => w.Applet).Concat(m_Contained.Keys)
				.FirstOrDefault(a => a != null && a.VContext.InstanceId == instanceId);
		}

		public IEnumerable<VisualApplet> ContainedApplets(VisualApplet parent)
		{
			return m_Contained.Keys.Where(a => a.ParentDelegate != null && a.ParentDelegate.Applet == parent).ToList();
		}

		// Closes every window of the applet and hands the values to its caller's callback.
		public Result CloseApplet(VisualApplet applet, object[] values)
		{
			foreach (VisualApplet child in ContainedApplets(applet))
			{
				CloseApplet(child, null);
			}
			List<string> messages = m_Windows.Where(w => w.Applet == applet).SelectMany(w => w.Messages).ToList();
			m_Windows.RemoveAll(w => w.Applet == applet);
			if (Top != null)
			{
				Top.Messages.AddRange(messages);
			}
			m_Contained.Remove(applet);
			applet.AfterRequest(true);
			Result result = Result.Success;
			Tuple<VisualApplet, EventDelegate> caller;
			if (m_Callers.TryGetValue(applet, out caller))
			{
				m_Callers.Remove(applet);
				if (caller.Item2 != null)
				{
					result = RunCallback(caller.Item1, caller.Item2, values);
				}
			}
			// The window under it, and the applets contained in it, show what is stored now.
			if (Top != null && Top.Applet != null)
			{
				foreach (VisualApplet shown in TopApplets())
				{
					Refresh(shown);
				}
			}
			return result;
		}

		private Result RunCallback(VisualApplet applet, EventDelegate callback, object[] values)
		{
			if (applet != null)
			{
				applet.BeforeRequest();
			}
			Result result;
			m_Requests++;
			try
			{
				result = callback(values ?? new object[0]);
			}
			finally
			{
				m_Requests--;
			}
			result += LoadOpened();
			if (applet != null && IsOpen(applet))
			{
				applet.AfterRequest(false);
				Refresh(applet);
			}
			return result + RunNext();
		}

		// Closes the applet's top modal window; then, as the next request, calls 'method' of the
		// applet with the values when given.
		public Result CloseModal(VisualApplet applet, string method, object[] values)
		{
			Window modal = m_Windows.LastOrDefault(w => w.Applet == applet && w.Modal);
			if (modal != null)
			{
				m_Windows.Remove(modal);
			}
			ResetPage(applet);
			if (method != null)
			{
				m_Next.Add(Tuple.Create(applet, method, values ?? new object[0]));
			}
			return Result.Success;
		}

		public bool HasMethod(VisualApplet applet, string method)
		{
			return applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Any(m => m.Name == method);
		}

		// An applet's CloseView: from a modal window over another window of the same applet only that
		// window closes; else the applet closes.
		public Result CloseView(VisualApplet applet, object[] values)
		{
			Window top = m_Windows.LastOrDefault(w => w.Applet == applet);
			if (top != null && top.Modal && m_Windows.Count(w => w.Applet == applet) > 1)
			{
				return CloseModal(applet, null, null);
			}
			return CloseApplet(applet, values);
		}

		// 'return BIND=VALUE ...': an outside look-up's choice, handed to its caller as the grid state of
		// a one-row grid with those columns, the row selected (the first column is the key).
		public Result ReturnRow(IDictionary<string, string> cells)
		{
			var grid = new Grid { ID = "gOutside" };
			foreach (string bind in cells.Keys)
			{
				grid.Columns.Add(new GridColumn(bind, bind, bind));
			}
			GridState.GridRow row = grid.State.NewRow(column => ParseValue(cells[column.Bind]));
			grid.State.Rows.Add(row);
			grid.State.SelectedRows.Add(row);
			return Return(new object[] { grid.State });
		}

		// 'return': closes the top window of an applet outside this module, passing the values to its caller.
		public Result Return(object[] values)
		{
			Window top = Top;
			if (top == null || top.OutsideMoniker == null)
			{
				return new Result(1, ResultSeverity.Error, "The top window is not an outside applet.");
			}
			m_Windows.Remove(top);
			return top.OutsideCallback == null ? Result.Success : RunCallback(top.OutsideCaller, top.OutsideCallback, values);
		}

		// 'close': the top window.
		public Result CloseTop()
		{
			Window top = Top;
			if (top == null)
			{
				return Result.NoDataFound;
			}
			if (top.Applet == null || top.Modal || m_Windows.Count(w => w.Applet == top.Applet) > 1)
			{
				m_Windows.Remove(top);
				return Result.Success;
			}
			return CloseApplet(top.Applet, new object[0]);
		}

		public Result OpenSearchPopup(VisualApplet applet, EventDelegate callback, string path, bool search)
		{
			Result result = OpenView(applet, path, null, true);
			Top.SearchCallback = callback;
			UpdateControlValues(applet);
			var searcher = applet as SearchApplet;
			if (result.IsSuccess && search && searcher != null)
			{
				result = searcher.PerformSearch();
			}
			return result;
		}

		#endregion

		#region Views

		private Control LoadView(string url)
		{
			return ViewLoader.Load(System.IO.Path.Combine(ViewFolder, System.IO.Path.GetFileName(url)));
		}

		// A contained applet's view goes into its container; another applet's into a new window.
		public Result OpenView(VisualApplet applet, string url, string title, bool modal)
		{
			UserControlContainer container;
			if (!modal && m_Contained.TryGetValue(applet, out container))
			{
				container.Controls.Clear();
				container.Controls.Add(LoadView(url));
				return Result.Success;
			}
			Control root = LoadView(url);
			// A user control shown alone gets a page of its own for the commands.
			Page page = root as Page ?? new Page();
			Window window = AddWindow(applet, root, page, title ?? page.HeaderTitle, System.IO.Path.GetFileName(url));
			window.Modal = modal;
			Fill(applet);
			m_Loading.Add(window);
			return m_Requests > 0 ? Result.Success : LoadOpened();
		}

		// A window of the applet, its page taking the applet's commands.
		private Window AddWindow(VisualApplet applet, Control root, Page page, string title, string viewFile)
		{
			var window = new Window { Applet = applet, Root = root, Page = page, Title = title, ViewFile = viewFile };
			page.CommandSink = command => Apply(window, command);
			applet.VContext.Page = page;
			m_Windows.Add(window);
			return window;
		}

		// After the outermost request: InitialLoad of each window it opened that is still open (with
		// that window's page as the applet's page), and the applets of its containers.
		private Result LoadOpened()
		{
			Result result = Result.Success;
			if (m_Requests > 0)
			{
				return result;
			}
			m_Requests++;
			try
			{
				while (m_Loading.Count > 0 || m_AfterLoad.Count > 0)
				{
					if (m_Loading.Count == 0)
					{
						Func<Result> step = m_AfterLoad[0];
						m_AfterLoad.RemoveAt(0);
						result += step();
						continue;
					}
					Window window = m_Loading[0];
					m_Loading.RemoveAt(0);
					if (!m_Windows.Contains(window))
					{
						continue;
					}
					VisualApplet applet = window.Applet;
					if (window.Page != null)
					{
						applet.VContext.Page = window.Page;
					}
					result += applet.RunInitialLoad(null);
					result += StartContained(applet, window.Root);
					result += OpenFirstTabs(window);
					ResetPage(applet);
					Refresh(applet);
				}
			}
			finally
			{
				m_Requests--;
			}
			return result;
		}

		// A tab pane that opens with no tab shown shows its first tab: that tab's click runs.
		private Result OpenFirstTabs(Window window)
		{
			Result result = Result.Success;
			foreach (TabPane pane in ViewLoader.All(window.Root).OfType<TabPane>().Where(p => p.SelectedTab == null && p.Pages.All(t => t.Controls.Count == 0)).ToList())
			{
				TabPage first = pane.Pages.FirstOrDefault(t => t.Visible);
				string method = first == null ? null : first.Method ?? first.OnClick;
				if (method != null)
				{
					object[] args = FindMethod(window.Applet.GetType(), method, new object[] { first.ID }) != null ? new object[] { first.ID } : new object[0];
					result += Invoke(window.Applet, method, args);
				}
			}
			return result;
		}

		// The applet's page is that of its top window.
		private void ResetPage(VisualApplet applet)
		{
			Window top = m_Windows.LastOrDefault(w => w.Applet == applet);
			if (top != null && top.Page != null)
			{
				applet.VContext.Page = top.Page;
			}
		}

		// Creates the applet of each UserControlContainer that names one, with the hosting applet
		// as its parent delegate, and calls InitViewEx with the host's primary key.
		private Result StartContained(VisualApplet parent, Control root)
		{
			Result result = Result.Success;
			foreach (UserControlContainer ucc in ViewLoader.All(root).OfType<UserControlContainer>().Where(u => !string.IsNullOrEmpty(u.AppletMoniker)).ToList())
			{
				if (m_Contained.ContainsValue(ucc) || ucc.Controls.Count > 0)
				{
					continue;
				}
				// The key: the container's, else the hosting applet's (an info viewer keeps its start key in state).
				object key = ucc.Key ?? parent.PrimaryKey ?? parent.GetStateValue("InfoViewerInitVal");
				VisualApplet child = Create(ucc.AppletMoniker, new VisualDelegate(parent));
				if (child == null)
				{
					// An applet outside this module shows in its container as called.
					ucc.Controls.Add(new Controls.Label { ID = ucc.ID + "_Called", Text = "Called " + ucc.AppletMoniker + "(" + Format(key) + ")" });
					continue;
				}
				m_Contained[child] = ucc;
				child.VContext.Page = parent.VContext.Page;
				var contained = child as ContainedVisualApplet;
				if (contained != null)
				{
					contained.Container = ucc;
				}
				try
				{
					result += Invoke(child, "InitViewEx", new object[] { key, ucc });
					Fill(child);
					result += child.RunInitialLoad(null);
					Refresh(child);
				}
				catch (Exception e)
				{
					// A contained applet that fails shows its failure in its container; the view goes on.
					m_Contained.Remove(child);
					ucc.Controls.Clear();
					ucc.Controls.Add(new Controls.Label { ID = ucc.ID + "_Failed", Text = child.GetType().Name + " failed: " + (e.InnerException ?? e).Message });
				}
			}
			return result;
		}

		// A contained applet opened alone: a window of its own holds the container of its view.
		public Result OpenAlone(ContainedVisualApplet applet, object key)
		{
			var page = new Page();
			var ucc = new UserControlContainer { ID = "ucc" + applet.GetType().Name };
			page.Controls.Add(ucc);
			Window window = AddWindow(applet, page, page, null, null);
			m_Contained[applet] = ucc;
			Result result = applet.InitViewEx(key, ucc);
			window.ViewFile = ucc.Controls.Count > 0 ? ucc.Controls[0].ID + ".ascx" : null;
			Fill(applet);
			result += applet.RunInitialLoad(null);
			Refresh(applet);
			return result;
		}

		public Result RunInitialLoad(VisualApplet applet, string id)
		{
			Result result = applet.RunInitialLoad(id);
			Refresh(applet);
			return result;
		}

		public Result BeginEdit(VisualApplet applet, Control area)
		{
			Window window = m_Windows.LastOrDefault(w => w.Applet == applet);
			if (window == null)
			{
				return Result.NoDataFound;
			}
			IEnumerable<Control> controls = area == null ? Controls(applet) : new[] { area }.Concat(Own(area));
			foreach (var control in controls.OfType<IValueControl>().OfType<System.Web.UI.WebControls.WebControl>().Where(c => !c.Enabled))
			{
				control.Enabled = true;
				window.Editing.Add(control);
			}
			return Result.Success;
		}

		// The rows of DeletedKeys go from the collection the grid is bound to.
		public Result DeleteBoundRows(VisualApplet applet, GridState state)
		{
			if (string.IsNullOrEmpty(state.Grid.Bind) || Resolve(applet, state.Grid.Bind) == null)
			{
				return Result.NoDataFound;
			}
			var items = Eval(applet, state.Grid.Bind) as IEnumerable;
			Result result = Result.Success;
			foreach (object key in state.DeletedKeys)
			{
				var item = items == null ? null : items.OfType<IComponent>().FirstOrDefault(c => Convert.ToString(c.Key, CultureInfo.InvariantCulture) == Convert.ToString(key, CultureInfo.InvariantCulture));
				if (item != null)
				{
					result += item.Delete();
					MethodInfo remove = items.GetType().GetMethod("Remove");
					if (remove != null)
					{
						remove.Invoke(items, new object[] { item });
					}
				}
			}
			return result;
		}

		public Result SwapView(VisualApplet applet, string containerID, string url)
		{
			var container = FindControl(applet, containerID);
			if (container == null)
			{
				return Result.NoDataFound;
			}
			container.Controls.Clear();
			container.Controls.Add(LoadView(url));
			Fill(applet);
			return Result.Success;
		}

		// A tab page's content view, loaded into the tab page.
		public Result LoadContent(TabPage page, string url)
		{
			page.Controls.Clear();
			page.Controls.Add(LoadView(url));
			VisualApplet owner = m_Windows.Where(w => w.Root != null && ViewLoader.All(w.Root).Contains(page)).Select(w => w.Applet).LastOrDefault();
			if (owner != null)
			{
				Fill(owner);
				return StartContained(owner, page);
			}
			return Result.Success;
		}

		// The controls of the applet's windows and of its container, less those of applets contained in them.
		public IEnumerable<Control> Controls(VisualApplet applet)
		{
			UserControlContainer container;
			IEnumerable<Control> roots = m_Windows.Where(w => w.Applet == applet && w.Root != null).Reverse().Select(w => w.Root);
			if (m_Contained.TryGetValue(applet, out container))
			{
				roots = roots.Concat(new Control[] { container });
			}
			return roots.SelectMany(r => Own(r));
		}

		private IEnumerable<Control> Own(Control root)
		{
			foreach (Control child in root.Controls)
			{
				yield return child;
				var ucc = child as UserControlContainer;
				if (ucc != null && m_Contained.ContainsValue(ucc))
				{
					continue;
				}
				foreach (Control below in Own(child))
				{
					yield return below;
				}
			}
		}

		public IEnumerable<IValueControl> ValueControls(VisualApplet applet)
		{
			return Posted(applet).OfType<IValueControl>();
		}

		// The controls a request of the applet posts: its open search popup's own, else those of all its windows.
		private IEnumerable<Control> Posted(VisualApplet applet)
		{
			Window top = m_Windows.LastOrDefault(w => w.Applet == applet);
			return top != null && top.SearchCallback != null ? Own(top.Root) : Controls(applet);
		}

		public string DecoratedName(VisualApplet applet, string id)
		{
			if (id == null)
			{
				return null;
			}
			string prefix = applet.VContext.InstanceId + "_";
			return id.StartsWith(prefix) ? id : prefix + id;
		}

		public Control FindControl(VisualApplet applet, string id)
		{
			if (id == null)
			{
				return null;
			}
			string plain = id.StartsWith(applet.VContext.InstanceId + "_") ? id.Substring(applet.VContext.InstanceId.Length + 1) : id;
			return Controls(applet).FirstOrDefault(c => c.ID == plain)
				?? Controls(applet).FirstOrDefault(c => c.ID != null && id.EndsWith("_" + c.ID) && c.ClientID == id);
		}

		public object GetControlValue(VisualApplet applet, string id)
		{
			return ValueOf(FindControl(applet, id));
		}

		private static object ValueOf(Control control)
		{
			if (control is Grid)
			{
				return ((Grid)control).State;
			}
			if (control is Controls.CheckBox)
			{
				return ((Controls.CheckBox)control).Checked;
			}
			// An empty edit box posts an empty text.
			if (control is EditBox)
			{
				return ((EditBox)control).Value ?? "";
			}
			if (control is IValueControl)
			{
				return ((IValueControl)control).Value;
			}
			if (control is System.Web.UI.WebControls.Label)
			{
				return ((System.Web.UI.WebControls.Label)control).Text;
			}
			return null;
		}

		public Result SetControlValue(VisualApplet applet, string id, object value)
		{
			Control control = FindControl(applet, id);
			if (control == null)
			{
				return Result.NoDataFound;
			}
			var vc = control as IValueControl;
			if (vc != null)
			{
				vc.Value = value;
				Push(applet, vc);
			}
			else if (control is System.Web.UI.WebControls.Label)
			{
				((System.Web.UI.WebControls.Label)control).Text = Convert.ToString(value);
			}
			UpdateControlValues(applet);
			return Result.Success;
		}

		// Fills the bound controls of the applet from its components, their child collections read anew.
		private void Fill(VisualApplet applet)
		{
			foreach (BusinessComponent component in applet.CompList.OfType<BusinessComponent>())
			{
				component.ForgetLoadedChildren();
			}
			foreach (Control control in Controls(applet))
			{
				var grid = control as Grid;
				if (grid != null && !string.IsNullOrEmpty(grid.Bind) && Resolve(applet, grid.Bind) != null)
				{
					string bind = grid.Bind;
					grid.State.Reload = state => FillGrid(applet, state, bind);
					FillGrid(applet, grid.State, bind);
					continue;
				}
				var vc = control as IValueControl;
				if (vc != null && !string.IsNullOrEmpty(vc.Bind) && Resolve(applet, vc.Bind) != null)
				{
					object value = Eval(applet, vc.Bind);
					vc.Value = value is IComponent ? value.ToString() : value;
				}
			}
			UpdateControlValues(applet);
		}

		private Result FillGrid(VisualApplet applet, GridState state, string bind)
		{
			var rows = Eval(applet, bind) as IEnumerable;
			List<object> selected = state.SelectedKeys.ToList();
			state.Rows.Clear();
			state.SelectedRows.Clear();
			if (rows == null)
			{
				return Result.NoDataFound;
			}
			foreach (object item in rows)
			{
				string name = item is IComponent ? ((IComponent)item).ComponentName + "." : "";
				GridState.GridRow row = state.NewRow(column =>
				{
					string path = column.Bind ?? "";
					if (name.Length > 0 && path.StartsWith(name))
					{
						path = path.Substring(name.Length);
					}
					return PropertyPaths.Plain(PropertyPaths.Eval(item, path));
				});
				state.Rows.Add(row);
				if (selected.Any(k => Convert.ToString(k) == Convert.ToString(row.Key)))
				{
					state.SelectedRows.Add(row);
				}
			}
			return Result.Success;
		}

		// The component of the bind's first segment in the applet's CompList: by its ID, else the one
		// component of that class (a view shared by applets that name the component differently).
		private static IComponent Resolve(VisualApplet applet, string bind)
		{
			string name = bind.Split('.')[0];
			List<IComponent> ofClass = applet.CompList.Where(c => c.ComponentName == name).ToList();
			return applet.CompList.GetByID(name) ?? (ofClass.Count == 1 ? ofClass[0] : null);
		}

		private static object Eval(VisualApplet applet, string bind)
		{
			IComponent comp = Resolve(applet, bind);
			int dot = bind.IndexOf('.');
			return PropertyPaths.Eval(comp, dot < 0 ? "" : bind.Substring(dot + 1));
		}

		// Writes a typed value into the bound component property.
		private static void Push(VisualApplet applet, IValueControl control)
		{
			if (string.IsNullOrEmpty(control.Bind) || Resolve(applet, control.Bind) == null)
			{
				return;
			}
			int last = control.Bind.LastIndexOf('.');
			if (last < 0)
			{
				return;
			}
			object target = Eval(applet, control.Bind.Substring(0, last));
			if (target == null)
			{
				return;
			}
			PropertyInfo prop = PropertyPaths.FindProperty(target.GetType(), control.Bind.Substring(last + 1));
			if (prop == null || !prop.CanWrite || typeof(IComponent).IsAssignableFrom(prop.PropertyType))
			{
				return;
			}
			object value = BusinessComponent.ConvertTo(control.Value, prop.PropertyType);
			var picked = control.Bind.IndexOf('.') < last ? target as BusinessComponent : null;
			// Another value typed into a referenced component that stands for a row (its code, its
			// employee ID) replaces that row: the component starts empty again.
			if (picked != null && BusinessComponent.HasKey(picked.Key) && !Equals(prop.GetValue(target, null), value))
			{
				picked.Clear();
			}
			prop.SetValue(target, value, null);
			// A key typed into a referenced component (a code, an employee ID) picks that row, as the
			// server's look-up fields do.
			if (picked != null && prop.Name == picked.KeyName && BusinessComponent.HasKey(picked.Key))
			{
				picked.LoadByKey();
			}
		}

		// After a request: the controls show the components again, and ControlValues holds every value.
		public void Refresh(VisualApplet applet)
		{
			Fill(applet);
		}

		private void UpdateControlValues(VisualApplet applet)
		{
			applet.VContext.ControlValues.Clear();
			foreach (Control control in Posted(applet))
			{
				if (control.ID == null || !(control is IValueControl || control is Grid))
				{
					continue;
				}
				applet.VContext.ControlValues[DecoratedName(applet, control.ID)] = ValueOf(control);
			}
			var search = applet as SearchApplet;
			Grid grid = search == null ? null : Posted(applet).OfType<Grid>().FirstOrDefault();
			if (grid != null)
			{
				applet.VContext.ControlValues[search.EditBoxGridName] = DecoratedName(applet, grid.ID);
			}
		}

		#endregion

		#region User actions

		private Window ActiveWindow()
		{
			Window top = Top;
			if (top == null || top.Applet == null)
			{
				throw new InvalidOperationException("No applet window is open.");
			}
			return top;
		}

		private Control TopControl(string id)
		{
			Window top = ActiveWindow();
			Control control = ViewLoader.All(top.Root).FirstOrDefault(c => c.ID == id);
			if (control == null)
			{
				throw new ArgumentException("No control " + id + " in " + top.ViewFile);
			}
			return control;
		}

		// The applet whose view holds the control: a contained applet, else the window's.
		private VisualApplet OwnerOf(Control control)
		{
			VisualApplet contained = m_Contained.Keys.FirstOrDefault(a => Controls(a).Contains(control));
			return contained ?? ActiveWindow().Applet;
		}

		// The applets of the top window: its own, then those contained in it.
		private IEnumerable<VisualApplet> TopApplets()
		{
			Window top = ActiveWindow();
			var applets = new List<VisualApplet> { top.Applet };
			for (int i = 0; i < applets.Count; i++)
			{
				applets.AddRange(ContainedApplets(applets[i]).Where(a => ViewLoader.All(top.Root).Contains(m_Contained[a])));
			}
			return applets;
		}

		// 'set': types a value into a control of the top window.
		public Result Type(string id, string text)
		{
			Window top = ActiveWindow();
			Control found = TopControl(id);
			var control = found as IValueControl;
			if (control == null)
			{
				throw new ArgumentException(id + " takes no typed value");
			}
			Result refused = Refused(found, null);
			if (refused != null)
			{
				return refused;
			}
			top.ValidationMessages.Remove(id);
			// A typed value must read as the control's data type (or its bound property's type).
			Type expected = ExpectedType(OwnerOf(found), control);
			string[] parts = control is SearchRange ? text.Split(new[] { ".." }, StringSplitOptions.None) : new[] { text };
			string wrong = expected == null ? null : parts.FirstOrDefault(p => p.Length > 0 && !Parses(p, expected));
			if (wrong != null)
			{
				top.ValidationMessages[id] = "\"" + wrong + "\" is not a valid " + (expected == typeof(DateTime) ? "date" : "number") + ".";
				return new Result(1, ResultSeverity.Error, id + ": " + top.ValidationMessages[id]);
			}
			if (control is Controls.CheckBox)
			{
				control.Value = bool.Parse(text);
			}
			else if (control is SearchRange)
			{
				control.Value = new SearchRangeValue(ParseValue(parts[0]), parts.Length > 1 ? ParseValue(parts[1]) : null);
			}
			else
			{
				control.Value = text;
			}
			m_Typed.Add(control);
			UpdateControlValues(OwnerOf(found));
			return Result.Success;
		}

		private static Type ExpectedType(VisualApplet applet, IValueControl control)
		{
			string dataType = control is EditBox ? ((EditBox)control).DataType : control is SearchRange ? ((SearchRange)control).DataType : null;
			switch ((dataType ?? "").ToLowerInvariant())
			{
				case "date":
				case "datetime":
					return typeof(DateTime);
				case "integer":
					return typeof(int);
				case "decimal":
					return typeof(decimal);
			}
			if (string.IsNullOrEmpty(control.Bind) || Resolve(applet, control.Bind) == null || control.Bind.IndexOf('.') < 0)
			{
				return null;
			}
			object target = Eval(applet, control.Bind.Substring(0, control.Bind.LastIndexOf('.')));
			PropertyInfo prop = target == null ? null : PropertyPaths.FindProperty(target.GetType(), control.Bind.Substring(control.Bind.LastIndexOf('.') + 1));
			Type type = prop == null ? null : Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
			return type == null || !type.IsValueType || type == typeof(bool) || type.IsEnum ? null : type;
		}

		private static bool Parses(string text, Type type)
		{
			try
			{
				BusinessComponent.ConvertTo(text, type);
				return true;
			}
			catch (Exception e)
			{
				if (e is FormatException || e is InvalidCastException || e is OverflowException)
				{
					return false;
				}
				throw;
			}
		}

		private static object ParseValue(string text)
		{
			int n;
			double x;
			DateTime d;
			if (text.Length == 0)
			{
				return null;
			}
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
			{
				return n;
			}
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out x))
			{
				return x;
			}
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
			{
				return d;
			}
			return text;
		}

		private Grid TopGrid(string gridId)
		{
			var grid = TopControl(gridId) as Grid;
			if (grid == null)
			{
				throw new ArgumentException(gridId + " is not a grid");
			}
			return grid;
		}

		private GridState.GridRow Row(Grid grid, string key)
		{
			GridState.GridRow row = grid.State.FindRow(key);
			if (row == null)
			{
				throw new ArgumentException("No row " + key + " in " + grid.ID);
			}
			return row;
		}

		// 'select': selects rows of a grid of the top window by key; in a search popup, that is the choice.
		public Result Select(string gridId, IEnumerable<string> keys)
		{
			Grid grid = TopGrid(gridId);
			Top.ValidationMessages.Remove(gridId);
			grid.State.SelectedRows.Clear();
			foreach (string key in keys)
			{
				grid.State.SelectedRows.Add(Row(grid, key));
			}
			Window top = Top;
			if (top.SearchCallback != null)
			{
				m_Windows.Remove(top);
				UpdateControlValues(top.Applet);
				return RunCallback(top.Applet, top.SearchCallback, new object[] { grid.State });
			}
			UpdateControlValues(OwnerOf(grid));
			return Result.Success;
		}

		// 'delete': marks the rows deleted, then fires the grid's delete handler (else DeleteGridRows).
		public Result Delete(string gridId, IEnumerable<string> keys)
		{
			Grid grid = TopGrid(gridId);
			Result refused = Refused(grid, "delete");
			if (refused != null)
			{
				return refused;
			}
			foreach (string key in keys)
			{
				GridState.GridRow row = Row(grid, key);
				grid.State.Rows.Remove(row);
				grid.State.SelectedRows.Remove(row);
				grid.State.DeletedKeys.Add(row.Key);
			}
			return FireGrid(grid, grid.OnDelete, "DeleteGridRows");
		}

		// 'add': an inline row, its cells given as BIND=VALUE, then the grid's add handler.
		public Result AddRow(string gridId, IDictionary<string, string> cells)
		{
			Grid grid = TopGrid(gridId);
			Result refused = Refused(grid, "add");
			if (refused != null)
			{
				return refused;
			}
			GridState.GridRow row = grid.State.NewRow(column => CellValue(column, cells, ""));
			grid.State.Rows.Add(row);
			grid.State.AddedRows.Add(row);
			return FireGrid(grid, grid.OnAdd, null);
		}

		// 'edit': changes cells of a row, then the grid's change handler.
		public Result EditRow(string gridId, string key, IDictionary<string, string> cells)
		{
			Grid grid = TopGrid(gridId);
			Result refused = Refused(grid, "change");
			if (refused != null)
			{
				return refused;
			}
			GridState.GridRow row = Row(grid, key);
			foreach (GridState.GridCell cell in row.Cells)
			{
				cell.Value = CellValue(cell.Column, cells, cell.Value);
			}
			grid.State.UpdatedRows.Add(row);
			return FireGrid(grid, grid.OnChange, null, row.Key);
		}

		private static object CellValue(GridColumn column, IDictionary<string, string> cells, object old)
		{
			string text;
			if ((column.Bind != null && cells.TryGetValue(column.Bind, out text)) || (column.ID != null && cells.TryGetValue(column.ID, out text)))
			{
				return ParseValue(text);
			}
			return old;
		}

		// A handler that takes it gets the row's key.
		private Result FireGrid(Grid grid, string handler, string fallback, object key = null)
		{
			VisualApplet owner = OwnerOf(grid);
			UpdateControlValues(owner);
			Result result;
			if (!string.IsNullOrEmpty(handler))
			{
				result = Fire(owner, handler, key != null && FindMethod(owner.GetType(), handler, new[] { key }) != null ? new[] { key } : new object[0]);
			}
			else if (fallback != null)
			{
				result = Fire(owner, fallback, new object[] { grid.State });
			}
			else
			{
				throw new InvalidOperationException(grid.ID + " has no handler for that");
			}
			grid.State.AddedRows.Clear();
			grid.State.UpdatedRows.Clear();
			grid.State.DeletedKeys.Clear();
			return result;
		}

		// 'call': fires a handler of the top window's applet (or of an applet contained in its view).
		public Result Call(string method, object[] args)
		{
			// The controls of the window that fire the handler: where there are some, one must be usable.
			List<string> refusals = ViewLoader.All(ActiveWindow().Root).Where(c => Fires(c, method) != null).Select(c => Refusal(c, Fires(c, method))).ToList();
			if (refusals.Count > 0 && refusals.All(r => r != null))
			{
				return Refused(method + ": " + string.Join(", ", refusals));
			}
			// The window's applet, else an applet contained in it, one the user sees (its tab shown) first.
			List<VisualApplet> able = TopApplets().Where(a => FindMethod(a.GetType(), method, args) != null).ToList();
			VisualApplet applet = able.FirstOrDefault(a => !m_Contained.ContainsKey(a) || Shown(m_Contained[a])) ?? able.FirstOrDefault();
			// A tab whose content is loaded already and whose handler no applet has: the click shows it.
			TabPage loaded = applet != null ? null : ViewLoader.All(ActiveWindow().Root).OfType<TabPage>()
				.FirstOrDefault(t => (t.OnClick == method || t.Method == method) && t.Controls.Count > 0 && t.Parent is TabPane);
			if (loaded != null)
			{
				((TabPane)loaded.Parent).SelectedTab = loaded.ID;
				return Result.Success;
			}
			applet = applet ?? ActiveWindow().Applet;
			applet.VContext.SourceID = SourceOf(applet, method);
			return Fire(applet, method, WithExtras(applet, method, args));
		}

		// The control a handler belongs to, as the server names it in SourceID: the edit box whose
		// popup it is, the button or menu item it is clicked from, or the tab pane of a tab.
		private string SourceOf(VisualApplet applet, string method)
		{
			foreach (Control control in Controls(applet))
			{
				var box = control as EditBox;
				var button = control as Button;
				var item = control as DropDownItem;
				var tab = control as TabPage;
				if ((box != null && box.OnPopup == method) || (button != null && button.OnClick == method) || (item != null && item.OnClick == method))
				{
					return DecoratedName(applet, control.ID);
				}
				if (tab != null && (tab.OnClick == method || tab.Method == method) && tab.Parent != null)
				{
					return DecoratedName(applet, tab.Parent.ID);
				}
			}
			return null;
		}

		private Result Fire(VisualApplet applet, string method, object[] args)
		{
			ActiveWindow().Messages.Clear();
			ActiveWindow().ValidationMessages.Clear();
			foreach (IValueControl typed in m_Typed.ToList())
			{
				Push(OwnerOf((Control)typed), typed);
			}
			m_Typed.Clear();
			foreach (VisualApplet a in TopApplets())
			{
				UpdateControlValues(a);
			}
			return Invoke(applet, method, args);
		}

		#endregion

		#region Refusals

		// What the window refuses, as a served page does: a control disabled (or inside a disabled
		// one) or hidden, and a grid action (add, change, delete) the grid does not allow. The look-up
		// beside a read-only box (a drill-down) works while the box shows.
		private static string Refusal(Control control, string action)
		{
			for (Control c = action == "look-up" ? null : control; c != null; c = c.Parent)
			{
				var web = c as System.Web.UI.WebControls.WebControl;
				if (web != null && !web.Enabled)
				{
					return control.ID + " is disabled";
				}
			}
			if (!Shown(control))
			{
				return control.ID + " is hidden";
			}
			return GridRefuses(control as Grid).Contains(action) ? control.ID + " refuses " + action : null;
		}

		private static List<string> GridRefuses(Grid grid)
		{
			var refused = new List<string>();
			if (grid != null)
			{
				if (!grid.CanAdd)
				{
					refused.Add("add");
				}
				if (!grid.CanEdit)
				{
					refused.Add("change");
				}
				if (!grid.CanDelete)
				{
					refused.Add("delete");
				}
			}
			return refused;
		}

		private static Result Refused(string why)
		{
			return new Result(1, ResultSeverity.Error, "refused: " + why);
		}

		// The refusal of the control's action, or null where the window allows it.
		private static Result Refused(Control control, string action)
		{
			string why = Refusal(control, action);
			return why == null ? null : Refused(why);
		}

		// How the control fires the handler: "" for a click (button, menu item, link, tab), "look-up"
		// for an edit box's, the action for a grid's add, change, delete or select; null where it does not.
		private static string Fires(Control control, string method)
		{
			var grid = control as Grid;
			if (grid != null)
			{
				return method == grid.OnAdd ? "add" : method == grid.OnChange ? "change" : method == grid.OnDelete ? "delete" : method == grid.OnSelect ? "select" : null;
			}
			if (control is EditBox)
			{
				return method == ((EditBox)control).OnPopup ? "look-up" : null;
			}
			var tab = control as TabPage;
			string click = control is Button ? ((Button)control).OnClick : control is DropDownItem ? ((DropDownItem)control).OnClick
				: control is Controls.Label ? ((Controls.Label)control).OnClick : null;
			return method == click || (tab != null && (method == tab.OnClick || method == tab.Method)) ? "" : null;
		}

		#endregion

		#region To-do list and calendar

		// 'todo': the server's to-do list: a grid handed to the applet, its rows and its action commands.
		public Result ToDo(string moniker)
		{
			VisualApplet applet = Create(moniker, null);
			var todo = applet as IToDoList;
			if (todo == null)
			{
				throw new ArgumentException(moniker + " is no to-do list");
			}
			var page = new Page();
			var grid = new Grid { ID = "gToDo" };
			page.Controls.Add(grid);
			Window window = AddWindow(applet, page, page, "To Do List", "(to-do list)");
			string gridId = DecoratedName(applet, grid.ID);
			var parameters = new System.Collections.Specialized.StringDictionary();
			var commands = new MenuCommandCollection();
			Result result = todo.SetToDoListGridId(gridId);
			result += todo.InitializeToDoListGrid(grid, CurrentUser, parameters);
			result += todo.PopulateToDoListActionCommands(commands);
			window.Extras.Add(gridId);
			window.ServerLines = () => commands.Select(c => "command: " + c.Text + " -> call " + c.Handler);
			grid.State.Reload = state => todo.UpdateToDoListGrid(gridId, state, CurrentUser, parameters);
			UpdateControlValues(applet);
			return result;
		}

		// 'calendar': the server's calendar of the range for those employees, filled by the populator.
		public Result Calendar(string moniker, DateTime from, DateTime to, string[] employees, bool showCompleted, bool showUnassigned)
		{
			VisualApplet applet = Create(moniker, null);
			var populator = applet as Welririx.Core.Calendar.ICalendarPopulator;
			if (populator == null)
			{
				throw new ArgumentException(moniker + " is no calendar populator");
			}
			// The range takes in the whole of its last day.
			DateTime end = to.Date.AddDays(1).AddSeconds(-1);
			var detail = new CalendarItems(from.Date, end);
			var page = new Page();
			Window window = AddWindow(applet, page, page, "Calendar " + Format(from) + " to " + Format(to), "(calendar)");
			Result result = populator.GetDetailCalendarItems(detail, employees, showCompleted, showUnassigned);
			window.Extras.Add(detail);
			// The day counts are asked for each time the window shows, so that they follow a handler's changes.
			window.ServerLines = () =>
			{
				var summary = new CalendarItems(from.Date, end);
				populator.GetSummaryCalendarItems(summary, employees, showCompleted, showUnassigned);
				return summary.Lines().Concat(detail.Lines());
			};
			return result;
		}

		#endregion

		#region Messages and commands

		public void ShowMessage(VisualApplet applet, string message)
		{
			Window window = m_Windows.LastOrDefault(w => w.Applet == applet) ?? Top;
			if (window != null)
			{
				window.Messages.Add(message);
			}
		}

		public void SetValidationMessage(VisualApplet applet, string id, string message)
		{
			Control control = FindControl(applet, id);
			Window window = m_Windows.LastOrDefault(w => w.Applet == applet) ?? Top;
			window.ValidationMessages[control != null ? control.ID : id] = message;
		}

		// Required controls must hold a value (an unset date holds none).
		public Result ValidatePageControls(VisualApplet applet)
		{
			Result result = Result.Success;
			foreach (IValueControl control in ValueControls(applet))
			{
				var web = (Control)control;
				if (control.Required && web.Visible && Format(control.Value).Trim().Length == 0)
				{
					SetValidationMessage(applet, web.ID, "A value is required.");
					result += new Result(1, ResultSeverity.Error, web.ID + " requires a value.");
				}
			}
			return result;
		}

		// A control of the window's applet or of an applet contained in it, by its decorated ID.
		private Control FindInWindow(Window window, string id)
		{
			VisualApplet owner = m_Contained.Keys.FirstOrDefault(a => id != null && id.StartsWith(a.VContext.InstanceId + "_"));
			return FindControl(owner ?? window.Applet, id);
		}

		private void Apply(Window window, PageCommand command)
		{
			var attribute = command as CmdSetControlAttribute;
			if (attribute != null)
			{
				Control control = FindInWindow(window, attribute.ControlID);
				PropertyInfo prop = control == null ? null : control.GetType().GetProperty(attribute.Attribute);
				if (prop != null)
				{
					prop.SetValue(control, ConvertArgument(attribute.Value, prop.PropertyType), null);
				}
				return;
			}
			var validation = command as CmdSetValidationMsg;
			if (validation != null)
			{
				Control target = FindInWindow(window, validation.ControlID);
				SetValidationMessage(m_Contained.Keys.FirstOrDefault(a => Controls(a).Contains(target)) ?? window.Applet, validation.ControlID, validation.Message);
				return;
			}
			var tab = command as CmdShowTab;
			if (tab != null)
			{
				Control page = FindInWindow(window, tab.TabPageID);
				if (page != null)
				{
					page.Visible = tab.Show;
				}
				return;
			}
			var disabled = command as CmdSetInternalButtonDisabled;
			if (disabled != null)
			{
				var button = FindInWindow(window, disabled.ButtonID ?? disabled.ControlID) as System.Web.UI.WebControls.WebControl;
				if (button != null)
				{
					button.Enabled = !disabled.Disabled;
				}
				return;
			}
			var action = command as CmdSetActionButtonCommandsVisibility;
			if (action != null)
			{
				Control item = FindControl(window.Applet, action.CommandID);
				if (item != null)
				{
					item.Visible = action.Show;
				}
				return;
			}
			if (command is CmdUpdateRecordSuccess)
			{
				foreach (var control in window.Editing)
				{
					control.Enabled = false;
				}
				window.Editing.Clear();
				return;
			}
			var box = command as CmdShowMessageBox;
			if (box != null)
			{
				window.Messages.Add(box.Message);
			}
		}

		#endregion

		#region Show

		// 'show': the top window and the windows under it.
		public string Show()
		{
			var text = new StringBuilder();
			for (int i = m_Windows.Count - 1; i >= 0; i--)
			{
				Window window = m_Windows[i];
				if (i < m_Windows.Count - 1)
				{
					text.AppendLine("under it: " + Describe(window));
					continue;
				}
				text.AppendLine("window: " + Describe(window));
				if (window.OutsideMoniker != null)
				{
					text.AppendLine("  called " + window.OutsideMoniker + "(" + string.Join(", ", window.OutsideArgs.Select(Format)) + ")");
				}
				else
				{
					foreach (Control control in ViewLoader.All(window.Root).Where(Shown))
					{
						ShowControl(text, control);
					}
				}
				if (window.ServerLines != null)
				{
					foreach (string line in window.ServerLines())
					{
						text.AppendLine("  " + line);
					}
				}
				foreach (var message in window.ValidationMessages)
				{
					text.AppendLine("  validation " + message.Key + ": " + message.Value);
				}
				foreach (string message in window.Messages)
				{
					text.AppendLine("  message: " + message);
				}
			}
			if (m_Windows.Count == 0)
			{
				text.AppendLine("no window is open");
			}
			return text.ToString();
		}

		private static string Describe(Window window)
		{
			string name = window.OutsideMoniker ?? (window.Applet.GetType().Name + " " + window.ViewFile);
			return (window.Title ?? "") + " [" + name + (window.Modal ? ", modal" : "") + "]";
		}

		// Visible, and not inside a tab page other than its pane's selected one (else the first with content).
		private static bool Shown(Control control)
		{
			for (Control c = control; c != null; c = c.Parent)
			{
				if (!c.Visible)
				{
					return false;
				}
				var page = c.Parent as TabPage;
				var pane = page == null ? null : page.Parent as TabPane;
				if (pane != null && page.ID != (pane.SelectedTab ?? pane.Pages.Where(p => p.Visible && p.Controls.Count > 0).Select(p => p.ID).FirstOrDefault()))
				{
					return false;
				}
			}
			return true;
		}

		private static void ShowControl(StringBuilder text, Control control)
		{
			var web = control as System.Web.UI.WebControls.WebControl;
			string mark = web != null && !web.Enabled ? " (disabled)" : "";
			var grid = control as Grid;
			if (grid != null)
			{
				List<GridColumn> columns = grid.State.Columns.Where(c => c.Visible).ToList();
				List<string> refused = GridRefuses(grid);
				string refuses = refused.Count > 0 ? " (refuses " + string.Join(", ", refused) + ")" : "";
				text.AppendLine("  grid " + grid.ID + mark + refuses + ": " + string.Join(" | ", columns.Select(c => c.HeaderText ?? c.ID)));
				foreach (GridState.GridRow row in grid.State.Rows)
				{
					string selected = grid.State.SelectedRows.Contains(row) ? "* " : "  ";
					text.AppendLine("   " + selected + string.Join(" | ", row.Cells.Where(c => c.Column.Visible).Select(c => Format(c.Value))));
				}
				return;
			}
			if (control is IValueControl && control.ID != null)
			{
				text.AppendLine("  " + control.ID + mark + " = " + Format(ValueOf(control)));
			}
			else if (control is System.Web.UI.WebControls.Label && control.ID != null)
			{
				text.AppendLine("  " + control.ID + " : " + ((System.Web.UI.WebControls.Label)control).Text);
			}
			else if ((control is Button || control is TabPage || control is DropDownItem) && control.ID != null)
			{
				text.AppendLine("  [" + control.ID + "]" + mark);
			}
		}

		public static string Format(object value)
		{
			if (value == null || value is DBNull)
			{
				return "";
			}
			if (value is DateTime)
			{
				var d = (DateTime)value;
				if (d == DateTime.MinValue)
				{
					return "";
				}
				return d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd") : d.ToString("yyyy-MM-dd HH:mm");
			}
			if (value is bool)
			{
				return (bool)value ? "true" : "false";
			}
			if (value is GridState)
			{
				return "(" + ((GridState)value).Rows.Count + " rows)";
			}
			if (value is IComponent)
			{
				return ((IComponent)value).ComponentName + "#" + value;
			}
			if (value is Array)
			{
				return "[" + string.Join(", ", ((Array)value).Cast<object>().Select(Format)) + "]";
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		#endregion
	}

	// The server's calendar item lists.
	public class CalendarItems : Welririx.Core.Calendar.ISummaryCalendarItemCollection, Welririx.Core.Calendar.IDetailCalendarItemCollection
	{
		private readonly List<Welririx.Core.Calendar.SummaryCalendarItem> m_Summary = new List<Welririx.Core.Calendar.SummaryCalendarItem>();
		private readonly List<Welririx.Core.Calendar.DetailCalendarItem> m_Detail = new List<Welririx.Core.Calendar.DetailCalendarItem>();
		private readonly Dictionary<string, bool> m_CanReschedule = new Dictionary<string, bool>();

		public CalendarItems(DateTime begin, DateTime end)
		{
			BeginRange = begin;
			EndRange = end;
		}

		public DateTime BeginRange { get; private set; }
		public DateTime EndRange { get; private set; }

		public void Add(Welririx.Core.Calendar.SummaryCalendarItem item)
		{
			m_Summary.Add(item);
		}

		public void Add(Welririx.Core.Calendar.DetailCalendarItem item)
		{
			m_Detail.RemoveAll(d => d.Key == item.Key);
			m_Detail.Add(item);
		}

		public void SetCanReschedule(bool canReschedule, string type)
		{
			m_CanReschedule[type ?? ""] = canReschedule;
		}

		public IEnumerable<string> Lines()
		{
			foreach (var item in m_Summary.OrderBy(i => i.Date))
			{
				yield return "day " + AppletHost.Format(item.Date) + ": " + item.Caption;
			}
			foreach (var item in m_Detail.OrderBy(i => i.Start).ThenBy(i => i.Key))
			{
				bool canReschedule;
				bool movable = item.CanReschedule || (m_CanReschedule.TryGetValue(item.Type ?? "", out canReschedule) && canReschedule);
				yield return "item " + item.Key + " " + AppletHost.Format(item.Start) + " " + item.EmployeeId + " " + item.Type + ": " + item.Description + (movable ? " (can reschedule)" : "");
			}
		}
	}
}
