// Stand-in for the Welririx info-viewer framework: an applet that shows one component in tabs,
// with next / previous and edit.
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public abstract class InfoViewerApplet : VisualApplet
	{
		public virtual Result InitInfoViewer(object key, string componentName)
		{
			throw new NotImplementedException();
		}

		public Result FillTab(string tabPaneID, string tabPageID, string url)
		{
			throw new NotImplementedException();
		}

		public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			throw new NotImplementedException();
		}

		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			throw new NotImplementedException();
		}

		// What the viewer does after the applet saved: the shown component is clean again.
		public Result DefaultSaveRule()
		{
			IsClean = true;
			return Result.Success;
		}

		public virtual Result InfoEditButtonClicked(string editID)
		{
			throw new NotImplementedException();
		}
	}
}
