using System.Threading.Tasks;

using Acr.UserDialogs;

using Message.Portable.Resources;

namespace RenroFen.Extensions
{
	/// <summary>
	/// User dialogs extensions.
	/// </summary>
	public static class UserDialogsExtensions
	{
		/// <summary>
		/// Asks the simple question (with on message: yes or no)
		/// </summary>
		/// <returns>The simple question.</returns>
		/// <param name="userDialogs">User dialogs.</param>
		/// <param name="question">Question to ask.</param>
		public static async Task<bool> AskSimpleQuestion(this IUserDialogs userDialogs, string question)
		{
			// Returns true for Yes and false for No, with localized button texts.
			return await userDialogs.ConfirmAsync(
				new ConfirmConfig
				{
					CancelText = AppResources.GlobalNo,
					OkText = AppResources.GlobalYes,
					Message = question
				});
		}
	}
}
