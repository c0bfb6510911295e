using System.Text;
using UnityEngine;

namespace CsvHandler
{
	/// <summary>
	/// Reads comma separated rows from the text of a TextAsset. A cell may be quoted to hold commas,
	/// line breaks or quotes (doubled inside the quotes).
	/// </summary>
	public class CsvAssetReader
	{
		private string text;
		private int position;

		public CsvAssetReader(string text)
		{
			this.text = text;
			position = 0;
		}

		/// <summary>
		/// Fills row with the next line's cells; false once the text is used up.
		/// </summary>
		public bool ReadRow(CsvRow row)
		{
			row.Clear();
			if(position >= text.Length)
			{
				return false;
			}

			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			bool lineHasText = false;
			while(position < text.Length)
			{
				char c = text[position++];
				if(quoted)
				{
					if(c == '"')
					{
						if(position < text.Length && text[position] == '"')
						{
							cell.Append('"');
							position++;
						}
						else
						{
							quoted = false;
						}
					}
					else
					{
						cell.Append(c);
					}
				}
				else if(c == '"')
				{
					quoted = true;
					lineHasText = true;
				}
				else if(c == ',')
				{
					row.Add(cell.ToString());
					cell.Length = 0;
					lineHasText = true;
				}
				else if(c == '\r' || c == '\n')
				{
					if(c == '\r' && position < text.Length && text[position] == '\n')
					{
						position++;
					}
					break;
				}
				else
				{
					cell.Append(c);
					lineHasText = true;
				}
			}

			// An empty line gives a row with no cells.
			if(lineHasText)
			{
				row.Add(cell.ToString());
			}
			return true;
		}

		/// <summary>
		/// Gives the cell trimmed; a missing or empty cell is reported with the column and the row it
		/// was read for.
		/// </summary>
		public string ReadColWithCheck(string col, string colName, string errorSource)
		{
			if(string.IsNullOrEmpty(col) || col.Trim().Length == 0)
			{
				Debug.LogWarning(errorSource + ": column \"" + colName + "\" is empty.");
				return string.Empty;
			}
			return col.Trim();
		}
	}
}
