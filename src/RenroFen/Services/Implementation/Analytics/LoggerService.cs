/*
 * Implements ILogger by forwarding each call and its arguments unchanged, defaults included, to
 * the static Logger.
 */
using System;
using DataLayer.Portable.Infrastructure;

namespace RenroFen.Services.Implementation.Analytics
{
	public class LoggerService : ILogger
	{
		public void AddLog(string message, string value = "", bool pushToAnalytics = true)
		{
			Logger.AddLog(message, value, pushToAnalytics);
		}

		public void AddError(Exception error, string message = "")
		{
			Logger.AddError(error, message);
		}
	}
}
