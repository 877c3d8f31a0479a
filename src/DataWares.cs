/// <summary>
/// Store wares record; src only imports it (using static), no member is read.
/// </summary>
public class DataWares
{
}
