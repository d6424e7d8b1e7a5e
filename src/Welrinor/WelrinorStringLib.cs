/*
 * Static text helpers: pulling digits out of names, building transform paths, rescaling and
 * parsing price strings, adding a date parameter to URLs, formatting counts and day spans, and
 * splitting long strings for logs or display. Each method stands alone; the only shared value is
 * the MAX_PRINT chunk size used by PrintBigString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Globalization;

namespace Welrinor {
	public static class WelrinorStringLib {
		const int MAX_PRINT = 400;

		public static bool IsListNullOrEmpty<T>(List<T> objs) {
			return (objs == null || objs.Count == 0);
		}

		/// <summary>
		/// Concatenates every digit in the string and ignores other characters, so "Level12a3"
		/// gives 123.
		/// </summary>
		public static int GetNumber(string name) {
			char[] chars = name.ToCharArray();
			int val = 0;
			for (int i = 0; i < name.Length; i++)
			{
				if (char.IsDigit(chars[i]))
				{
					val *= 10;
					val += (int)char.GetNumericValue(chars[i]);
				}
			}
			return val;
		}
		/// <summary>
		/// Walks up to the root, prefixing each name and a dot, so a leaf Btn under Panel gives
		/// "Panel.Btn." with a trailing dot; the active scene's name is then prefixed the same way.
		/// </summary>
		public static string GetPath(Transform child, bool prependSceneName = true) {
			string path = string.Empty;
			while (child != null) {
				path = child.name + "." + path;
				child = child.parent;
			}

			if (prependSceneName) {
				path = SceneManager.GetActiveScene ().name + "." + path;
			}

			return path;
		}

		/// <summary>
		/// Splits the price into a prefix before the first digit or dot, the numeric characters,
		/// and the non-numeric text after them, then multiplies the number, rounds it to a whole
		/// value and subtracts 0.01. Example: "$4.99" with multi 2 gives 9.98, rounded to 10, then
		/// "$9.99". If nothing parses, the input is returned unchanged.
		/// </summary>
		public static string GetNewPrice(string price, float multi) {
			StringBuilder currency = new StringBuilder();
			StringBuilder append = new StringBuilder ();
			StringBuilder val = new StringBuilder ();
			bool hasVal = false;
			foreach (char c in price.ToCharArray()) {
				if (IsFloatChar (c)) {
					hasVal = true;
					val.Append (c);
				} else if (hasVal) {
					append.Append (c);	
				} else {
					currency.Append (c);
				}
			}

			float newPriceFloat;
			string toReturn = price;
			if (float.TryParse (val.ToString (), out newPriceFloat)) {
				newPriceFloat = newPriceFloat * multi;
				int round = (int)Math.Round(newPriceFloat, 0);
				newPriceFloat = ((float)round) - 0.01f;
				toReturn = currency.ToString () + newPriceFloat.ToString ("n2") + append.ToString ();
			}

			return toReturn;
		}

		private static bool IsFloatChar(char c) {
			return (c >= '0' && c <= '9') || c == '.';
		}

		public static string RandomizeDays(string url, int resetDays) {
			if (string.IsNullOrEmpty(url)) {
				return url;
			}
			// Trailing ? and & are stripped first so that the separator added next does not double
			// up.
			while (url.Length > 2 && (url.EndsWith("?") || url.EndsWith("&"))) {
				url = url.Substring (0, url.Length - 1);
			}

			string newUrl = url;
			if (!url.Contains ("?")) {
				newUrl = newUrl + "?";
			} else {
				newUrl = newUrl + "&";
			}

			// Integer division groups the days of the month into buckets: day 15 with resetDays 7
			// gives 2, and the value stays the same until the bucket changes.
			int week = DateTime.Now.Day / resetDays;
			newUrl = newUrl + "dtDay=" + DateTime.Now.Year + DateTime.Now.Month.ToString ("00") 
				+ week.ToString("00");

			return newUrl;
		}

		public static string RandomizeWeekly(string url) {
			return RandomizeDays (url, 7);
		}
		public static string RandomizeDaily(string url) {
			return RandomizeDays (url, 1);
		}

		public static string RemoveParams(string url) {
			int index = url.IndexOf ('?');
			// Requiring index > 0 leaves a string that starts with ? unchanged.
			if (index > 0) {
				url = url.Substring (0, index);
			}
			return url;
		}

		[Obsolete("User ToWelrinorString instead")]
		public static string ToListString<T>(IEnumerable<T> objs) {
			return objs.ToWelrinorString ();
		}

		public static string ToDictString<T1, T2>(Dictionary<T1, T2> objs) {
			StringBuilder sb = new StringBuilder ();
			sb.Append ("Dictionary (");
			sb.Append (typeof(T1).Name);
			sb.Append (" , ");
			sb.Append (typeof(T2).Name);
			sb.Append (") [ ");
			if (objs != null) {
				foreach (KeyValuePair<T1, T2> pair in objs) {
					sb.Append ("(");
					sb.Append (pair.Key);
					sb.Append (",");
					sb.Append (pair.Value);
					sb.Append (") ");
				}
			}
			sb.Append ("]");
			return sb.ToString ();
		}
		public static void PrintBigString(string name, string val) {
			PrintBigString (name, val, 1);
		}
		/// <summary>
		/// Logs recursively in MAX_PRINT-character chunks: a 900-character value logs parts [1] and
		/// [2] with 400 characters each, then [3-end] with the last 100.
		/// </summary>
		static void PrintBigString(string name, string val, int part) {
			if (val.Length > MAX_PRINT) {
				WelrinorLog.Info (string.Format ("{0}[{1}] {2}", name, part, val.Substring (0, MAX_PRINT)));
				PrintBigString (name, val.Substring (MAX_PRINT), part + 1);
			} else {
				WelrinorLog.Info (string.Format ("{0}[{1}-end] {2}", name, part, val));
			}
		}

		[Obsolete("User ToWelrinorString instead")]
		public static string GetTimeString(TimeSpan span) {
			return span.ToWelrinorString ();
		}

		public static string GetDaysString(long numDays) {
			if (numDays <= 999) {
				return numDays + "d";
			}

			// Above 999 days the value is shown as years with two decimals, using 365.242 days per
			// year, so 1000 days gives "2.74y"; beyond 999 years it falls back to getNumberString.
			float numYears = numDays / 365.242f;
			if (numYears <= 999) {
				return numYears.ToString ("n2") + "y";
			}
			return string.Format("{0}y", getNumberString((long) numYears));
		}
			
		static decimal? getCurrency(string price) {
			try {
				return decimal.Parse (price, NumberStyles.Currency);
			} catch (Exception) { }
			// This second attempt runs after the culture's currency parse fails: it drops
			// everything after the last digit and before the first digit, so "5.99 USD" becomes
			// "5.99". Null is returned when both attempts fail.
			try {
				// some appstroes might be passing valeus like CHF5.99
				if (price.LastIndexOfAny ("0123456789".ToCharArray ()) != price.Length - 1) {
					price = price.Remove (price.LastIndexOfAny ("0123456789".ToCharArray ()) + 1);
				}
				if (price.IndexOfAny ("0123456789".ToCharArray ()) != -1) {
					price = price.Substring (price.IndexOfAny ("0123456789".ToCharArray ()));
				}
				return decimal.Parse (price, NumberStyles.Currency);
			} catch (Exception) { }
			return null;
		}

		public static string getCurrencyString(string price) {
			decimal? dec = getCurrency(price);
			return (dec != null) ? dec.Value.ToString () : null; 
		}

		public static string getCurrencyString(float price) {
			return price.ToString();
		}

		public static string getFloatString(float val) {
			return val.ToString ("n2");
		}
		/// <summary>
		/// From 10,000,000 the value is shown in millions with up to two decimals (12,345,678 gives
		/// "12.35M"); from 1,000,000 in whole thousands (1,500,000 gives "1500K"); from 10,000 in
		/// thousands with up to two decimals (12,345 gives "12.35K"). Anything lower, or useK
		/// false, uses grouped digits such as "9,999".
		/// </summary>
		public static string getNumberString(long value, bool useK = true) {
			if (useK) {
				float floatVal;
				if (value >= 10000000) {
					floatVal = value / 1000000f;
					return String.Format ("{0:0.##}", floatVal) + "M";
				}
				if (value >= 1000000) {
					floatVal = value / 1000f;
					return String.Format ("{0:0}", floatVal) + "K";
				}
				if (value >= 10000) {
					floatVal = value / 1000f;
					return String.Format ("{0:0.##}", floatVal) + "K";
				}
			}

			return value.ToString("n0");
		}

		public static string getNumberString(this int value, bool useK = true) {
			return getNumberString((long)value, useK);
		}
			
		public static string Truncate(string name, int maxLength) {
			name = name.Trim ();
			if (name.Length > maxLength) {
				name = name.Substring(0, maxLength + 1);
				if (name.Contains(" ")) {
					name = name.Substring(0, name.LastIndexOf(' '));
				} else {
					name = name.Substring(0, maxLength);
				}
			}
			return name;
		}

		//break words into sizes
		public static string Break(string value, int maxCharPerLine) {
			// Cuts every maxCharPerLine characters regardless of word boundaries and trims each
			// piece, so "abcdefghij" with 4 gives "abcd", "efgh" and "ij" on separate lines.
			string newVal = string.Empty;
			for (int i = 0; i < value.Length;  i += maxCharPerLine) {
				if (i != 0) {
					newVal += '\n';
				}
				if (i + maxCharPerLine > value.Length) {
					newVal += value.Substring (i).Trim ();
					break;
				}
				newVal += value.Substring (i, maxCharPerLine).Trim ();
			}
			return newVal;
		}
	}
}
