// Stand-in for the Welririx server framework: what an applet knows of the current request.
using System.Collections;

namespace Welririx.Core
{
	// What the applet knows of the current request.
	public class Context
	{
		public Context(string instanceId, Hashtable session)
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
		public Welririx.UI.Web.Controls.Page Page { get; set; }
		public Welririx.Core.Security.User CurrentUser { get; set; }
	}
}
