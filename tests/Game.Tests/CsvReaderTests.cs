/*
 * Checks that csvReader.SplitCsvGrid indexes its result [column, row], turns each doubled quote
 * into one, and leaves null the cells a short row lacks (the one-column "mage" row).
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CsvReaderTests
{
	[Fact]
	public void SplitCsvGridIndexesColumnThenRowAndUnescapesQuotes()
	{
		string[,] grid = csvReader.SplitCsvGrid("name,hp\nknight,\"\"12\"\"\nmage");

		Assert.Equal("hp", grid[1, 0]);
		Assert.Equal("knight", grid[0, 1]);
		Assert.Equal("\"12\"", grid[1, 1]);
		Assert.Null(grid[1, 2]);
	}
}
