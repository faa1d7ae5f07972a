using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.Core.UserManagement.UserComponents;

namespace Welririx.CDR.Project
{
	#region ITemplateSetup

	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		CDRProductFamily PrimaryKey { get; set; }
		bool ShowAsset { get; set; }
	}

	#endregion

	#region TemplateSetup

	// One row a product family, keyed by the family's number.
	public class TemplateSetup : BusinessComponent, ITemplateSetup
	{
		public override string KeyName
		{
			get { return "CDRProductFamily"; }
		}

		public CDRProductFamily CDRProductFamily { get { return Get<CDRProductFamily>(); } set { Set((int)value); } }
		public bool ShowAsset { get { return Get<bool>(); } set { Set(value); } }

		public CDRProductFamily PrimaryKey
		{
			get { return CDRProductFamily; }
			set { CDRProductFamily = value; }
		}
	}

	#endregion
}
