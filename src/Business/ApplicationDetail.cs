/*
 * Declares the application detail, which ties a project application to a detail type, and the
 * detail type, which carries a description and an access item. Each has an interface, and the
 * detail also has a collection type. Every property reads and writes through the base component's
 * Get and Set, and AddApplicationDetail passes straight to the inherited Add with no checks of its
 * own.
 */
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	#region IApplicationDetail

	public interface IApplicationDetail : IComponent
	{
		int ApplicationDetailKey { get; set; }
		IProjectApplication ProjectApplication { get; set; }
		IApplicationDetailType ApplicationDetailType { get; set; }

		Result AddApplicationDetail();
	}

	#endregion

	#region ApplicationDetail

	public class ApplicationDetail : BusinessComponent, IApplicationDetail
	{
		public int ApplicationDetailKey { get { return Get<int>(); } set { Set(value); } }
		public IProjectApplication ProjectApplication { get { return Get<IProjectApplication>(); } set { Set(value); } }
		public IApplicationDetailType ApplicationDetailType { get { return Get<IApplicationDetailType>(); } set { Set(value); } }

		public Result AddApplicationDetail()
		{
			return Add();
		}
	}

	#endregion

	#region IApplicationDetailCollection

	public interface IApplicationDetailCollection : IComponentCollection<IApplicationDetail>
	{
	}

	#endregion

	#region ApplicationDetailCollection

	public class ApplicationDetailCollection : ComponentCollection<IApplicationDetail>, IApplicationDetailCollection
	{

	}

	#endregion

	#region IApplicationDetailType

	public interface IApplicationDetailType : IComponent
	{
		int ApplicationDetailTypeKey { get; set; }
		string Description { get; set; }
		AccessItem AccessItem { get; set; }
	}

	#endregion

	#region ApplicationDetailType

	public class ApplicationDetailType : BusinessComponent, IApplicationDetailType
	{
		public int ApplicationDetailTypeKey { get { return Get<int>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }

		// The access item of the stored id.
		public AccessItem AccessItem
		{
			// A new AccessItem is built from the stored integer on every read, so two reads give
			// two separate objects.
			get { return new AccessItem(Get<int>()); }
			// Null is stored as 0, so after setting null a read returns an AccessItem built from 0
			// rather than null.
			set { Set(value == null ? 0 : value.AccessId); }
		}
	}

	#endregion
}
