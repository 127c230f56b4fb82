// Stand-in for BestHTTP's HTTPRequest / HTTPResponse / HTTPRequestStates: a real HTTP GET made with
// System.Net.Http.HttpClient on a background task. The request is an IEnumerator, so a coroutine can
// `yield return StartCoroutine(req)`: it keeps running (one frame per step) while the request is in flight.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPRequestStates
	{
		Initial,
		Processing,
		Finished,   // a response came in (any status code)
		Error       // no response: bad address, connection failure, ...
	}

	public class HTTPRequest : IEnumerator, IDisposable
	{
		//CLASS PROPERTIES
		private static readonly HttpClient _client = new HttpClient();

		private volatile HTTPRequestStates _state = HTTPRequestStates.Initial;
		private HTTPResponse _response;
		private CancellationTokenSource _cancel;
		private string _failure;   // why the request failed; logged on the main thread


		//PUBLIC METHODS

		public HTTPRequest(Uri uri)
		{
			Uri = uri;
		}

		public Uri Uri { get; private set; }

		public HTTPRequestStates State
		{
			get { return _state; }
		}

		/// <summary>The response once State is Finished, otherwise null.</summary>
		public HTTPResponse Response
		{
			get { return _state == HTTPRequestStates.Finished ? _response : null; }
		}

		/// <summary>Starts the GET in the background and returns at once.</summary>
		public HTTPRequest Send()
		{
			if (_state == HTTPRequestStates.Processing)
				return this;
			_state = HTTPRequestStates.Processing;
			_cancel = new CancellationTokenSource();
			CancellationToken token = _cancel.Token;
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage message = await _client.GetAsync(Uri, token))
					{
						byte[] data = await message.Content.ReadAsByteArrayAsync(token);
						_response = new HTTPResponse((int)message.StatusCode, data);
					}
					_state = HTTPRequestStates.Finished;
				}
				catch (Exception ex)
				{
					_failure = ex.Message;
					_state = HTTPRequestStates.Error;
				}
			});
			return this;
		}

		/// <summary>Cancels a request still in flight.</summary>
		public void Dispose()
		{
			if (_cancel != null && _state == HTTPRequestStates.Processing)
				_cancel.Cancel();
		}


		//IEnumerator (the coroutine waits while this returns true)

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			if (_state == HTTPRequestStates.Processing)
				return true;
			if (_failure != null)
			{
				Debug.LogWarning("HTTPRequest " + Uri + " failed: " + _failure);
				_failure = null;
			}
			return false;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}

	public class HTTPResponse
	{
		//CLASS PROPERTIES
		private readonly int _statusCode;
		private Texture2D _texture;


		//PUBLIC METHODS

		internal HTTPResponse(int statusCode, byte[] data)
		{
			_statusCode = statusCode;
			Data = data;
		}

		/// <summary>A 2xx status code.</summary>
		public bool IsSuccess
		{
			get { return _statusCode >= 200 && _statusCode < 300; }
		}

		public byte[] Data { get; private set; }

		/// <summary>The body loaded as an image (made on first use); null when it is not an image.</summary>
		public Texture2D DataAsTexture2D
		{
			get
			{
				if (_texture == null && Data != null)
				{
					Texture2D texture = new Texture2D(0, 0);
					if (texture.LoadImage(Data))
						_texture = texture;
				}
				return _texture;
			}
		}
	}
}
