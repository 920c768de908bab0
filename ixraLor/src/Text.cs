/*
 * Splits script text into tokens. Spaces, commas, tabs, line breaks and parentheses end a token.
 * ';', '{' and '}' end a token and are also emitted as tokens of their own. A quoted run becomes
 * one token without its quotes. A '/' starts a comment that runs to the end of the line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ixraLor
{
	public static class Text
	{
		/// <summary>
		/// Scans once, switching between normal, quoted and comment modes. beginIndex marks where
		/// the pending token starts. Example: a(b); gives a, b, ;, and x "a b" y gives x, a b, y.
		/// </summary>
		public static string[] GetTokens(string wholeText)
		{
			if (null == wholeText)
			{
				return null;
			}

			// Line ending check

			if (true == wholeText.Contains("\n") &&
				false == wholeText.Contains("\r\n"))
			{
				Debug.LogError("please change line ending to CRLF");
				return null;
			}

			List<string> list = new List<string>();

			// Parts used in cutting.
			char[] parts = new char[] { ' ', ',', '\t', '\r', '\n', '(', ')' };

			// Parts of Extraction.
			char[] extract = new char[] { ';', '{', '}' };

			// Treat as one.
			char[] toughPart = new char[] { '"', '\'' };

			// Comment parts.
			char[] commentPart = new char[] { '/' };

			int beginIndex = 0;
			char c = '\0';
			char toughC = '\0';
			bool isComment = false;
			bool isTough = false;
			char[] tempChar;

			for (int i = 0; i < wholeText.Length; ++i)
			{
				c = wholeText[i];

				if (false == isTough)
				{
					if (false == isComment)
					{
						// treat as a entity.

						tempChar = toughPart;

						// An opening quote flushes the pending token. The quoted run ends only at
						// the same quote character, so delimiters and the other quote kind inside
						// it are kept.
						for (int i2 = 0; i2 < tempChar.Length; ++i2)
						{
							if (c == tempChar[i2])
							{
								isTough = true;
								toughC = tempChar[i2];
								AddToken(ref beginIndex, i, list, wholeText);
								break;
							}
						}

						// comment processing.

						tempChar = commentPart;

						// In comment mode, characters are skipped until '\n', and the next token
						// starts after it; a word just before the comment is flushed first.
						for (int i2 = 0; i2 < tempChar.Length; ++i2)
						{
							if (c == tempChar[i2])
							{
								isComment = true;
								AddToken(ref beginIndex, i, list, wholeText);
								break;
							}
						}

						// cutting.

						tempChar = parts;

						for (int i2 = 0; i2 < tempChar.Length; ++i2)
						{
							if (c == tempChar[i2])
							{
								AddToken(ref beginIndex, i, list, wholeText);
								break;
							}
						}

						// extraction.

						tempChar = extract;

						for (int i2 = 0; i2 < tempChar.Length; ++i2)
						{
							if (c == tempChar[i2])
							{
								AddToken(ref beginIndex, i, list, wholeText);
								list.Add(tempChar[i2].ToString());
								break;
							}
						}

						// Check end.

						if (i + 1 >= wholeText.Length)
						{
							AddToken(ref beginIndex, i + 1, list, wholeText);
						}
					}
					else
					{
						// check end.

						if (true == isComment && c == '\n')
						{
							isComment = false;
							beginIndex = i + 1;
						}
					}
				}
				else
				{
					// check end.

					if (true == isTough && c == toughC)
					{
						isTough = false;
						AddToken(ref beginIndex, i, list, wholeText);
					}
				}
			}

			// export to array.

			string[] arrayList = new string[list.Count];

			list.CopyTo(arrayList);

			// garbage collect.

			list.Clear();
			list = null;

			parts = null;
			extract = null;
			toughPart = null;
			commentPart = null;

			return arrayList;
		}
		/// <summary>
		/// Empty spans, such as two delimiters in a row, add nothing. beginIndex always moves one
		/// past endIndex, which skips the delimiter itself.
		/// </summary>
		private static void AddToken(ref int beginIndex, int endIndex, List<string> list, string text)
		{
			int length = endIndex - beginIndex;

			if (length > 0)
			{
				list.Add(text.Substring(beginIndex, length));
			}

			beginIndex = endIndex + 1;
		}
	}
}
