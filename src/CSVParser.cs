/*
 * Turns CSV text into a CSVGrid of CSVRow values with range-checked, typed cell access. CSVReader
 * loads text from Resources or a file and hands it to CSVSimpleParser, which splits on every comma
 * and CRLF, or to CSVParser, which splits lines and honors double-quoted fields. Both read a size
 * header and skip a row of column names; read or parse failures are logged and give a null grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using UnityEngine;

namespace Solitaire
{
	public struct CSVRow : IEnumerable<string>
	{
		readonly private string[] _data;

		public CSVRow(string[] data)
		{
			_data = data;
		}

		public string this[Enum col]
		{
			get
			{
				// The enum's underlying value is the column index, so a member equal to 3 reads
				// the fourth cell; past the end it logs and returns an empty string.
				var idx = Convert.ToInt32(col);
				if (idx >= _data.Length)
				{
					Debug.LogError("column exceeded range: " + col + "(" + idx + ")");
					return String.Empty;
				}

				return this[idx];
			}
		}

		public string this[int colIdx]
		{
			get
			{
				if (colIdx >= _data.Length)
				{
					Debug.LogError("column exceeded range: " + colIdx);
					return String.Empty;
				}

				return _data[colIdx];
			}
		}

		public void Set(int colIdx, string value) { _data[colIdx] = value; }

		public string Get(Enum col) { return this[col]; }

		public bool GetBool(Enum col, bool defaultValue)
		{
			var str = this[col];
			// An empty cell yields defaultValue; any other text is true unless it is exactly "0".
			return string.IsNullOrEmpty(str) == false ? str != "0" : defaultValue;
		}

		public int GetInt(Enum col) { return ParseHelper.ParseInt(this[col]); }

		public int GetIntOrDefault(Enum col, int defaultValue)
		{
			var str = this[col];
			// Only a null or empty cell falls back to defaultValue; any other text goes to
			// ParseHelper.ParseInt.
			return string.IsNullOrEmpty(str) == false ? ParseHelper.ParseInt(str) : defaultValue;
		}

		public int? TryGetInt(Enum col) { return ParseHelper.TryParseInt(this[col]); }

		public float GetFloat(Enum col) { return ParseHelper.ParseFloat(this[col]); }

		public T GetEnum<T>(int col, T defaultValue = default(T)) { return EnumHelper.ParseOrDefault(this[col], defaultValue); }
		public T GetEnum<T>(Enum col, T defaultValue = default(T)) { return GetEnum(Convert.ToInt32(col), defaultValue); }
		public void AssignEnum<T>(Enum col, out T output) { output = GetEnum<T>(col); }

		public IEnumerator<string> GetEnumerator()
		{
			for (var i = 0; i < _data.Length; i++)
				yield return _data[i];
		}

		IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable<string>)this).GetEnumerator(); }
	}

	public class CSVGrid : IEnumerable<CSVRow>
	{
		public readonly int NumOfRow;
		public readonly int NumOfCol;
		readonly private CSVRow[] _rows;

		public CSVGrid(string[][] data)
		{
			NumOfRow = data.Length;
			// The column count comes from the first row alone and is 0 for an empty grid.
			NumOfCol = data.Length > 0 ? data[0].Length : 0;

			_rows = new CSVRow[NumOfRow];

			for (var i = 0; i < NumOfRow; i++)
				_rows[i] = new CSVRow(data[i]);
		}

		public bool Empty { get { return _rows.Length == 0; } }
		public int Count { get { return _rows.Length; } }
		public CSVRow this[int rowIdx] { get { return _rows[rowIdx]; } }

		public List<T> ToList<T>(Func<CSVRow, T> convert)
		{
			var list = new List<T>(_rows.Length);

			for (var i = 0; i < NumOfRow; i++)
				list.Add(convert(_rows[i]));

			return list;
		}

		public IEnumerator<CSVRow> GetEnumerator()
		{
			for (var i = 0; i < NumOfRow; i++)
				yield return _rows[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class CSVConst
	{
		/// <summary>
		/// SimpleSeparator treats commas and CRLF alike, flattening the text into one token list;
		/// Separator splits only into lines.
		/// </summary>
		static public readonly string[] SimpleSeparator = new string[] { ",", "\r\n" };
		static public readonly string[] Separator = new string[] { "\r\n" };
	}

	public class CSVSimpleParser
	{
		static public CSVGrid TryParse(string rawText)
		{
			if (string.IsNullOrEmpty(rawText))
				return null;

			try
			{
				return Parse(rawText);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			return null;
		}

		static private CSVGrid Parse(string rawText)
		{
			// StringSplitOptions.None keeps empty tokens, so an empty cell still takes its slot in
			// the flat list.
			var lines = rawText.Split(CSVConst.SimpleSeparator, StringSplitOptions.None);

			var numOfCol = ParseHelper.ParseInt(lines[0]);
			// The size tokens are the column count and a row count that includes the header row,
			// hence the minus one.
			var numOfRow = ParseHelper.ParseInt(lines[1]) - 1;

			var data = new string[numOfRow][];

			for (var row = 0; row != numOfRow; row++)
			{
				var rowData = data[row] = new string[numOfCol];

				for (var col = 0; col != numOfCol; col++)
				{
					// Example: with 3 columns, row 1 column 2 is token 1×3 + 2 + 2 + 3 = 10, after
					// the two size tokens and three header names.
					var idx = row * numOfCol + col + (2 + numOfCol); // (2 + numOfCol) = 2 ヘッダ + numOfColヘッダカラム名
					if (idx >= lines.Length)
					{
						Debug.LogError("out of index: " + idx);
						rowData[col] = string.Empty;
						continue;
					}

					var val = lines[idx];

					// Google CSVの仕様が            V
					//           ,"","","",""       V           と ""のみのセルはダブルクォートが２つ
					if (val.Length == 2 && val == "\"\"")
						val = string.Empty;

					rowData[col] = val;
				}
			}

			return new CSVGrid(data);
		}
	}

	public static class CSVParser
	{
		static public CSVGrid TryParse(string rawText)
		{
			if (string.IsNullOrEmpty(rawText))
				return null;

			try
			{
				return Parse(rawText);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			return null;
		}

		static private CSVGrid Parse(string rawText)
		{
			// RemoveEmptyEntries drops blank lines, so a trailing CRLF or an empty line does not
			// count as a row.
			var lines = rawText.Split(CSVConst.Separator, StringSplitOptions.RemoveEmptyEntries);
			return ParseLines(lines);
		}

		static private CSVGrid ParseLines(string[] lines)
		{
			if (lines.Length < 2)
			{
				Debug.LogError("number of lines is less than 2.");
				return null;
			}

			// E.g. a first line "3,11" means 3 columns and 10 data lines after the header line.
			var sizeStr = lines[0].Split(new char[] { ',' });
			var numOfCol = int.Parse(sizeStr[0]);
			var numOfRow = int.Parse(sizeStr[1]) - 1;

			var numOfLines = lines.Length - 2;
			if (numOfRow != numOfLines)
			{
				Debug.LogError("row number is not matched.");
				// A stated count larger than the data shrinks to what exists; a smaller one leaves
				// the extra lines unread.
				if (numOfRow > numOfLines)
					numOfRow = numOfLines;
			}

			var data = new string[numOfRow][];
			for (var row = 0; row < numOfRow; row++)
				data[row] = ParseLine(lines[row + 2], numOfCol);

			return new CSVGrid(data);
		}

		readonly static private StringBuilder _sb = new StringBuilder();
		static private string[] ParseLine(string line, int numOfCol)
		{
			var length = line.Length;
			var col = 0; // number of columns
			var i = 0; // string index

			var escape = false;
			var result = new string[numOfCol];
			_sb.Length = 0;

			while (i < length)
			{
				var c = line[i++];

				switch (c)
				{
				case '"':
					if (escape == false)
					{
						escape = true;
					}
					else
					{
						// Inside quotes a doubled quote is one literal quote: "a""b" reads as a"b.
						if (i < length && line[i] == '"')
						{
							_sb.Append('"');
							++i;
							break;
						}

						// Any other quote closes the section; characters after it still join the
						// same field.
						escape = false;
					}
					break;

				case ',':
					if (escape)
					{
						_sb.Append(c);
						break;
					}

					// A line with more fields than numOfCol indexes past result and throws, which
					// TryParse logs and turns into a null grid.
					result[col++] = _sb.ToString();
					_sb.Length = 0;
					break;

				default:
					_sb.Append(c);
					break;
				}
			}

			// The last field has no trailing comma, so it is flushed here; an empty last field is
			// left to the padding loop.
			if (_sb.Length > 0)
			{
				result[col++] = _sb.ToString();
				_sb.Length = 0;
			}
			// Missing trailing fields become empty strings: with 4 columns, "a,b" gives a, b, "",
			// "".
			for (var j = col; j < numOfCol; ++j)
				result[j] = string.Empty;

			return result;
		}
	}

	public static class CSVReader
	{
		/// <summary>
		/// CSV ResourcesからCSV　Grid 作る
		/// </summary>
		/// <param name="path">Resources/Hoge/Toge.csv -> "Hoge/Toge"</param>
		/// <param name="simple">CSVがシンプルタイプの場合true</param>
		static public CSVGrid FromResources(string path, bool simple = false)
		{ return TryParse(TryReadResources(path), simple); }

		/// <summary>
		/// Reads path from the file system; a missing file returns a null grid without any log.
		/// </summary>
		static public CSVGrid FromStream(string path, bool simple = false)
		{ return TryParse(TryReadFile(path), simple); }

		static private CSVGrid TryParse(string content, bool simple)
		{
			return (simple ? CSVSimpleParser.TryParse(content) : CSVParser.TryParse(content));
		}

		static private string TryReadFile(string path)
		{
			if (File.Exists(path) == false)
				return null;

			// IsolatedStorageException is swallowed silently while other read failures are logged;
			// both give null.
			try { return File.ReadAllText(path); }
			catch (IsolatedStorageException) { /* 何もしない */ }
			catch (Exception e) { Debug.LogException(e); }

			return null;
		}

		static private string TryReadResources(string path)
		{
			var csv = Resources.Load<TextAsset>(@path);
			if (csv == null)
			{
				Debug.LogError("resource not found: " + path);
				return null;
			}

			return csv.text;
		}
	}
}
