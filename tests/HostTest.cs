using System;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project.Tests
{
	// What the tests share: a host on the shipped data, driven as ReviewHost drives it, and what the
	// top window shows. Every test takes one today, so the expiry and due-date rules give the same
	// result on any day (ReviewHost keeps the machine's date).
	public abstract class HostTest
	{
		protected readonly AppletHost m_Host;

		protected HostTest()
		{
			ServerApplication.FixedToday = new DateTime(2026, 12, 11);
			typeof(SearchProjReviewsApplet).ToString();
			m_Host = new AppletHost(null);
		}

		protected Control TopControl(string id)
		{
			return ViewLoader.All(m_Host.Top.Root).First(c => c.ID == id);
		}

		protected object Value(string id)
		{
			return ((IValueControl)TopControl(id)).Value;
		}

		protected Grid Grid(string id)
		{
			return (Grid)TopControl(id);
		}

		// The keys of a grid's rows.
		protected string[] Keys(string gridId)
		{
			return Grid(gridId).State.Rows.Select(r => Convert.ToString(r.Key)).ToArray();
		}

		protected Result Call(string method, params object[] args)
		{
			return m_Host.Call(method, args);
		}

		// The component of that key as stored, or null where there is none.
		protected static T Load<T>(object key) where T : class
		{
			var component = (IComponent)ServerApplication.NewComponent(typeof(T), null);
			component.Key = key;
			Result loaded = component.LoadByKey();
			return loaded.IsSuccess && !loaded.IsNoDataFound ? (T)component : null;
		}
	}
}
