/*
 * Defines the payloads a client sends to a server. Every request derives from BaseRequest and so
 * carries a LoginToken. A request is sent either as a JSON body built by GetDataString or as a
 * query string built by GetUrlParameterString, which subclasses override to append their own data
 * value. Neither builder reads its request-method argument, so the output is the same for every
 * method. The other types only add public fields for the JSON body.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class BaseRequest
{
    public string LoginToken = string.Empty;

    /// <summary>
    /// Builds the JSON body with Unity's JsonUtility and ignores the request-method argument.
    /// </summary>
    public static string GetDataString(HttpRequestMethod requestMethod, BaseRequest request)
    {
        return JsonUtility.ToJson(request);
    }

    /// <summary>
    /// A null LoginToken is sent as an empty value, giving "?LoginToken=".
    /// </summary>
    public virtual string GetUrlParameterString(HttpRequestMethod requestMethod)
    {
        // Values are URL-escaped, so reserved characters such as '&', '+' or a space arrive as sent.
        return string.Format("?LoginToken={0}", Uri.EscapeDataString(LoginToken ?? string.Empty));
    }
}

[Serializable]
public class StringRequest : BaseRequest
{
    public string data;

    /// <summary>
    /// Adds data after the token. For example, token "t" and data "a&amp;b" give
    /// "?LoginToken=t&amp;data=a%26b".
    /// </summary>
    public override string GetUrlParameterString(HttpRequestMethod requestMethod)
    {
        return string.Format("?LoginToken={0}&data={1}", Uri.EscapeDataString(LoginToken ?? string.Empty), Uri.EscapeDataString(data ?? string.Empty));
    }
}

[Serializable]
public class IntRequest : BaseRequest
{
    public int data;
    public override string GetUrlParameterString(HttpRequestMethod requestMethod)
    {
        // The integer is not escaped, so data 42 gives "&data=42" after the escaped token.
        return string.Format("?LoginToken={0}&data={1}", Uri.EscapeDataString(LoginToken ?? string.Empty), data.ToString());
    }
}
    
[Serializable]
public class DailyChallengeGhostRequest : BaseRequest
{
    public string UserId;
    public string League;
    public string DayIdentifier;
}

[Serializable]
class DailyChallengeLastRankRequest : BaseRequest
{
    public string GuestUserId;
    public string LeaderboardIdentifier;
    public string DayIdentifier;
}


[Serializable]
public class SerializedGhostData
{
    public byte[] Data;
}


public class DailyChallengeUploadEndlessFileNamesRequest : BaseRequest
{
    public string[] EndlessTrackFilenames = null;
    public int[] RandomId = null;
    public string AppVersion = string.Empty;
}

public class SpecificDatasheetDownloadRequest : BaseRequest
{
    public string AppVersion = string.Empty;
    public string Identifier = string.Empty;
}
   
public class DatasheetVersionRequest : BaseRequest
{
    public string AppVersion = string.Empty;
    public string LanguageId = string.Empty;
    public string DatasheetIdentifier = string.Empty;
}
    
[Serializable]
public class ListLevelRequest : BaseRequest
{
    public enum ListRequestType
    {
        /// <summary>
        /// Unknown is 0, the value ListType holds when it is never assigned.
        /// </summary>
        Unknown = 0,
        New = 1,
        TopRated = 2
    }

    public int Page;
    public ListRequestType ListType;
    public string AppVersion;
}
    
public class LoginRequest : BaseRequest
{
    public string access_token;
}
   
public class PlayerDataUpdateRequest : BaseRequest
{
    public string json;
}

[Serializable]
public class RateLevelRequest : BaseRequest
{
    public string UCLKey;
    public bool IsRatedUp;
}
    
[Serializable]
public class ScoresRequest : BaseRequest 
{
    public string leaderboardIdentifier;
    public int startRange;
    public int endRange;
    public bool includeSelf;
}
    
[Serializable]
public class SubmitScoreRequest : BaseRequest 
{
    public string leaderboardIdentifier;
    public float score;
}
    
[Serializable]
public class UploadLevelRequest : BaseRequest
{
    public string LevelData;
    public string CreatorId;
    public string AppVersion;
}
