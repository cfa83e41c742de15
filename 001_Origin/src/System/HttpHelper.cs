/*
 * Builds query strings and form bodies from objects, sends synchronous GET and POST requests
 * through HttpWebRequest, and reads client OS, browser and key/value data from the current ASP.NET
 * request. GetDictionary flattens a dictionary, or an object's public properties and fields, into
 * a case-insensitive sorted map. GetDataString joins that map into key=value pairs. GetResponse
 * and PostResponse use it for the query or body and call SetHeader for each header, and the Get
 * and Post overloads read the returned response into a string. The user-agent helpers test
 * substrings in a fixed order, so earlier checks shadow later ones.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
namespace System
{
	public static class HttpHelper
	{
		/// <summary>
		/// Null, empty and whitespace-only input is returned unchanged; otherwise spaces become "+"
		/// and reserved characters become percent escapes.
		/// </summary>
		public static string UrlEncode(string data)
		{
			if (string.IsNullOrWhiteSpace(data))
			{
				return data;
			}
			return HttpUtility.UrlEncode(data);
		}
		/// <summary>
		/// Same blank pass-through as UrlEncode.
		/// </summary>
		public static string UrlDecode(string data)
		{
			if (string.IsNullOrWhiteSpace(data))
			{
				return data;
			}
			return HttpUtility.UrlDecode(data);
		}
		/// <summary>
		/// Keys compare case-insensitively and sort ordinally, so "Name" and "name" collapse to one
		/// entry and the later value wins. Null input gives an empty map. Null values stay null and
		/// are never encoded, and other values are converted with ToString.
		/// </summary>
		public static IDictionary<string, string> GetDictionary(object data, bool encode)
		{
			SortedDictionary<string, string> sortedDictionary = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (data == null)
			{
				return sortedDictionary;
			}
			// An IDictionary<string, string> is copied entry by entry; any other object is read by
			// reflection.
			if (data is IDictionary<string, string>)
			{
				IDictionary<string, string> dictionary = (IDictionary<string, string>)data;
				foreach (KeyValuePair<string, string> current in dictionary)
				{
					if (sortedDictionary.ContainsKey(current.Key))
					{
						sortedDictionary.Remove(current.Key);
					}
					if (current.Value == null)
					{
						sortedDictionary.Add(current.Key, null);
					}
					else
					{
						sortedDictionary.Add(current.Key, encode ? HttpHelper.UrlEncode(current.Value) : current.Value);
					}
				}
			}
			else
			{
				PropertyInfo[] properties = data.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
				FieldInfo[] fields = data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
				foreach (PropertyInfo propertyInfo in properties)
				{
					object value = propertyInfo.GetValue(data, null);
					if (sortedDictionary.ContainsKey(propertyInfo.Name))
					{
						sortedDictionary.Remove(propertyInfo.Name);
					}
					if (value == null)
					{
						sortedDictionary.Add(propertyInfo.Name, null);
					}
					else
					{
						sortedDictionary.Add(propertyInfo.Name, encode ? HttpHelper.UrlEncode(value.ToString()) : value.ToString());
					}
				}
				// Fields are applied after properties, so a field replaces a property whose name
				// differs only by case.
				foreach (FieldInfo fieldInfo in fields)
				{
					object value = fieldInfo.GetValue(data);
					if (sortedDictionary.ContainsKey(fieldInfo.Name))
					{
						sortedDictionary.Remove(fieldInfo.Name);
					}
					if (value == null)
					{
						sortedDictionary.Add(fieldInfo.Name, null);
					}
					else
					{
						sortedDictionary.Add(fieldInfo.Name, encode ? HttpHelper.UrlEncode(value.ToString()) : value.ToString());
					}
				}
			}
			return sortedDictionary;
		}
		/// <summary>
		/// A string is returned as given, without encoding, so a ready-made body passes straight
		/// through. Other objects become key=value pairs joined by '&amp;' in sorted key order,
		/// e.g. new { b = "x y", a = 1 } with encode true gives "a=1&amp;b=x+y", and a null value
		/// yields "key=". Null input returns null; an object with no public members gives an empty
		/// string.
		/// </summary>
		public static string GetDataString(object data, bool encode)
		{
			if (data != null)
			{
				if (data is string)
				{
					return data.ToString();
				}
				IDictionary<string, string> dictionary = HttpHelper.GetDictionary(data, encode);
				StringBuilder stringBuilder = new StringBuilder();
				foreach (KeyValuePair<string, string> current in dictionary)
				{
					stringBuilder.AppendFormat("{0}={1}&", current.Key, current.Value);
				}
				// Drops the trailing '&' left by the loop.
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Remove(stringBuilder.Length - 1, 1);
				}
				return stringBuilder.ToString();
			}
			return null;
		}
		/// <summary>
		/// Names that HttpWebRequest exposes as properties are set through those properties,
		/// because Headers.Set rejects those restricted names; every other name goes to the header
		/// collection.
		/// </summary>
		public static void SetHeader(HttpWebRequest request, string name, string value)
		{
			if (request == null)
			{
				throw new ArgumentNullException("request");
			}
			// Any exception in here, such as a null name or value or a parse failure, is
			// swallowed, so a bad header is skipped and the request stays unchanged.
			try
			{
				if (name.Equals("Accept", StringComparison.OrdinalIgnoreCase))
				{
					request.Accept = value;
				}
				else
				{
					// Only Keep-Alive and Close are understood for Connection; other values are
					// ignored.
					if (name.Equals("Connection", StringComparison.OrdinalIgnoreCase))
					{
						if (value.Equals("Keep-Alive", StringComparison.OrdinalIgnoreCase))
						{
							request.KeepAlive = true;
						}
						else
						{
							if (value.Equals("Close", StringComparison.OrdinalIgnoreCase))
							{
								request.KeepAlive = false;
							}
						}
					}
					else
					{
						// Content-Length, Date and If-Modified-Since values are parsed, so a
						// malformed value ends up in the swallowed catch.
						if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
						{
							request.ContentLength = long.Parse(value);
						}
						else
						{
							if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
							{
								request.ContentType = value;
							}
							else
							{
								if (name.Equals("Date", StringComparison.OrdinalIgnoreCase))
								{
									request.Date = DateTime.Parse(value);
								}
								else
								{
									if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase))
									{
										request.Expect = value;
									}
									else
									{
										if (name.Equals("Host", StringComparison.OrdinalIgnoreCase))
										{
											request.Host = value;
										}
										else
										{
											if (name.Equals("If-Modified-Since", StringComparison.OrdinalIgnoreCase))
											{
												request.IfModifiedSince = DateTime.Parse(value);
											}
											else
											{
												if (name.Equals("Referer", StringComparison.OrdinalIgnoreCase))
												{
													request.Referer = value;
												}
												else
												{
													if (name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
													{
														request.TransferEncoding = value;
													}
													else
													{
														if (name.Equals("User-Agent", StringComparison.OrdinalIgnoreCase))
														{
															request.UserAgent = value;
														}
														else
														{
															request.Headers.Set(name, value);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Decodes the body as UTF-8 and disposes the response; GetResponse applies the query,
		/// timeout, headers and cookies.
		/// </summary>
		public static string Get(string url, object query = null, int timeout = 10, object header = null, CookieContainer container = null)
		{
			using (HttpWebResponse httpWebResponse = HttpHelper.GetResponse(url, query, timeout, header, container))
			{
				using (Stream responseStream = httpWebResponse.GetResponseStream())
				{
					using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
					{
						return streamReader.ReadToEnd();
					}
				}
			}
		}
		/// <summary>
		/// Same as the UTF-8 overload but decodes with the given encoding, which must not be null.
		/// </summary>
		public static string Get(string url, Encoding encoding, object query = null, int timeout = 10, object header = null, CookieContainer container = null)
		{
			if (encoding == null)
			{
				throw new ArgumentNullException("encoding");
			}
			using (HttpWebResponse httpWebResponse = HttpHelper.GetResponse(url, query, timeout, header, container))
			{
				using (Stream responseStream = httpWebResponse.GetResponseStream())
				{
					using (StreamReader streamReader = new StreamReader(responseStream, encoding))
					{
						return streamReader.ReadToEnd();
					}
				}
			}
		}
		/// <summary>
		/// The body is encoded and the response decoded as UTF-8.
		/// </summary>
		public static string Post(string url, object data, int timeout = 10, object header = null, CookieContainer container = null, string contentType = "application/x-www-form-urlencoded", bool encode = true)
		{
			using (HttpWebResponse httpWebResponse = HttpHelper.PostResponse(url, data, Encoding.UTF8, timeout, header, container, contentType, encode))
			{
				using (Stream responseStream = httpWebResponse.GetResponseStream())
				{
					using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
					{
						return streamReader.ReadToEnd();
					}
				}
			}
		}
		/// <summary>
		/// The given encoding is used both for the request body bytes and for reading the response.
		/// </summary>
		public static string Post(string url, object data, Encoding encoding, int timeout = 10, object header = null, CookieContainer container = null, string contentType = "application/x-www-form-urlencoded", bool encode = true)
		{
			if (encoding == null)
			{
				throw new ArgumentNullException("encoding");
			}
			using (HttpWebResponse httpWebResponse = HttpHelper.PostResponse(url, data, encoding, timeout, header, container, contentType, encode))
			{
				using (Stream responseStream = httpWebResponse.GetResponseStream())
				{
					using (StreamReader streamReader = new StreamReader(responseStream, encoding))
					{
						return streamReader.ReadToEnd();
					}
				}
			}
		}
		/// <summary>
		/// The caller owns the returned response and must dispose it. timeout is in seconds. Query
		/// values are always URL-encoded, but header values are not. header accepts the same shapes
		/// as query: a dictionary, or any object whose public members name the headers.
		/// </summary>
		public static HttpWebResponse GetResponse(string url, object query = null, int timeout = 10, object header = null, CookieContainer container = null)
		{
			if (string.IsNullOrWhiteSpace(url))
			{
				throw new ArgumentNullException("url");
			}
			string dataString = HttpHelper.GetDataString(query, true);
			if (!string.IsNullOrWhiteSpace(dataString))
			{
				if (url.Contains("?"))
				{
					url = string.Format("{0}&{1}", url, dataString);
				}
				else
				{
					url = string.Format("{0}?{1}", url, dataString);
				}
			}
			HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
			if (header != null)
			{
				IDictionary<string, string> dictionary = HttpHelper.GetDictionary(header, false);
				foreach (KeyValuePair<string, string> current in dictionary)
				{
					HttpHelper.SetHeader(httpWebRequest, current.Key, current.Value);
				}
			}
			httpWebRequest.Method = "Get";
			httpWebRequest.CookieContainer = container;
			// Seconds to milliseconds, e.g. the default 10 gives 10000.
			httpWebRequest.Timeout = timeout * 1000;
			httpWebRequest.ContentLength = 0L;
			HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
			// Cookies from the response are also added to the container under the final response
			// URI.
			if (container != null && httpWebResponse.Cookies != null && httpWebResponse.Cookies.Count > 0)
			{
				container.Add(httpWebResponse.ResponseUri, httpWebResponse.Cookies);
			}
			return httpWebResponse;
		}
		/// <summary>
		/// Returns the undisposed response for the caller to dispose. The body comes from
		/// GetDataString with the encode flag, so a string argument is sent verbatim and any other
		/// object becomes form fields.
		/// </summary>
		public static HttpWebResponse PostResponse(string url, object data, Encoding encoding, int timeout = 10, object header = null, CookieContainer container = null, string contentType = "application/x-www-form-urlencoded", bool encode = true)
		{
			if (string.IsNullOrWhiteSpace(url))
			{
				throw new ArgumentNullException("url");
			}
			if (encoding == null)
			{
				throw new ArgumentNullException("encoding");
			}
			HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
			if (header != null)
			{
				IDictionary<string, string> dictionary = HttpHelper.GetDictionary(header, false);
				foreach (KeyValuePair<string, string> current in dictionary)
				{
					HttpHelper.SetHeader(httpWebRequest, current.Key, current.Value);
				}
			}
			httpWebRequest.Method = "Post";
			httpWebRequest.CookieContainer = container;
			httpWebRequest.Timeout = timeout * 1000;
			httpWebRequest.ContentType = contentType;
			string dataString = HttpHelper.GetDataString(data, encode);
			// ContentLength is set to the encoded byte count, not the character count, before the
			// request stream is opened; a blank body sends Content-Length 0 and opens no stream.
			if (!string.IsNullOrWhiteSpace(dataString))
			{
				byte[] bytes = encoding.GetBytes(dataString);
				httpWebRequest.ContentLength = bytes.Length;
				using (Stream requestStream = httpWebRequest.GetRequestStream())
				{
					requestStream.Write(bytes, 0, bytes.Length);
				}
			}
			else
			{
				httpWebRequest.ContentLength = 0L;
			}
			HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
			if (container != null && httpWebResponse.Cookies != null && httpWebResponse.Cookies.Count > 0)
			{
				container.Add(httpWebResponse.ResponseUri, httpWebResponse.Cookies);
			}
			return httpWebResponse;
		}
		/// <summary>
		/// Returns "Unknown" when there is no request or user agent. Every test needs the substring
		/// to start at index 2 or later, because IndexOf must exceed 1.
		/// </summary>
		public static string GetSystemName()
		{
			if (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.UserAgent == null)
			{
				return "Unknown";
			}
			// Order matters: "NT 5" would also match "NT 5.1" and "NT 5.2", so it is tested after
			// them. The iPad and iPhone tests come before Mac, and Android comes before Linux,
			// because those agents commonly contain the later words too.
			if (HttpContext.Current.Request.UserAgent.IndexOf("NT 10", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows 10";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("NT 6.3", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows 8.1";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("NT 6.2", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows 8";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("NT 6.1", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows 7";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("NT 6.0", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows Server 2008 Or Vista";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("NT 5.2", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows Server 2003";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("NT 5.1", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows XP";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("NT 5", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows Server 2000";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("iPad", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "iPad";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("iPhone", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "iPhone";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Mac", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Mac";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Android", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Android";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Linux", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Linux";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Unix", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Unix";
			}
			return "Unknown";
		}
		/// <summary>
		/// Uses the same fixed-order substring tests as GetSystemName but reports only the platform
		/// family; "Windows NT" is tested before "Windows Phone".
		/// </summary>
		public static string GetSystemType()
		{
			if (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.UserAgent == null)
			{
				return "Unknown";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Windows NT", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Windows Phone", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Windows Phone";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("iPad", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "iPad";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("iPhone", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "iPhone";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Mac", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Mac";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Android", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Android";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Linux", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Linux";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Unix", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Unix";
			}
			return "Unknown";
		}
		/// <summary>
		/// Edge agents also mention Chrome, and Chrome agents also mention Safari, so Edge is
		/// tested before Chrome and Chrome before Safari. The 360 result needs both "Chrome" and "
		/// 360". The MSIE result carries a trailing space.
		/// </summary>
		public static string GetBrowserType()
		{
			if (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.UserAgent == null)
			{
				return "Unknown";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("MSIE", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "IE ";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Edge", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Edge";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) > 1 && HttpContext.Current.Request.UserAgent.IndexOf(" 360", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "360";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Chrome";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Firefox", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Firefox";
			}
			if (HttpContext.Current.Request.UserAgent.IndexOf("Safari", StringComparison.OrdinalIgnoreCase) > 1)
			{
				return "Safari";
			}
			// Reached only when no earlier browser matched. Returns the part before '/' of the
			// first space-separated token that contains "Proxy" and splits into exactly two parts,
			// e.g. "FooProxy/2.1" gives "FooProxy".
			if (HttpContext.Current.Request.UserAgent.IndexOf("Proxy", StringComparison.OrdinalIgnoreCase) > 1)
			{
				string[] tokens = HttpContext.Current.Request.UserAgent.Split(new char[]
				{
					' '
				}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string token in tokens)
				{
					if (token.Contains("Proxy"))
					{
						string[] nameAndVersion = token.Split(new char[]
						{
							'/'
						});
						foreach (string part in nameAndVersion)
						{
							if (nameAndVersion.Length == 2)
							{
								return nameAndVersion[0];
							}
						}
					}
				}
				return "Unknown";
			}
			return "Unknown";
		}
		/// <summary>
		/// Combines GetBrowserType with a version: the token's version for proxy results, otherwise
		/// Request.Browser.Version.
		/// </summary>
		public static string GetBrowserName()
		{
			if (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.UserAgent == null || HttpContext.Current.Request.Browser == null)
			{
				return "Unknown";
			}
			string browserType = HttpHelper.GetBrowserType();
			if (browserType == "Unknown")
			{
				return browserType;
			}
			// Repeats GetBrowserType's token scan, this time keeping the part after '/', e.g.
			// "FooProxy/2.1" gives "FooProxy 2.1".
			if (browserType.Contains("Proxy"))
			{
				string[] tokens = HttpContext.Current.Request.UserAgent.Split(new char[]
				{
					' '
				}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string token in tokens)
				{
					if (token.Contains("Proxy"))
					{
						string[] nameAndVersion = token.Split(new char[]
						{
							'/'
						});
						foreach (string part in nameAndVersion)
						{
							if (nameAndVersion.Length == 2)
							{
								return string.Format("{0} {1}", browserType, nameAndVersion[1]);
							}
						}
					}
				}
				return "Unknown";
			}
			// The version is parsed with the invariant culture and printed with one decimal in the
			// current culture; a missing or unparseable version prints as 0.0, e.g. "Chrome 0.0".
			string version = HttpContext.Current.Request.Browser.Version;
			float versionNumber = 0f;
			if (!string.IsNullOrWhiteSpace(version))
			{
				float.TryParse(version, Globalization.NumberStyles.Float, Globalization.CultureInfo.InvariantCulture, out versionNumber);
			}
			return string.Format("{0} {1}", browserType, versionNumber.ToString("F1"));
		}
		/// <summary>
		/// Joins non-blank entries as key=value pairs separated by '&amp;', without URL encoding.
		/// Null or empty input returns null, but input whose values are all blank returns an empty
		/// string.
		/// </summary>
		public static string GetNameValueString(Collections.Specialized.NameValueCollection input)
		{
			if (input == null || input.Count == 0)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			foreach (string key in input.Keys)
			{
				if (!string.IsNullOrWhiteSpace(input.Get(key)))
				{
					// The built text is itself used as the AppendFormat format string, so braces
					// in the value are doubled in order to come out single.
					stringBuilder.AppendFormat(string.Format("&{0}={1}", key, input.Get(key).Replace("{", "{{").Replace("}", "}}")), new object[0]);
				}
			}
			if (stringBuilder.Length > 0)
			{
				// Removes the leading '&' of the first pair.
				stringBuilder.Remove(0, 1);
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Same joining, blank skipping and brace handling as GetNameValueString, applied to each
		/// cookie's Value.
		/// </summary>
		public static string GetCookieString(HttpCookieCollection input)
		{
			if (input == null || input.Count == 0)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			foreach (string key in input.Keys)
			{
				if (!string.IsNullOrWhiteSpace(input.Get(key).Value))
				{
					stringBuilder.AppendFormat(string.Format("&{0}={1}", key, input.Get(key).Value.Replace("{", "{{").Replace("}", "}}")), new object[0]);
				}
			}
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Remove(0, 1);
			}
			return stringBuilder.ToString();
		}
	}
}
