/*
 * Opens the review detail log window. InitView creates a review detail and its log collection and
 * registers them in CompList under Detail and DetailLog. It then loads both for the key given and
 * opens ProjReviewDetailLog.aspx at 673 by 536.
 */
namespace Welririx.CDR.Project 
{ 
using System; 
///////////////////////////////////////////////////////////////////////////// 
///////////////////////////////////////////////////////////////////////////// 
using Welririx.Core; 
using Welririx.Core.Data;
using Welririx.Core.Data.Paging; 
using Welririx.UI.Web; 
using Welririx.UI.Web.Controls;

public class ProjReviewDetailLogApplet : ChildVisualApplet 
{ 
	#region Constants
	private const String m_DETAIL					= "Detail";
	private const String m_DETAILLOG				= "DetailLog";
	#endregion
	#region Overridden methods from VisualApplet 
	/////////////////////////////////////////////////////////////

	protected override Result SetDefaultValues()
	{
		Result res = Result.Success;

		try
		{
			res = base.SetDefaultValues();
		}
		catch (Exception e)         
		{            
			OpenErrorBox(e);         
		}

		return res;
	}//SetDefaultValues 
	#endregion


	#region Action Methods
	/////////////////////////////////////////////////////////////
	public Result InitView(object oKey)
	{
		Result result							= Result.Success;
		try
		{
			// A null key throws here, and an unparsable one throws at Int32.Parse. Both are caught
			// below and shown in an error box, and the method still returns Success.
			String sKey							= oKey.ToString();
			IReviewDetail detail				= (IReviewDetail)base.NewComponent("Welririx.CDR.Project.ReviewDetail");
			IReviewDetailLogCollection logs		= (IReviewDetailLogCollection)base.NewComponent("Welririx.CDR.Project.ReviewDetailLogCollection");

			if (detail != null && logs != null)
			{
				CompList.Add(detail, m_DETAIL);
				CompList.Add(logs, m_DETAILLOG);

				//
				// Load the component with the ID passed in.
				if (sKey.Length > 0)
				{
					// For key "42", both the detail key and the log collection's ReviewDetail
					// become 42. An empty key skips loading, so the window opens over unloaded
					// components.
					detail.ReviewDetailKey			= Int32.Parse(sKey);
					logs.ReviewDetail				= Int32.Parse(sKey);
					//Get By Key
					result					= detail.LoadByKey();
					if (result.IsSuccess)
					{
						// Logs load only after the detail loads; a failure at either step keeps
						// the window from opening.
						result				= logs.Load();
						
					}
				}
				//
				// Open the detail log page.
				if (result.IsSuccess)
				{
					OpenWindow(PagePath + "/ProjReviewDetailLog.aspx",673,536);
				}
			}
		}//try             
		catch (Exception e)         
		{            
			OpenErrorBox(e);         
		}//catch
		//
		return result;	
	}//InitView
	#endregion
} 
} 
