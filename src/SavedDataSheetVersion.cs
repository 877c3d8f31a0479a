/*
 * Holds a serializable saved version number, zero by default, plus an identifier string.
 */
using System;

[Serializable]
public class SavedDataSheetVersion
{
	public int SavedVersion = 0;
    public string Identifier = string.Empty;
}
