/*
 * Immutable OpenID environment settings: name, API base address, separate Android and iOS client
 * ids and a key set. Two environments are equal when their names match, whatever their other
 * fields hold.
 */
using System;

namespace DataLayer.Portable.Preferences
{
	public class OpenIdEnvironment : IEquatable<OpenIdEnvironment>
	{
		public OpenIdEnvironment(string name, string webApiBaseUri, string androidClientId, string iosClientId, string keySet)
		{
			Name = name;
			WebApiBaseUri = webApiBaseUri;
			AndroidClientId = androidClientId;
			IosClientId = iosClientId;
			KeySet = keySet;
		}

		public string Name { get; private set; }

		public string WebApiBaseUri { get; private set; }

		public string AndroidClientId { get; private set; }

		public string IosClientId { get; private set; }

		public string KeySet { get; private set; }

		public bool Equals(OpenIdEnvironment environmentPassed)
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
