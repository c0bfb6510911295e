// Stand-in for Unity's WWW: real HTTP through HttpClient on a background task (GET, or POST of raw data); a
// coroutine that yields the WWW resumes when it is done. error is null on success, else the failure or the status.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// One HTTP request.
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url) : this(url, null)
		{
		}

		/// POSTs postData (as a form, like Unity) when it is not null.
		public WWW(string url, byte[] postData)
		{
			Task.Run(() => Send(url, postData));
		}

		async Task Send(string url, byte[] postData)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? failure : null; }
		}

		public string text
		{
			get { return done ? Encoding.UTF8.GetString(data) : ""; }
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}
	}
}
