/*
 * Declares a constraint, which pairs a show, hide or lock setting with one control of the project
 * form and a milestone, and its collection. Load searches through a fresh collection using
 * whatever filter operatives the caller passes, then reloads this instance by the key of the first
 * match.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Project
{
	#region IConstraint

	public interface IConstraint : IComponent
	{
		int ConstraintKey { get; set; }
		CDRConstraintsEnum Setting { get; set; }
		CDRConstraintControlEnum ConstraintControlType { get; set; }
		IProcessState Milestone { get; set; }

		Result Clear();
		Result Load(DBOperativeCollection wheres);
	}

	#endregion

	#region Constraint

	public class Constraint : BusinessComponent, IConstraint
	{
		public int ConstraintKey { get { return Get<int>(); } set { Set(value); } }
		public CDRConstraintsEnum Setting { get { return Get<CDRConstraintsEnum>(); } set { Set(value); } }
		public CDRConstraintControlEnum ConstraintControlType { get { return Get<CDRConstraintControlEnum>(); } set { Set(value); } }
		public IProcessState Milestone { get { return Get<IProcessState>(); } set { Set(value); } }

		// Loads the first constraint the operatives select.
		public Result Load(DBOperativeCollection wheres)
		{
			// A separate collection, created for the current user, runs the filtered search, so
			// none of this instance's own fields act as filters.
			var all = (IConstraintCollection)ServerApplication.NewComponent(typeof(IConstraintCollection), CurrentUser);
			Result result = all.Load(wheres);
			// A failure or an empty result is handed back as is, and Key keeps its earlier value.
			if (!result.IsSuccess || result.IsNoDataFound)
			{
				return result;
			}
			// With several matches only the first, in the collection's order, is used. The reload
			// by key then fills this instance.
			Key = all[0].Key;
			return LoadByKey();
		}
	}

	#endregion

	#region IConstraintCollection

	public interface IConstraintCollection : IComponentCollection<IConstraint>
	{
	}

	#endregion

	#region ConstraintCollection

	public class ConstraintCollection : ComponentCollection<IConstraint>, IConstraintCollection
	{

	}

	#endregion
}
