/*
 * Carries the progress and outcome of a portal operation: percent complete, a success flag, an
 * exception, a result set, a free Tag and key/value diagnostic data. Setting Exception to a
 * WebException that has an HTTP response also captures the response body, status, Retry-After,
 * method and URI. Message builds a user-facing text from the stored message, the exception, the
 * server's parsed reply, the matching PortalOperationErrorDetail text and the first dataset error.
 * ToString appends the formatted data and the percent to that text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Practice.Integration.Portal
{
	public class PortalOperationStatusChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Keys must be unique because Dictionary.Add throws ArgumentException on a duplicate key.
		/// </summary>
		private readonly Dictionary<string, string> _data = new Dictionary<string, string>();
		private string _message;

		public int? PercentComplete { get; set; }
		public bool? Success { get; set; }

		private  Exception _exception;

		[CanBeNull]
		public Exception Exception 
		{
			get => _exception;
			set
			{
				_exception = value;
				if (_exception == null)
				{
					return;
				}
				// Exceptions that are not web exceptions, or that have no HTTP response, are only
				// stored.
				if (!(_exception is WebException ex))
				{
					return;
				}
				if (!(ex.Response is HttpWebResponse response))
				{
					return;
				}
				Stream responseStream = response.GetResponseStream();
				if (responseStream != null)
				{
					ResponseText = PortalOperationBase.StreamToString(responseStream);
				}
				// The header is null when absent, and the data then records "Not specified".
				ResponseRetryAfter = response.Headers.Get("Retry-After");
				_data.Add("ResponseRetryAfter", ResponseRetryAfter ?? "Not specified");
				ResponseCode = response.StatusCode;
				_data.Add("ResponseCode", ResponseCode.ToString());
				_data.Add("HTTP Method", response.Method ?? "Not specified");
				// Without a response URI, ResponseUri stays null, so Message leaves out the parsed
				// text and the error detail.
				if (response.ResponseUri == null)
				{
					return;
				}
				ResponseUri = response.ResponseUri;
				_data.Add("ResponseUri", response.ResponseUri.AbsoluteUri);
			}
		}
		[CanBeNull]
		public Uri ResponseUri { get; private set; }
		public HttpStatusCode? ResponseCode { get; private set; }
		[CanBeNull]
		public string ResponseText { get; private set; }
		[CanBeNull]
		public string ResponseTextParsed
		{
			get
			{
				string input = ResponseText;
				if (string.IsNullOrEmpty(input))
				{
					return null;
				}
				try
				{
					XElement xml = XElement.Parse(input);
					XElement message = xml.Element("Message");
					return message == null ? null : message.Value;
				}
				catch(XmlException exception)
				{
					Logger.Info(exception);
					return input;
				}
			}
		}
		public string ResponseRetryAfter { get; private set; }

		[CanBeNull] public DataSet ResultSet { get; set; }
		[CanBeNull] public object Tag { get; set; }

		[NotNull]
		public string Message
		{
			get
			{
				string message = _message ?? string.Empty;
				if (Exception != null)
				{
					message = message + Environment.NewLine + Environment.NewLine + Exception.Message;
					if (ResponseCode.HasValue && ResponseUri != null)
					{
						string parsed = ResponseTextParsed;
						if (!string.IsNullOrEmpty(parsed))
						{
							message = message + Environment.NewLine + Environment.NewLine + parsed;
						}
						string detail = PortalOperationErrorDetail.Get(ResponseUri, (int)ResponseCode.Value);
						if (!string.IsNullOrEmpty(detail))
						{
							message = message + Environment.NewLine + Environment.NewLine + detail;
						}
					}
				}
				if (ResultSet != null)
				{
					message = message + Environment.NewLine + Environment.NewLine + DataSetTools.GetFirstError(ResultSet);
				}
				return GlossaryTerms.Instance.Translate(message);
			}
			set => _message = value;
		}

		public string AdditionalMessage
		{
			get => _data.Any() ? _data.First().Value : null;
			// Stored under the empty key, so only one additional message can be added.
			set => _data.Add(string.Empty, value);
		}

		/// <summary>
		/// Read as alternating key and value items. A trailing key without a partner gets an empty
		/// value: ["a","1","b"] gives a=1 and b="".
		/// </summary>
		public IEnumerable<string> Data
		{
			set
			{
				IEnumerator<string> e = value.GetEnumerator();
				e.Reset();
				while (e.MoveNext())
				{
					string key = e.Current;
					string val = e.MoveNext() ? e.Current : string.Empty;
					_data.Add(key, val);
				}
			}
		}

		public string DataFormatted
		{
			get
			{
				// Each pair becomes "key: value" on its own line, and pairs with a null value are
				// skipped.
				return !_data.Any() ? string.Empty : _data
					.Where(pair => pair.Key != null && pair.Value != null)
					.Aggregate(new StringBuilder(), (b, d) => b.Append(d.Key + ": " + d.Value + Environment.NewLine)).ToString();
			}
		}

		public override string ToString()
		{
			var message = new StringBuilder();
			if (!string.IsNullOrEmpty(Message))
			{
				message.Append(Message);
			}
			if (!string.IsNullOrEmpty(DataFormatted))
			{
				message.Append(" " + DataFormatted);
			}
			if (PercentComplete.HasValue)
			{
				// The percent symbol comes from the current culture's number format.
				message.Append(" " + PercentComplete+ Formatter.CurrentCulture.NumberFormat.PercentSymbol);
			}
			return message.ToString();
		}
	}
}
