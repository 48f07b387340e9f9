/*
 * Chooses the welcome text to show now from WelcomeMessage rows cached by InitializeAsync.
 * GetWelcomeMessage first looks for a Holiday message whose date window covers the current day.
 * Otherwise it falls back to a Greeting message whose time window covers the current time of day.
 * Both checks use the current local clock fields moved to year 1 at offset zero.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace DataLayer.Storage.Catalog
{
    public class WelcomeMessageRepository : ISqliteRepository<IWelcomeMessage>, IWelcomeMessageRepository
    {
        IEnumerable<IWelcomeMessage> _welcomeMessages = new List<IWelcomeMessage>();

		#region IInfrastructureRepository impl
		public Task<IWelcomeMessage> FindByIdAsync(int id)
		{
			return Task.FromResult(_welcomeMessages.FirstOrDefault(welcomeMessage => welcomeMessage.IdWelcomeMessage == id));
		}

		public Task<IEnumerable<IWelcomeMessage>> GetAllAsync()
		{
			return Task.FromResult(_welcomeMessages);
        }

        public string GetWelcomeMessage()
        {
			string welcomeMessage = null;
			DateTimeOffset now = DateTimeOffset.Now;

			var welcomeMessagesOfTheDay = _welcomeMessages.Where(welcomeMessageItem => welcomeMessageItem.WelcomeMessageType == WelcomeMessageType.Holiday);

			// The year becomes 1 and the offset zero, and the date check compares .Date on both
			// sides. A window stored in year 1 from 24 to 26 December therefore matches on the
			// 25th of any year.
			now = new DateTimeOffset(1, 
				now.Month,
				now.Day,
				now.Hour,
				now.Minute,
				now.Second,
				TimeSpan.Zero);

			// Get welcome message for the current date
			welcomeMessage = GetWelcomeMessageForCurrentDate(now, welcomeMessagesOfTheDay);

			// if a welcome message found, return it !
			if (!string.IsNullOrEmpty(welcomeMessage))
				return welcomeMessage;

			// If no welcome message for the current date found, get welcome message for the current time
			var welcomeMessagesOfTheHour = _welcomeMessages.Where(welcomeMessageItem => welcomeMessageItem.WelcomeMessageType == WelcomeMessageType.Greeting);

			// Date fields are reset to 1 January of year 1 so only the time of day is left to
			// compare.
			now = new DateTimeOffset(1, 1,1,
				now.Hour,
				now.Minute,
				now.Second,
				TimeSpan.Zero);

			welcomeMessage = GetWelcomeMessageForCurrentTime(now, welcomeMessagesOfTheHour);

			return welcomeMessage;
		}
		#endregion

		#region Methodes
		/// <summary>
		/// Returns the first message whose date window contains the current day, bounds
		/// inclusive, or null. Only the calendar dates are compared, not the time or offset.
		/// </summary>
		string GetWelcomeMessageForCurrentDate(DateTimeOffset currentDateTimeOffset, IEnumerable<IWelcomeMessage> welcomeMessages)
        {
			foreach(var welcomeMessageItem in welcomeMessages)
            {
				if(currentDateTimeOffset.Date >= welcomeMessageItem.ValidityDateBegin.Date && currentDateTimeOffset.Date <= welcomeMessageItem.ValidityDateEnd.Date)
                {
					return welcomeMessageItem.Label;
                }
            }
			return null;
		}

		string GetWelcomeMessageForCurrentTime(DateTimeOffset currentDateTimeOffset, IEnumerable<IWelcomeMessage> welcomeMessages)
		{
			var now = currentDateTimeOffset.TimeOfDay;

			foreach (var welcomeMessageItem in welcomeMessages)
			{
				var begin = welcomeMessageItem.ValidityDateBegin.TimeOfDay;
				var end = welcomeMessageItem.ValidityDateEnd.TimeOfDay;

				// A window whose begin is after its end wraps past midnight: begin 22:00 and end
				// 06:00 matches 23:30 and 05:00 but not 12:00.
				if (begin <= end)
				{
					if(now >= begin && now <= end)
					{
						return welcomeMessageItem.Label;
					}
				}
				else
				{
					if (now >= begin || now <= end)
					{
						return welcomeMessageItem.Label;
					}
				}
			}
			return null;
		}

		public async Task InitializeAsync(SQLiteAsyncConnection connection)
		{
			// Rows keep table order, and both lookups return the first matching message in that
			// order.
			_welcomeMessages = await connection.Table<WelcomeMessage>().ToListAsync();
		}

		#endregion
	}
}
