using Xunit;

public class DataFormatTests : GameTest
{
	[Fact]
	public void CsvRowsBecomeJsonObjectsKeyedByTheHeader()
	{
		// The quoted field keeps its comma, and every value comes out as a JSON string, numbers
		// included.
		var rows = CSVToJson.CsvToJson("id,name\n1,\"Bike, red\"\n2,Quad");
		Assert.Equal(new[] { "{\"id\":\"1\",\"name\":\"Bike, red\"}", "{\"id\":\"2\",\"name\":\"Quad\"}" }, rows);
		// A header with no rows, with or without a trailing newline, yields no objects; a trailing
		// newline after data adds no empty row.
		Assert.Empty(CSVToJson.CsvToJson("id,name"));
		Assert.Empty(CSVToJson.CsvToJson("id,name\n"));
		Assert.Equal(new[] { "{\"id\":\"2\",\"name\":\"Quad\"}" }, CSVToJson.CsvToJson("id,name\n2,Quad\n"));
	}

	/// <summary>
	/// The members are declared against their numeric order, so a parse must go by the attribute
	/// and not by position.
	/// </summary>
	enum DeclaredOutOfOrder { [Identifier("two"), IdentifierExtensions.Identifier("two")] Two = 2, [Identifier("one"), IdentifierExtensions.Identifier("one")] One = 1 }

	[Fact]
	public void AnIdentifierParsesToTheMemberItIsDeclaredOn()
	{
		Assert.Equal(DeclaredOutOfOrder.One, "one".ParseIdentifierEnum<DeclaredOutOfOrder>());
		Assert.Equal(DeclaredOutOfOrder.Two, IdentifierExtensions.EnumExtensions.ParseIdentifierEnum<DeclaredOutOfOrder>("two"));
	}

	[Fact]
	public void VersionsCompareByNumericPartsTheyShare()
	{
		// Parts compare as numbers, so 2 is below 10.
		Assert.Equal(-1, VersionComparer.CompareVersions("1.2", "1.10"));
		Assert.Equal(1, VersionComparer.CompareVersions("2.0.1", "2.0.0"));
		// Only the parts both versions have are compared, so the extra 5 is ignored.
		Assert.Equal(0, VersionComparer.CompareVersions("1.2", "1.2.5"));
		Assert.Equal(1, VersionComparer.CompareVersions(null, "1.0"));
	}
}
