/*
 * Declares the application type component: a key, a code and a description, each kept through the
 * base component's Get and Set.
 */
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	#region IApplicationType

	public interface IApplicationType : IComponent
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; set; }
		string Description { get; set; }
	}

	#endregion

	#region ApplicationType

	/// <summary>
	/// The code is implemented explicitly because C# forbids a member named like its class, so it
	/// is reached only through IApplicationType.
	/// </summary>
	public class ApplicationType : BusinessComponent, IApplicationType
	{
		public int ApplicationTypeKey { get { return Get<int>(); } set { Set(value); } }
		// The application type's code.
		string IApplicationType.ApplicationType { get { return Get<string>("ApplicationType"); } set { Set(value, "ApplicationType"); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
	}

	#endregion
}
