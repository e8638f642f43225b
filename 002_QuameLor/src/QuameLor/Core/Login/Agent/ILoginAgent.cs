/*
 * A disposable login agent that loads login data asynchronously, optionally forcing a reload, and
 * keeps a set of broadcast ids.
 */
using System;
using System.Threading.Tasks;

namespace QuameLor.Core.Login.Agent {
	public interface ILoginAgent : IDisposable {
		Task<string> LoadLoginDataAsync(bool forceReload);
		void AddBroadcastId(string id);
		bool RemoveBroadcastId(string id);
	}
}
