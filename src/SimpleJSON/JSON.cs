/*
 * Static entry point that hands parsing straight to JSONNode.Parse.
 */
namespace SimpleJSON {	
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
