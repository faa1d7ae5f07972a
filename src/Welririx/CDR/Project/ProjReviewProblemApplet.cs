/*
 * Runs a modal dialog that records problems against a review, either editing one existing problem
 * or recording many at once from a searchable list of code violations. SetDefaultValues fills
 * CompList with a review, a review problem and a code violation collection, and InitView loads the
 * review before opening either the single-problem page or the bulk page. The choice of page is
 * kept in state, and InitialLoad reads it to rerun the search on the bulk page. OnClickSearch
 * loads violations matching the search boxes, the date window and the groups allowed for the
 * review's type. OnProblemSave uses the stored mode either to record the selected rows as new
 * problems or to update the loaded problem.
 */
namespace Welririx.CDR.Project 
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using System;
	using System.Collections;
	using System.Data;
	using System.Web;

	/// <summary>
	/// Keeps its working objects in CompList under the constant IDs below and its page values in
	/// state under the string keys.
	/// </summary>
	public class ProjReviewProblemApplet : ChildVisualApplet 
	{
		#region PRIVATE DATA MEMBERS
		/// <summary>
		/// CompList ID of the code violation collection that the search loads and the grid
		/// "gdSearch" shows.
		/// </summary>
		private const string m_CODEVIOLATIONS = "CodeViolations";
		private const string m_Problem = "ReviewProblem";
		private const string m_ProjReview = "Review";
		/// <summary>
		/// State key under which InitView records which dialog page it opened; InitialLoad and
		/// CleanUpStateSettings use the same key.
		/// </summary>
		private string m_SVCURRENTPAGE = NullDefault.StringDefault;
		/// <summary>
		/// State key for the DataTable of rows already saved in this dialog, which
		/// SynchronizeCodeViolationDataTable extends and binds to "gdCodeViolation".
		/// </summary>
		private string m_SVLATESTSAVEDCODEVIOLATIONS = "CodeViolationDataTable";
		#endregion PRIVATE DATA MEMBERS

		#region RESULTS 
		/// <summary>
		/// Codes attached to the error Results that the methods below build.
		/// </summary>
		public struct AppletResultCodes
		{
			public static long FAILEDOperation = 0;
			public static long UNABLEToReadResource = 1;
			public static long NOTFOUNDControl = 2;
			public static long NULLComponent = 3;
		}
		#endregion RESULTS END 

		#region CONSTRUCTORS 
		public ProjReviewProblemApplet()
		{

		}
		#endregion CONSTRUCTORS END 

		#region FUNCTIONS
		/// <summary>
		/// Empties CompList and then closes the modal view, passing the close result back.
		/// </summary>
		public Result OnCloseProblem()
		{
			Result res = Result.Success;          
			CompList.Clear();
			res = CloseModalView(true, true);
			return res;
		}
	
		#region INITIALIZATION 

		#region PROTECTED METHODS
		/// <summary>
		/// Runs the base load first and does the rest only if it succeeds. When the stored page
		/// name upper-cases to the bulk page name, the violation search runs at once so that page
		/// opens with its grid filled.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;
			try
			{
				res = base.InitialLoad();
				if(res.IsSuccess)
				{
					if ( GetStateValue(m_SVCURRENTPAGE) != null)
					{
						// Validation is switched off whenever a page name is stored, not only for
						// the bulk page.
						PageValidationMode = PageValidationMode.None;
						if(((string)GetStateValue(m_SVCURRENTPAGE)).ToUpper().Equals("PROJBULKRECORDREVIEWPROBLEMS"))
							res+=OnClickSearch();
					}
				}
			}
			catch(Exception oEx)
			{
				// An exception is shown in an error box, and the method returns the result it held
				// before the throw.
				OpenErrorBox(oEx);
			}
			return res;
		}
		#endregion PROTECTED METHODS

		#region PUBLIC METHODS
		/// <summary>
		/// objKey and objProjRevKey must be boxed ints, because the casts throw otherwise and land
		/// in the catch. For example, key 5 with mode "Update" loads problem 5 and opens the
		/// single-problem page at 700 by 636. Key 0, or any mode other than "Update", opens the
		/// bulk page.
		/// </summary>
		public Result InitView(object objKey, object objProjRevKey, object objMode)
		{
			Result res = Result.Success;
			try
			{
				//1. Save VS values
				SaveStateValue("CurrentMode",  objMode);
				// OnProblemSave reads this back as an int and sets it as the ReviewKey of the
				// problem's review.
				SaveStateValue("ApplicationKey",  objProjRevKey);
				int key = (int)objKey;
				string sMode= "";
				sMode = objMode.ToString();

				
				//2. Initialize all related objects
				IReview iRevObj = (IReview)CompList.GetByID(m_ProjReview);
				if (iRevObj != null)
				{
					iRevObj.ReviewKey = (int)objProjRevKey;
					res += iRevObj.LoadByKey();
					if(res.IsSuccess)
					{
						IReviewProblem iReviewProblem = (IReviewProblem)CompList.GetByID(m_Problem);
						if(iReviewProblem != null)
						{
							// Only keys greater than 1 in exactly "Update" mode take the edit
							// path, so key 1 goes to the bulk page even in Update mode.
							if(key > 1 && sMode =="Update")
							{
								iReviewProblem.ReviewProblemKey = key;
								// Assignment replaces the result collected so far with the problem
								// load result alone.
								res = iReviewProblem.LoadByKey();
								if (res.IsSuccess)
								{
									res = OpenModalWindow(PageUrl,700,636,"Review Problem");
									if(res.IsSuccess)
									{
										SaveStateValue(m_SVCURRENTPAGE,"PROJREVIEWPROBLEM");
									}
								}
							}
								else
							{
								// The problem in CompList acts as the template for bulk recording,
								// and RecordProblem copies this date into every new problem.
								iReviewProblem.RecordedDate = DateTime.Now;
								res += OpenModalWindow(base.PagePath + "/ProjBulkRecordReviewProblems.aspx", 886, 886, "Record Problems");
								if(res.IsSuccess)
								{
									SaveStateValue(m_SVCURRENTPAGE,"PROJBULKRECORDREVIEWPROBLEMS");
								}
							}
						}
					}                    
				}
			}
			catch (Exception oEx)
			{
				OpenErrorBox(oEx);
			}
			return res;
		}
		#endregion PUBLIC METHODS END

		#region SETVALUES

		#region PROTECTED METHODS
		/// <summary>
		/// Clears every state value this applet sets, including the accumulated saved-violations
		/// table and this instance's popup source in the session.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("CurrentMode");
			ClearStateValue("ApplicationKey");
			ClearStateValue(m_SVCURRENTPAGE);
			ClearStateValue(m_SVLATESTSAVEDCODEVIOLATIONS);
			VContext.Session.Remove(SessionPopupSource);
		}
		/// <summary>
		/// Resets the mode to empty and the review key to 1, then rebuilds CompList with new
		/// components. Each component is added only when creation returned non-null, so later
		/// lookups by ID can return null.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;

			try
			{
				SaveStateValue("CurrentMode",  "");
				SaveStateValue("ApplicationKey", 1);
				res = base.SetDefaultValues();
				if(CompList != null)
				{
					CompList.Clear();
				}

				//Initialize PrjReview object 1 - UPDATE
				IReview iRevObj = (IReview)ServerApplication.NewComponent("Welririx.CDR.Project.Review", null, CurrentUser);
				
				//Initialize ReviewProblem object 2 - UPDATE
				IReviewProblem iProblemObj = (IReviewProblem)ServerApplication.NewComponent("Welririx.CDR.Project.ReviewProblem", null, CurrentUser);

				//Initialize selected Code Violation object 4 - UPDATE
				ICodeViolationCollection oCodeViol = (ICodeViolationCollection)ServerApplication.NewComponent("Welririx.CDR.Project.CodeViolationCollection", null, CurrentUser);

				#region 
				if(iRevObj != null)
				{
					CompList.Add(iRevObj, m_ProjReview);
				}
				if(iProblemObj != null)
				{
					CompList.Add(iProblemObj, m_Problem);
				}
				if(oCodeViol != null)
				{
					CompList.Add(oCodeViol, m_CODEVIOLATIONS);
				}
				#endregion
			}
			catch (Exception oEx)
			{
				OpenErrorBox(oEx);
			}
			return res;
		}
		#endregion PROTECTED METHODS END
		#endregion SETVALUES

		#endregion INITIALIZATION END 

		#region ONCLICKS

		#region PUBLIC METHODS
		/// <summary>
		/// Passes the action "Save&amp;Close", which RecordProblem matches exactly so that it
		/// closes the dialog instead of adding to the saved grid.
		/// </summary>
		public Result OnClickRecordProblemsSaveAndClose()
		{
			Result res = Result.Success;
			res+=OnProblemSave("Save&Close");
			return res;
		}
		#endregion PUBLIC METHODS

		#region PRIVATE METHODS
		/// <summary>
		/// Makes one new problem for each row selected in "gdSearch", each copied from the bound
		/// template problem and given that row's violation code. All of them go into one collection
		/// that is saved in a single bulk call. For example, three selected rows with codes A, B
		/// and C give three problems and one save. After that the dialog either closes or shows the
		/// rows in the saved grid and reselects them.
		/// </summary>
		private Result RecordProblem(IReview objProjRev, IReviewProblem objBindedReviewProblem, string sCurrentAction)
		{
			Result res = Result.Success;
			if (GetControlValue("gdSearch") is Welririx.UI.Web.Controls.GridState)
			{
				Welririx.UI.Web.Controls.GridState oGridState = (Welririx.UI.Web.Controls.GridState)GetControlValue("gdSearch");
				if(oGridState.SelectedRows.Count >0)
				{
					Welririx.UI.Web.Controls.GridState.GridRowCollection rows = oGridState.SelectedRows;
					
					// The review is set on the template first, so CopyFrom and the next assignment
					// pass it to each new problem.
					objBindedReviewProblem.Review = objProjRev;
					IReviewProblemCollection iReviewProblemCollection = (IReviewProblemCollection)NewComponent("Welririx.CDR.Project.ReviewProblemCollection", CurrentUser);
					
					if(iReviewProblemCollection != null)
					{
						ArrayList selectedVals = new ArrayList();
						foreach(Welririx.UI.Web.Controls.GridState.GridRow row in rows)
						{
							// Stops at the first failure, and the success check below then skips
							// the bulk save.
							if(!res.IsSuccess)break;
							
							IReviewProblem iReviewProblem = (IReviewProblem)NewComponent("Welririx.CDR.Project.ReviewProblem", CurrentUser);
							if(iReviewProblem != null)
							{
								foreach(Welririx.UI.Web.Controls.GridState.GridCell cell in row.Cells)
								{
									if(!res.IsSuccess)break;
									string sBind = cell.Column.Bind;

									// Only the cell bound to "Code" creates a problem, so a row
									// without such a cell adds nothing.
									if(sBind.Equals("Code"))
									{
										res +=iReviewProblem.CopyFrom(objBindedReviewProblem);
										iReviewProblem.Review = objBindedReviewProblem.Review;
										iReviewProblem.CodeViolation.Code = Converter.CastToString(cell.Value);
									
										res += iReviewProblemCollection.Add(iReviewProblem);
										if(res.IsSuccess)
										{
											// Gathers the codes that were added, which are used
											// later to reselect those rows in the grid.
											selectedVals.Add(Converter.CastToString(cell.Value));
										}
									}
								}
							}
						}
						
						if (res.IsSuccess)
						{
							res += iReviewProblemCollection.ManageBulkAddReviewProblems();
						}
						if(res.IsSuccess)
						{
							if(!sCurrentAction.Equals("Save&Close"))
							{
								// The template's comments are written into every row appended for
								// this batch.
								res += SynchronizeCodeViolationDataTable(iReviewProblemCollection,objBindedReviewProblem.Comments);
								if(res.IsSuccess)
								{
									// The comments are cleared after they are copied, so the next
									// batch starts without them.
									objBindedReviewProblem.Comments = NullDefault.StringDefault;//for ESM#55324-61086
									// Sends the added codes back to the page as a selection
									// command for the search grid.
									res += Page.AddCommand(new CmdSelectMultipleGridRows(oGridState.ID, selectedVals, false));
								}
							}
							else
							{
								res += CloseModalView(true, true);
							}
						}
					}
					else
					{
						res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object ReviewProblemCollection in CompList in RecordProblem().");
					}
				}
				else
				{
					// When no rows are selected, a localized message is shown against the grid
					// control.
					res+=DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gdSearch"));
				}
			}
			else
			{
				res+=new Result(AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Grid State not found in RecordProblem()");
			}
			return res;
		}

		/// <summary>
		/// Appends one row per problem to a DataTable held in state, then binds the whole table to
		/// "gdCodeViolation". On first use the table is created with eight columns and saved to
		/// state before any rows are added.
		/// </summary>
		private Result SynchronizeCodeViolationDataTable(IReviewProblemCollection objRevCodeViolations, string sComments)
		{
			Result res = Result.Success;
			if(objRevCodeViolations != null)
			{
				DataTable oSavedData = null;
				if(GetStateValue(m_SVLATESTSAVEDCODEVIOLATIONS) !=null)
				{
					oSavedData = (DataTable)GetStateValue(m_SVLATESTSAVEDCODEVIOLATIONS);
				}
				else
				{
					oSavedData = new DataTable();
					oSavedData.Columns.Add(new DataColumn("gcSavedCodeViol",typeof(string)));
					oSavedData.Columns.Add(new DataColumn("gcSavedCVGrp",typeof(string)));
					oSavedData.Columns.Add(new DataColumn("gcSavedDescription",typeof(string)));
					oSavedData.Columns.Add(new DataColumn("gcSavedCodeViolText",typeof(string)));
					oSavedData.Columns.Add(new DataColumn("gcSavedComments" , typeof(string)));
					oSavedData.Columns.Add(new DataColumn("gcSavedEffDate" , typeof(DateTime)));
					oSavedData.Columns.Add(new DataColumn("gcSavedExpDate" , typeof(DateTime)));
					oSavedData.Columns.Add(new DataColumn("gcSavedRecordCounter" , typeof(int)));

					SaveStateValue(m_SVLATESTSAVEDCODEVIOLATIONS,oSavedData);
				}

				try
				{
					// The counter carries on from the rows already present. With 2 rows saved and
					// 3 new problems, the new rows get 2, 3 and 4.
					int rcounter = oSavedData.Rows.Count;
					
					foreach(IReviewProblem iReviewProbl in objRevCodeViolations)
					{
						// The values go in by position, so their order must match the column
						// definitions above.
						oSavedData.Rows.Add(new object[] { iReviewProbl.CodeViolation.Code,
														 iReviewProbl.CodeViolation.CodeViolationGroup.Code,
														 iReviewProbl.CodeViolation.Description,
														 iReviewProbl.CodeViolation.CodeText,
														 sComments,
														 iReviewProbl.CodeViolation.EffectiveDate,
														 iReviewProbl.CodeViolation.ExpireDate,
														 rcounter});
						rcounter++;
					}
					res+=BindGridToDataTable("gdCodeViolation", ref oSavedData);					
				}
				catch (Exception oEx)
				{
					// Any exception while adding or binding rows becomes a FAILEDOperation error
					// carrying the exception message.
					res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, oEx.Message +" in LoadPaymentBatches().");
				}


			}
			else
			{
				res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object ReviewProblemCollection in CompList in SynchronizeCodeViolationDataTable().");
			}
			return res;
		}

		/// <summary>
		/// Tries a Grid control with this ID first, then a GridState found through
		/// GetControlValueContaining, and returns NOTFOUNDControl if neither exists.
		/// </summary>
		private Result BindGridToDataTable(string strGridID, ref DataTable dtDataSource)
		{
			Result res = Result.Success;	
			Grid gdObj = FindControl(strGridID) as Grid;
			if(gdObj != null)
			{
				res+=gdObj.AddData(dtDataSource);
			}
			else
			{
				GridState gdObjState = GetControlValueContaining(strGridID) as GridState;
				if(gdObjState != null)
				{
					res+=gdObjState.AddData(dtDataSource);
				}
				else
				{
					res+=new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Found null Control "+strGridID+" in BindGridToDataTable().");
				}
			}
			return res;
		}

		/// <summary>
		/// Loads the localized text for p_strMsgID. If the control ID equals
		/// NullDefault.StringDefault the text goes in a message box, otherwise it becomes a
		/// validation message on that control.
		/// </summary>
		private Result DisplayMessage(string p_strMsgID, string p_strControlID)
		{
			Result res = Result.Success;
			string sMessage = NullDefault.StringDefault;

			res += ServerApplication.Strings.LoadLocalString(ref sMessage, this, p_strMsgID);
			if(res.IsSuccess)
			{
				if(p_strControlID.Equals(NullDefault.StringDefault))
				{
					res += OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.OK);
				}
				else
				{
					res += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, sMessage));
				}
				if(!res.IsSuccess)
				{
					res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "DisplayMessage() failed.");
				}
			} 
			else
			{
				res += new Result(this, AppletResultCodes.UNABLEToReadResource, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
			}
			return res;
		}


		/// <summary>
		/// Does nothing and returns Success unless the review is in CompList and the page controls
		/// validate. The optional obj[0] is the action name. Mode "Add" records new problems, and
		/// any other mode, including empty, updates the loaded problem.
		/// </summary>
		public Result OnProblemSave(params object[] obj)
		{
			Result res = Result.Success;
			IReview iRev = (IReview)CompList.GetByID(m_ProjReview);
			IReviewProblem iReviewProblem = (IReviewProblem)CompList.GetByID(m_Problem);

			if(iRev !=null && ValidatePageControls())
			{
				string sMode = (string)GetStateValue("CurrentMode");
				// Unboxes the review key that InitView stored, or the 1 that SetDefaultValues
				// stored.
				int key = (int)GetStateValue("ApplicationKey");
				
				// The problem component and its Review must already exist here, because they are
				// used without a check.
				iReviewProblem.Review.ReviewKey = key;
				
				if(sMode == "Add")
				{
					string sAction = NullDefault.StringDefault;
					if(obj != null && obj.Length>0)
					{
						sAction = Converter.CastToString(obj[0]);
					}
					res+=RecordProblem(iRev, iReviewProblem, sAction);
					// The page is marked clean after the recording attempt, whatever its result.
					IsClean = true;
				}
				else
				{
					res+=UpdateRecordedReviewProblems(iReviewProblem);
				}
			}
			return res;
		}


		/// <summary>
		/// Closes the dialog only when the update succeeds, so it stays open when the update fails.
		/// </summary>
		private Result UpdateRecordedReviewProblems(IReviewProblem objRevProb)
		{
			Result res = Result.Success;
			res+=objRevProb.UpdateReviewProblem();
			if(res.IsSuccess)
			{
				res+=CloseModalView(true, true);
			}
			return res;
		}
		#endregion PRIVATE METHODS
		/// <summary>
		/// When a popup returns a GridState and this instance's session entry names a destination
		/// control, the entry is removed and the selected key is written to that control. Every
		/// other case returns Success without changes.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is Welririx.UI.Web.Controls.GridState && VContext.Session[SessionPopupSource] != null)
			{
				string strDestination = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				Welririx.UI.Web.Controls.GridState gs = (Welririx.UI.Web.Controls.GridState) info[0];
				if (gs.SelectedKey !=null)
				{
					return SetControlValue(strDestination, Converter.CastToString(gs.SelectedKey));
				}
			}
			return Welririx.Core.Result.Success;
		}

		/// <summary>
		/// Builds the search criteria for the violation collection, starting with a non-null code
		/// condition. Each filled search box adds an equality test, or a Like test if the text
		/// contains '%' or '?', with '?' turned into '_'. For example, "AB?%" becomes Like "AB_%"
		/// and "AB12" becomes EqualTo "AB12".
		/// </summary>
		public Result OnClickSearch()
		{
			Result res = Result.Success;
			Result tempResult = Result.Success;
			string strCDR = "CDR.Project";
			string strCodeViol = "CodeViolation";
			ICodeViolationCollection iCodeViolCollection = (ICodeViolationCollection)CompList.GetByID(m_CODEVIOLATIONS);

			if(iCodeViolCollection!=null)
			{
				DBOperativeCollection dbOpCol = new DBOperativeCollection();
				if(dbOpCol != null)
				{
					//keep this.
					dbOpCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".Code", ComparisonOperator.IsNotNull, "null"));

					#region Work on the search parameters
					string sCodeViol = Converter.CastToString(GetControlValue("ebCodeViol"));
					string sDescription = Converter.CastToString(GetControlValue("ebDescription"));
					string sCVGroup = Converter.CastToString(GetControlValue("ebCVGroup"));

					// Values that are empty or equal to NullDefault.StringDefault add no
					// condition.
					if (!sCodeViol.Equals(NullDefault.StringDefault) && sCodeViol.CompareTo("") != 0)
					{
						ComparisonOperator cOp = ComparisonOperator.None;
						if ((sCodeViol.IndexOf("%") > -1) || (sCodeViol.IndexOf("?") > -1)) 
						{
							sCodeViol=sCodeViol.Replace("?", "_");
							cOp = ComparisonOperator.Like;
						}
						else
						{
							cOp = ComparisonOperator.EqualTo;
						}
						dbOpCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".Code", cOp, sCodeViol));
					}

					if (!sDescription.Equals(NullDefault.StringDefault) && sDescription.CompareTo("") != 0)
					{
						ComparisonOperator cOp = ComparisonOperator.None;
						if ((sDescription.IndexOf("%") > -1) || (sDescription.IndexOf("?") > -1)) 
						{
							sDescription=sDescription.Replace("?", "_");
							cOp = ComparisonOperator.Like;
						}
						else
						{
							cOp = ComparisonOperator.EqualTo;
						}
						dbOpCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".Description", cOp, sDescription));
					}

					if (!sCVGroup.Equals(NullDefault.StringDefault) && sCVGroup.CompareTo("") != 0)
					{
						ComparisonOperator cOp = ComparisonOperator.None;
						if ((sCVGroup.IndexOf("%") > -1) || (sCVGroup.IndexOf("?") > -1)) 
						{
							sCVGroup=sCVGroup.Replace("?", "_");
							cOp = ComparisonOperator.Like;
						}
						else
						{
							cOp = ComparisonOperator.EqualTo;
						}
						dbOpCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".CodeViolationGroup.Code", cOp, sCVGroup));
					}
					#endregion Work on the search parameters 

					#region Check effective or/and expire dates
					// When the checkbox is checked, or its decorated name is null, violations and
					// their groups must have a null or past effective date and a null or future
					// expiry date. Each null test and date test pair is wrapped as one nested
					// group.
					string effectiveOnlyControlName = GetDecoratedName("ckEffectiveOnly");
					if (effectiveOnlyControlName == null || (bool)GetControlValue(effectiveOnlyControlName))
					{
						DBOperativeCollection effDateCol = new DBOperativeCollection();
						effDateCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".EffectiveDate", ComparisonOperator.IsNull, "null"));
						effDateCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
						dbOpCol.Add(new IDOpNestCollection(effDateCol, Concatinator.And, Concatinator.Or));
				
						DBOperativeCollection expDateCol = new DBOperativeCollection();
						expDateCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".ExpireDate", ComparisonOperator.IsNull, "null"));
						expDateCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".ExpireDate", ComparisonOperator.GreaterThanOrEqualTo, ServerApplication.GetDateToday()));
						dbOpCol.Add(new IDOpNestCollection(expDateCol, Concatinator.And, Concatinator.Or));

						DBOperativeCollection cvgEffDateCol = new DBOperativeCollection();
						cvgEffDateCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".CodeViolationGroup.EffectiveDate", ComparisonOperator.IsNull, "null"));
						cvgEffDateCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".CodeViolationGroup.EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
						dbOpCol.Add(new IDOpNestCollection(cvgEffDateCol, Concatinator.And, Concatinator.Or));
				
						DBOperativeCollection cvgExpDateCol = new DBOperativeCollection();
						cvgExpDateCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".CodeViolationGroup.ExpireDate", ComparisonOperator.IsNull, "null"));
						cvgExpDateCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".CodeViolationGroup.ExpireDate", ComparisonOperator.GreaterThanOrEqualTo, ServerApplication.GetDateToday()));
						dbOpCol.Add(new IDOpNestCollection(cvgExpDateCol, Concatinator.And, Concatinator.Or));
					}
					#endregion Check effective or/and expire dates

					// A second query limits results to the violation groups linked to the review's
					// type.
					IReview objProjRev = (IReview)CompList.GetByID(m_ProjReview);
					if(objProjRev != null)
					{
						string sProjReview = m_ProjReview;
						int reviewTypeKey = objProjRev.ReviewType.ReviewTypeKey;

						DBOperativeCollection cvgCol = new DBOperativeCollection();
						DBOperativeCollection dataAttribs = new DBOperativeCollection();

						// The path is built from m_ProjReview, giving
						// "ReviewTypeCodeViolationGroup.ReviewType.ReviewTypeKey" compared to the
						// type key.
						cvgCol.Add(new IDOperativeByCommonID(strCDR, sProjReview+"TypeCodeViolationGroup."+sProjReview+"Type."+sProjReview+"TypeKey", ComparisonOperator.EqualTo, reviewTypeKey));
						dataAttribs.Add(new IDOperativeByCommonID(strCDR, sProjReview+"TypeCodeViolationGroup.CodeViolationGroup.Code"));

						//select code from cdr.projreviewCodeviolationGroup
						if(effectiveOnlyControlName == null || (bool)GetControlValue(effectiveOnlyControlName))
						{
							DBOperativeCollection effDateCol = new DBOperativeCollection();
							effDateCol.Add(new IDOperativeByCommonID(strCDR, sProjReview+"TypeCodeViolationGroup.EffectiveDate", ComparisonOperator.IsNull, "null"));
							effDateCol.Add(new IDOperativeByCommonID(strCDR, sProjReview+"TypeCodeViolationGroup.EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
							cvgCol.Add(new IDOpNestCollection(effDateCol, Concatinator.And, Concatinator.Or));

							DBOperativeCollection expDateCol = new DBOperativeCollection();
							expDateCol.Add(new IDOperativeByCommonID(strCDR, sProjReview+"TypeCodeViolationGroup.ExpireDate", ComparisonOperator.IsNull, "null"));
							expDateCol.Add(new IDOperativeByCommonID(strCDR, sProjReview+"TypeCodeViolationGroup.ExpireDate", ComparisonOperator.GreaterThanOrEqualTo, ServerApplication.GetDateToday()));
							cvgCol.Add(new IDOpNestCollection(expDateCol, Concatinator.And, Concatinator.Or));
						}
					
						DataSource tempDS = new DataSource();
						if(tempDS != null)
						{
							SchemaLoader s = ServerApplication.GetSchemaLoader(CurrentUser.GetProvider());
							CDBSchema dbSchema=null;

							// A failure to build the schema shows a message, but the steps after
							// it still run.
							tempResult = s.GenerateSchemaByCommonID(strCDR, sProjReview+"TypeCodeViolationGroup."+sProjReview+"Type", ref dbSchema);
							if(!tempResult.IsSuccess)
							{
								OpenMessageBox("Unable to Generate Schema.");
							}
							tempResult = s.AddToSchemaByCommonID(strCDR, sProjReview+"TypeCodeViolationGroup.CodeViolationGroup", ref dbSchema);
							if(!tempResult.IsSuccess)
							{
								OpenMessageBox("Unable to Generate Schema.");
							}
							tempResult = tempDS.Init(dbSchema, CurrentUser.GetProvider());
							if(tempResult.IsSuccess)
							{
								DataSetPager retPager=null;
								tempResult = tempDS.Select_AsSingleTable(dataAttribs, cvgCol, null, ref retPager);
								// cvgCol is cleared and reused to hold one code equality for each
								// group returned.
								cvgCol.Clear();
								if(tempResult.IsSuccess && !tempResult.IsNoDataFound)
								{
									foreach(DataRow row in retPager.Tables[0].Rows)
									{
										string sCVGroupCode = (string)row[0];
										cvgCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".CodeViolationGroup.Code", ComparisonOperator.EqualTo, sCVGroupCode));
									}
									dbOpCol.Add(new IDOpNestCollection(cvgCol, Concatinator.And, Concatinator.Or));
								}
								else
								{
									// A failed select lands here as well as an empty one.
									dbOpCol.Add(new IDOperativeByCommonID(strCDR, strCodeViol+".CodeViolationGroup.Code", ComparisonOperator.EqualTo, ""));//so nothing is found
								}
							}
							else
							{
								OpenMessageBox("Unable to intialize the data source.");
							}
						}
					}
					// The load runs even when the data source failed to start or the review was
					// missing, and in that case no group restriction is applied.
					res = iCodeViolCollection.Load(dbOpCol);
					if(res.IsSuccess)
					{
						res += SetCodeViolationTypeGridStateProperty();
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Refreshes the search grid so it shows the newly loaded collection. Without a grid state
		/// the method returns Success.
		/// </summary>
		private Result SetCodeViolationTypeGridStateProperty()
		{
			Result res = Result.Success;
			GridState gsCodeViol = GetControlValue("gdSearch") as GridState;
			if(gsCodeViol != null)
			{
				res += gsCodeViol.Refresh(true);
			}
			return res;
		}
		#endregion  
		#endregion FUNCTION END 

		#region PROPERTIES
		/// <summary>
		/// Address of the single-problem page, which InitView opens in Update mode.
		/// </summary>
		protected override string PageUrl 
		{
			get 
			{
				return this.PagePath + "/ProjReviewProblem.aspx";
			}
		}

		/// <summary>
		/// Session key that includes the view context's instance ID, so each instance has its own
		/// popup destination entry.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return this.VContext.InstanceId + "_SOURCE";
			}
		}
		#endregion PROPERTIES END 
	}
}
