/// <summary>
/// Store wares record; the game only imports it (using static), no member is read.
/// </summary>
public class DataWares
{
}
