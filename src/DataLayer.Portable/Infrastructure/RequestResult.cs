/*
 * Outcome of a request, stamped with a date. Failed and the parameterless Success use the current
 * UTC time, while Success(date) keeps the date given. The public constructor leaves IsSuccess
 * false and Date at its default.
 */
using System;

namespace DataLayer.Portable.Infrastructure
{
	public class RequestResult
	{
		public RequestResult()
		{
		}

		public DateTime Date { get; private set; }

		public bool IsSuccess { get; private set; }

		public static RequestResult Failed()
		{
			return new RequestResult
			{
				Date = DateTime.UtcNow,
				IsSuccess = false
			};
		}

		public static RequestResult Success(DateTime date)
		{
			return new RequestResult
			{
				Date = date,
				IsSuccess = true
			};
		}

		public static RequestResult Success()
		{
			return new RequestResult
			{
				Date = DateTime.UtcNow,
				IsSuccess = true
			};
		}
	}
}
