// Stand-in for the Welririx Resources module (staff): employees, read from the data file's Employee rows.
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IEmployeeBase
	{
		string EmployeeID { get; set; }
	}

	public interface IEmployee : IEmployeeBase, IComponent
	{
	}

	public class Employee : BusinessComponent, IEmployee
	{
		public override string KeyName
		{
			get { return "EmployeeID"; }
		}

		public string EmployeeID { get { return Get<string>(); } set { Set(value); } }
	}
}
