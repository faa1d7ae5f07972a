/*
 * Declares a time log tied to a review and a project application. It holds start and stop stamps,
 * the employee behind each, a total time and comments, plus its collection and log types keyed by
 * Code. AddLog, UpdateLog and DeleteLog each pass straight to the inherited Add, Update and
 * Delete, so any checks or side effects happen in the base component. Clear, which the interface
 * declares, is not defined in Log and so comes from BusinessComponent.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Project
{
	#region ILog

	public interface ILog : IComponent
	{
		int LogKey { get; set; }
		IReview Review { get; set; }
		IProjectApplication ProjectApplication { get; set; }
		ILogType LogType { get; set; }
		/// <summary>
		/// The start and stop stamps are not nullable, so an unset stop reads as DateTime's default
		/// value rather than null.
		/// </summary>
		DateTime StartDateTime { get; set; }
		IEmployee StartedBy { get; set; }
		DateTime StopDateTime { get; set; }
		IEmployee StoppedBy { get; set; }
		/// <summary>
		/// TotalTime is stored exactly as given; nothing here derives it from the start and stop
		/// stamps.
		/// </summary>
		double TotalTime { get; set; }
		string Comments { get; set; }

		Result Clear();
		Result AddLog();
		Result UpdateLog();
		Result DeleteLog();
	}

	#endregion

	#region Log

	public class Log : BusinessComponent, ILog
	{
		public int LogKey { get { return Get<int>(); } set { Set(value); } }
		public IReview Review { get { return Get<IReview>(); } set { Set(value); } }
		public IProjectApplication ProjectApplication { get { return Get<IProjectApplication>(); } set { Set(value); } }
		public ILogType LogType { get { return Get<ILogType>(); } set { Set(value); } }
		public DateTime StartDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public IEmployee StartedBy { get { return Get<IEmployee>(); } set { Set(value); } }
		public DateTime StopDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public IEmployee StoppedBy { get { return Get<IEmployee>(); } set { Set(value); } }
		public double TotalTime { get { return Get<double>(); } set { Set(value); } }
		public string Comments { get { return Get<string>(); } set { Set(value); } }

		#region Methods

		public Result AddLog()
		{
			return Add();
		}

		public Result UpdateLog()
		{
			return Update();
		}

		public Result DeleteLog()
		{
			return Delete();
		}

		#endregion
	}

	#endregion

	#region ILogCollection

	public interface ILogCollection : IComponentCollection<ILog>
	{
	}

	#endregion

	#region LogCollection

	public class LogCollection : ComponentCollection<ILog>, ILogCollection
	{
	}

	#endregion

	#region ILogType

	public interface ILogType : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
	}

	#endregion

	#region LogType

	public class LogType : BusinessComponent, ILogType
	{
		/// <summary>
		/// Log types are keyed by their Code string rather than by a numeric key.
		/// </summary>
		public override string KeyName
		{
			get { return "Code"; }
		}

		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
	}

	#endregion
}
