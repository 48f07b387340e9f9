using System.Threading.Tasks;

using DataLayer.Storage.Infrastructure;

using MvvmCross;

using SQLite;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the SQLite async connection extension.
	/// </summary>
	public static class SQLiteAsyncConnectionExtension
	{
		/// <summary>
		/// Initializes the given generic.
		/// </summary>
		/// <returns>The repository.</returns>
		/// <param name="connection">Connection.</param>
		/// <typeparam name="T">The class type.</typeparam>
		public static Task InitializeRepository<T>(this SQLiteAsyncConnection connection) where T : class
		{
			// T must be registered in the IoC container and implement ISqliteRepository, otherwise
			// the cast gives null and the next line throws.
			var repository = Mvx.IoCProvider.Resolve<T>() as ISqliteRepository;
			return repository.InitializeAsync(connection);
		}
	}
}
