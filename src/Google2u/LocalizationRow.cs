/*
 * Holds one serializable row of 22 text columns, each trimmed when the row is built, and returns
 * them by position or by column ID through the IGoogle2uRow members. The position order used by
 * GetStringDataByIndex and the indexer follows the order the fields are declared in. Length
 * reports that same count, so callers can loop from 0 to Length - 1. Lookups that match no column
 * return an empty string instead of throwing.
 */
using System;
using Google2u;
using System.Collections.Generic;

namespace Google2u
{
	[Serializable]
	public class LocalizationRow : IGoogle2uRow
	{
		/// <summary>
		/// Field order sets the positions: _EN is position 0 and _FI is position 21, as mapped in
		/// GetStringDataByIndex.
		/// </summary>
		public string _EN;
		public string _FR;
		public string _DE;
		public string _IT;
		public string _ES;
		public string _PT;
		public string _RU;
		public string _VI;
		public string _IN;
		public string _AR;
		public string _TH;
		public string _CS;
		public string _ZH_TW;
		public string _ZH_CN;
		public string _KO;
		public string _JA;
		public string _TR;
		public string _NL;
		public string _DA;
		public string _SV;
		public string _NO;
		public string _FI;

		private static Dictionary<string, int> lx;

		/// <summary>
		/// Every column argument must be non-null, because each one is trimmed and Trim on a null
		/// string throws NullReferenceException; for example " Hello " is stored as "Hello".
		/// </summary>
		public LocalizationRow ( string __ID, string __EN, string __FR, string __DE, string __IT, string __ES, string __PT, string __RU, string __VI, string __IN, string __AR, string __TH, string __CS, string __ZH_TW, string __ZH_CN, string __KO, string __JA, string __TR, string __NL, string __DA, string __SV, string __NO, string __FI)
		{
			_EN = __EN.Trim();
			_FR = __FR.Trim();
			_DE = __DE.Trim();
			_IT = __IT.Trim();
			_ES = __ES.Trim();
			_PT = __PT.Trim();
			_RU = __RU.Trim();
			_VI = __VI.Trim();
			_IN = __IN.Trim();
			_AR = __AR.Trim();
			_TH = __TH.Trim();
			_CS = __CS.Trim();
			_ZH_TW = __ZH_TW.Trim();
			_ZH_CN = __ZH_CN.Trim();
			_KO = __KO.Trim();
			_JA = __JA.Trim();
			_TR = __TR.Trim();
			_NL = __NL.Trim();
			_DA = __DA.Trim();
			_SV = __SV.Trim();
			_NO = __NO.Trim();
			_FI = __FI.Trim();
		}

		/// <summary>
		/// Fixed at 22 to match the number of column fields and the cases 0 through 21 in
		/// GetStringDataByIndex, so adding a column means changing both.
		/// </summary>
		public int Length
		{
			get
			{
				return 22;
			}
		}

		/// <summary>
		/// Read-only indexer that forwards to GetStringDataByIndex, so row[0] returns _EN and an
		/// out-of-range index gives an empty string.
		/// </summary>
		public string this[int i]
		{
 			get
 			{
 				 return GetStringDataByIndex (i);
 			}
		}

		public string GetStringDataByIndex(int index)
		{
			string res = string.Empty;
			// An index outside 0 to 21, such as -1 or 22, matches no case and leaves res as the
			// empty string, so callers get no exception for a bad position.
			switch (index)
			{
				case 0:
					res= _EN.ToString ();
					break;
				case 1:
					res= _FR.ToString ();
					break;
				case 2:
					res= _DE.ToString ();
					break;
				case 3:
					res= _IT.ToString ();
					break;
				case 4:
					res= _ES.ToString ();
					break;
				case 5:
					res= _PT.ToString ();
					break;
				case 6:
					res= _RU.ToString ();
					break;
				case 7:
					res= _VI.ToString ();
					break;
				case 8:
					res= _IN.ToString ();
					break;
				case 9:
					res= _AR.ToString ();
					break;
				case 10:
					res= _TH.ToString ();
					break;
				case 11:
					res= _CS.ToString ();
					break;
				case 12:
					res= _ZH_TW.ToString ();
					break;
				case 13:
					res= _ZH_CN.ToString ();
					break;
				case 14:
					res= _KO.ToString ();
					break;
				case 15:
					res= _JA.ToString ();
					break;
				case 16:
					res= _TR.ToString ();
					break;
				case 17:
					res= _NL.ToString ();
					break;
				case 18:
					res= _DA.ToString ();
					break;
				case 19:
					res= _SV.ToString ();
					break;
				case 20:
					res= _NO.ToString ();
					break;
				case 21:
					res= _FI.ToString ();
					break;
			}
			return res;
		}
			
