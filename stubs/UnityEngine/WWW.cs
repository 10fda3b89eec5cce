// Stand-in for Unity's WWW: a real HTTP GET (HttpClient), started when it is made. The coroutine
// runner waits on its isDone, which waits for the request to end (all servers are on this machine), so
// that it ends in the same frame on every run; a failed request (e.g. nothing listening) leaves text empty and
// tells why in error.
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed partial class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<string> request;

		public WWW(string url) { request = Task.Run(() => client.GetStringAsync(url)); }

		public bool isDone { get { try { request.Wait(); } catch (System.AggregateException) { } return true; } }
		public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
		public string error { get { return request.IsFaulted ? request.Exception.GetBaseException().Message : null; } }
	}
}
