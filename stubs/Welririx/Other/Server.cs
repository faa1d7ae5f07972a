// Stand-in for the Welririx server's to-do list and calendar contracts, and the Document namespace
// type the module's pages alias.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.Resources;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser
	{
		IEmployee Employee { get; }
	}
}

namespace Welririx.UI.Web
{
	// The server's to-do list hands a grid to the applet and asks it for rows and commands.
	public interface IToDoList
	{
		Result InitializeToDoListGrid(Grid grid, Welririx.Core.AccessControl.IAccessUser user, StringDictionary parameters);
		Result UpdateToDoListGrid(string gridId, GridState state, Welririx.Core.AccessControl.IAccessUser user, StringDictionary parameters);
		Result SetToDoListGridId(string gridId);
		Result PopulateToDoListActionCommands(MenuCommandCollection commands);
	}

	public class BusObjPageItem
	{
		public BusObjPageItem(string page, string module, string component)
		{
		}
	}
}

namespace Welririx.Core.Calendar
{
	// The server's calendar asks a populator for the items of the shown range and employees.
	public interface ICalendarPopulator
	{
		Result GetSummaryCalendarItems(ISummaryCalendarItemCollection items, string[] employeeIds, bool showCompleted, bool showUnassigned);
		Result GetDetailCalendarItems(IDetailCalendarItemCollection items, string[] employeeIds, bool showCompleted, bool showUnassigned);
		Result OnZoom(string key);
		Result OnRescheduleItem(string key, string employeeId, DateTime startDate, IDetailCalendarItemCollection items);
	}

	public class SummaryCalendarItem
	{
		public SummaryCalendarItem(DateTime date, string caption)
		{
			Date = date;
			Caption = caption;
		}

		public DateTime Date { get; private set; }
		public string Caption { get; private set; }
	}

	public class DetailCalendarItem
	{
		public DetailCalendarItem(string key, DateTime start, DateTime end, string type, string employeeId, string description, IComponent component)
		{
			Key = key;
			Start = start;
			Type = type;
			EmployeeId = employeeId;
			Description = description;
		}

		public string Key { get; private set; }
		public DateTime Start { get; private set; }
		public string Type { get; private set; }
		public string EmployeeId { get; private set; }
		public string Description { get; private set; }
		public bool CanReschedule { get; set; }
	}

	public interface ISummaryCalendarItemCollection
	{
		DateTime BeginRange { get; }
		DateTime EndRange { get; }
		void Add(SummaryCalendarItem item);
	}

	public interface IDetailCalendarItemCollection
	{
		DateTime BeginRange { get; }
		DateTime EndRange { get; }
		void Add(DetailCalendarItem item);
		void SetCanReschedule(bool canReschedule, string type);
	}
}

namespace Welririx
{
	// The document type the module's pages alias as Document; nothing of it is called.
	public class Document
	{
	}
}

namespace Welririx.UI.Web
{
	// Agency page extensions: views registered for a review detail type's class name, in the data
	// file's <PageExtensions><PageExtension Class=".." View="..ascx" /></PageExtensions>.
	public class AgencyPageExtensionColl : List<string>
	{
	}

	public static class ServerControlUtils
	{
		public static Result AddPageExtensionCollection(AgencyPageExtensionColl views, string page, System.Web.UI.Control container)
		{
			foreach (string view in views)
			{
				container.Controls.Add(ViewLoader.Load(System.IO.Path.Combine(AppletHost.Current.ViewFolder, view)));
			}
			return Result.Success;
		}
	}
}
