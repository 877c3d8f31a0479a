// The game server's answer to a request that only succeeds or fails (content of WebResponse<BoolResponse>).
using System;

[Serializable]
public class BoolResponse
{
    public bool data;

    public override string ToString() { return data.ToString(); }
}
