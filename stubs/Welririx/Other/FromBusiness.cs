// Stand-in for types of the Welririx framework and the CDR common module that the project
// module's business components need as property types: the access item of a detail type, and
// the CDR application a project application is.
using Welririx.Core.Business;

namespace Welririx.Core.AccessControl
{
	public class AccessItem
	{
		public AccessItem(int accessId)
		{
			AccessId = accessId;
		}

		public int AccessId { get; private set; }
	}
}

namespace Welririx.CDR
{
	public interface IApplication : IComponent
	{
		int ApplicationKey { get; }
	}
}
