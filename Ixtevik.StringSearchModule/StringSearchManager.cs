/*
 * Splits a free-text query into distinct words once at construction, then Search reports whether a
 * string contains every word, ignoring case and full/half width under Japanese comparison rules.
 */
using System;
using System.Collections;
using System.Globalization;


namespace Ixtevik.StringSearchModule
{
	public class StringSearchManager
	{
		private static CompareInfo compareInfo = CompareInfo.GetCompareInfo("ja-JP");
		private const CompareOptions OPTIONS = CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth;

		private string[] words = null;


		public StringSearchManager(string freeword)
		{
			if (freeword == null) freeword = string.Empty;

			Analyze(freeword);
		}


		/// <summary>
		/// 文字列の検索
		/// </summary>
		/// <param name="source">検索対象の文字列</param>
		/// <returns></returns>
		public bool Search(string source)
		{
			if (source == null || source == string.Empty) return false;
			
			// A query with no words left (null, empty, or only separators) makes every search
			// return false instead of matching everything.
			if (this.words == null) return false;
			// 「検索対象の文字列に検索文字列が含まれているか否か」を判定する
			foreach (string word in this.words)
			{
				// indexが -1 以外が出れば含まれているっていうこと
				if (compareInfo.IndexOf(source, word, OPTIONS) < 0) return false;
			}

			return true;
		}
		
		private void Analyze(string freeword)
		{
			// 句読点・区切り記号・空白を区切り文字として集める
			ArrayList separators = new ArrayList();
			foreach (char c in freeword)
			{
				// Separators come from the query itself, so Split cuts only at characters that
				// actually occur in it.
				if (char.IsPunctuation(c) || char.IsSeparator(c) || char.IsWhiteSpace(c)) separators.Add(c);
			}

			// 区切り文字で分割する
			string[] words = freeword.Split((char[]) separators.ToArray(typeof(char)));

			ArrayList wordList = new ArrayList();
			
			// 重複している場合は片方にする
			foreach (string word in words)
			{
				if (wordList.Contains(word) == false) wordList.Add(word);
			}
			// Adjacent separators yield empty strings, e.g. "a, b" gives "a", "", "b"; after
			// de-duplication at most one remains to remove.
			wordList.Remove(string.Empty);
			this.words = (wordList.Count > 0) ? (string[]) wordList.ToArray(typeof(string)) : null;
		}
	}
}
