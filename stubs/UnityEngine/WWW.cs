// Stand-in for UnityEngine's WWW and WWWForm (the engine is not here): real HTTP through HttpClient,
// GET for a bare URL and a form-urlencoded POST for a WWWForm. A coroutine that yields a WWW
// resumes once it is done.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private volatile bool _done;
		private string _error;
		private byte[] _bytes = new byte[0];

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = form == null
						? await client.GetAsync(url, cancel.Token)
						: await client.PostAsync(url, new FormUrlEncodedContent(form.fields), cancel.Token);
					_bytes = await r.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e)
				{
					_error = e.Message;
				}
				_done = true;
			});
		}

		public bool isDone
		{
			get { return _done; }
		}

		// Null while loading and on success.
		public string error
		{
			get { return _done ? _error : null; }
		}

		public string text
		{
			get { return _done ? Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF') : ""; }
		}

		public byte[] bytes
		{
			get { return _done ? _bytes : new byte[0]; }
		}

		public void Dispose()
		{
			cancel.Cancel();
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public WWWForm()
		{
		}

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}
	}
}
