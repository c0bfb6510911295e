using System.Collections.Generic;

namespace CsvHandler
{
	/// <summary>
	/// The cells of one CSV line, filled by CsvAssetReader.ReadRow; an empty line gives no cells.
	/// </summary>
	public class CsvRow : List<string>
	{
	}
}
