/*
 * Immutable description of a web API environment: name, base address, client credentials and a
 * production flag. Equality compares names only, so two environments with the same name count as
 * equal even when their addresses differ.
 */
using System;

namespace DataLayer.Storage.Preferences
{
	public class ApiEnvironment : IEquatable<ApiEnvironment>
	{
		public ApiEnvironment(string name, string apiUri, string clientId, string clientSecret, bool isProduction)
		{
			Name = name;
			WebApiBaseUri = apiUri;
			ClientId = clientId;
			ClientSecret = clientSecret;
			IsProduction = isProduction;
		}

		public string Name { get; private set; }

		public string WebApiBaseUri { get; private set; }

		public string ClientId { get; private set; }

		public string ClientSecret { get; private set; }

		public bool IsProduction { get; private set; }

		public bool Equals(ApiEnvironment environmentPassed)
		{
			// A null argument is handled by the null-conditional access instead of throwing.
			return this.Name == environmentPassed?.Name;
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
