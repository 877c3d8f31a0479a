// The game's Facebook Graph helpers over the Facebook SDK.
using System;
using Facebook.Unity;

public static class FBAPIUtil
{
    // Answers (valid, result); the result holds the picture as its Texture.
    public static void GetProfilePictureForFacebookId(string facebookId, Action<bool, IGraphResult> callback)
    {
        FB.API("/" + facebookId + "/picture?type=square&width=128&height=128", HttpMethod.GET, result => callback?.Invoke(IsValidResult(result), result));
    }

    public static bool IsValidResult(IResult result)
    {
        return result != null && !result.Cancelled && string.IsNullOrEmpty(result.Error);
    }
}
