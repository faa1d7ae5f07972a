// Stand-in for types of the Welririx framework and the CDR common module that the project
// module's business components need as property types: the access item of a detail type, and
// the CDR application a project application is.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.AccessControl
{
	public class AccessItem
	{
		public AccessItem(int accessId)
		{
			AccessId = accessId;
		}

		public int AccessId { get; private set; }

		// A table column of an access item holds its id.
		public override string ToString()
		{
			return AccessId.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

namespace Welririx.CDR
{
	public interface IApplication : IComponent
	{
		int ApplicationKey { get; }
	}
}

namespace Welririx.Property
{
	public interface IAddress : IComponent
	{
		int AddressKey { get; set; }
		Result GetSearchParams(string module, string commonID, DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts, bool compact, bool required);
		Result AddTablesToSchema(SchemaLoader loader, string module, string commonID, ref CDBSchema schema);
	}

	public class Address : BusinessComponent, IAddress
	{
		public int AddressKey { get { return Get<int>(); } set { Set(value); } }

		// An address column of a search: the address (its key) at that path.
		public Result GetSearchParams(string module, string commonID, DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts, bool compact, bool required)
		{
			if (columns != null)
			{
				columns.Add(new IDOperativeByCommonID(module, commonID));
			}
			return Result.Success;
		}

		public Result AddTablesToSchema(SchemaLoader loader, string module, string commonID, ref CDBSchema schema)
		{
			return loader.AddToSchemaByCommonID(module, commonID, ref schema);
		}
	}

	public interface IParcel : IComponent
	{
		int ParcelKey { get; set; }
	}

	public class Parcel : BusinessComponent, IParcel
	{
		public int ParcelKey { get { return Get<int>(); } set { Set(value); } }
	}

	public interface IProperty : IComponent
	{
		int PropertyKey { get; set; }
	}

	public class Property : BusinessComponent, IProperty
	{
		public int PropertyKey { get { return Get<int>(); } set { Set(value); } }
	}
}

namespace Welririx.AssetManagement
{
	public interface IAsset : IComponent
	{
		int AssetKey { get; set; }
	}

	public class Asset : BusinessComponent, IAsset
	{
		public int AssetKey { get { return Get<int>(); } set { Set(value); } }
	}
}
