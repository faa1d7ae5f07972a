// Stand-in for the Welririx server framework: the Result type that every call returns.
using System;

namespace Welririx.Core
{
	public enum ResultSeverity { Information, Warning, Failure, Error, Critical, Fatal }

	public class Result
	{
		public static readonly Result Success = new Result(0, ResultSeverity.Information, null);
		public static readonly Result NoDataFound = new Result(100, ResultSeverity.Information, "No data found");

		public Result(long code, ResultSeverity severity, string description, Exception exception = null)
		{
			Code = code;
			Severity = severity;
			Description = description;
		}

		public Result(object sender, long code, ResultSeverity severity, string description, Exception exception = null)
			: this(code, severity, description, exception)
		{
		}

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }

		// "No data found" is a success that found nothing.
		public bool IsSuccess { get { return Severity <= ResultSeverity.Warning; } }
		public bool IsNoDataFound { get { return Code == NoDataFound.Code; } }
		public bool HasFailed { get { return !IsSuccess; } }

		// Accumulates: the first result that is not a success stays.
		public static Result operator +(Result a, Result b)
		{
			if (a == null)
			{
				return b;
			}
			if (b == null)
			{
				return a;
			}
			return a.IsSuccess ? b : a;
		}

		public static implicit operator bool(Result result)
		{
			return result != null && result.IsSuccess;
		}

		public override string ToString()
		{
			return IsSuccess ? "Success" : Code + ": " + Description;
		}
	}

	public static class Converter
	{
		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? "" : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static int CastToInt(object value)
		{
			string text = CastToString(value).Trim();
			return text.Length == 0 ? 0 : int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