		public string GetStringData(string colID)
		{
			string res = string.Empty;
			// Matching is exact and case-sensitive: "ZH-TW" maps to _ZH_TW, but "zh-tw" or "ZH_TW"
			// match nothing and return the empty string, and a null colID also falls through to
			// the empty result.
			switch (colID)
			{
				case "EN":
					res= _EN.ToString ();
					break;
				case "FR":
					res= _FR.ToString ();
					break;
				case "DE":
					res= _DE.ToString ();
					break;
				case "IT":
					res= _IT.ToString ();
					break;
				case "ES":
					res= _ES.ToString ();
					break;
				case "PT":
					res= _PT.ToString ();
					break;
				case "RU":
					res= _RU.ToString ();
					break;
				case "VI":
					res= _VI.ToString ();
					break;
				case "IN":
					res= _IN.ToString ();
					break;
				case "AR":
					res= _AR.ToString ();
					break;
				case "TH":
					res= _TH.ToString ();
					break;
				case "CS":
					res= _CS.ToString ();
					break;
				case "ZH-TW":
					res= _ZH_TW.ToString ();
					break;
				case "ZH-CN":
					res= _ZH_CN.ToString ();
					break;
				case "KO":
					res= _KO.ToString ();
					break;
				case "JA":
					res= _JA.ToString ();
					break;
				case "TR":
					res= _TR.ToString ();
					break;
				case "NL":
					res= _NL.ToString ();
					break;
				case "DA":
					res= _DA.ToString ();
					break;
				case "SV":
					res= _SV.ToString ();
					break;
				case "NO":
					res= _NO.ToString ();
					break;
				case "FI":
					res= _FI.ToString ();
					break;
			}
			return res;
		}
	
		/// <summary>
		/// Builds one "{ID : value} " segment per column in position order, using the same
		/// hyphenated IDs that GetStringData accepts, so the result ends with a trailing space, for
		/// example "{EN : Hi} {FR : Salut} ".
		/// </summary>
		public override string ToString()
		{
		   string _v = string.Empty;
		   _v += "{EN : " + _EN.ToString () + "} ";
		   _v += "{FR : " + _FR.ToString () + "} ";
		   _v += "{DE : " + _DE.ToString () + "} ";
		   _v += "{IT : " + _IT.ToString () + "} ";
		   _v += "{ES : " + _ES.ToString () + "} ";
		   _v += "{PT : " + _PT.ToString () + "} ";
		   _v += "{RU : " + _RU.ToString () + "} ";
		   _v += "{VI : " + _VI.ToString () + "} ";
		   _v += "{IN : " + _IN.ToString () + "} ";
		   _v += "{AR : " + _AR.ToString () + "} ";
		   _v += "{TH : " + _TH.ToString () + "} ";
		   _v += "{CS : " + _CS.ToString () + "} ";
		   _v += "{ZH-TW : " + _ZH_TW.ToString () + "} ";
		   _v += "{ZH-CN : " + _ZH_CN.ToString () + "} ";
		   _v += "{KO : " + _KO.ToString () + "} ";
		   _v += "{JA : " + _JA.ToString () + "} ";
		   _v += "{TR : " + _TR.ToString () + "} ";
		   _v += "{NL : " + _NL.ToString () + "} ";
		   _v += "{DA : " + _DA.ToString () + "} ";
		   _v += "{SV : " + _SV.ToString () + "} ";
		   _v += "{NO : " + _NO.ToString () + "} ";
		   _v += "{FI : " + _FI.ToString () + "} ";
		   return _v;
		}
	}
}
