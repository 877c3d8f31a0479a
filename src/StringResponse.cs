// The game server's answer carrying one text: a saved player data JSON or a data sheet JSON.
using System;

[Serializable]
public class StringResponse
{
    public string data;
}
