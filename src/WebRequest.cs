// One request to the game server (path under the server's base URL, method, body from a BaseRequest, the player's
// login token when asked), answered as WebResponse<T> from the server's RawResponse<T> envelope.
// The base URL is the setting GAME_SERVER_URL (environment variable, read for each request); without it, a
// request fails at once as offline and the game goes on from its local data.
using System;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class WebRequest<T> where T : class
{
    public const string SERVER_URL_SETTING = "GAME_SERVER_URL";

    private readonly UnityWebRequest request;
    private WebResponse<T> response;

    // timeout: seconds, 0 for none.
    public WebRequest(string urlPath, HttpRequestMethod method, BaseRequest requestData, bool sendLoginToken = false, int timeout = 0)
    {
        string baseUrl = Environment.GetEnvironmentVariable(SERVER_URL_SETTING);
        if (string.IsNullOrEmpty(baseUrl))
        {
            response = new WebResponse<T>(0, "offline", "No game server is set (" + SERVER_URL_SETTING + ").");
            return;
        }

        if (sendLoginToken)
        {
            requestData = requestData ?? new BaseRequest();
            requestData.LoginToken = DataManager.PlayerData != null ? DataManager.PlayerData.LoginToken : string.Empty;
        }

        string url = baseUrl.TrimEnd('/') + "/" + urlPath;
        bool hasBody = method == HttpRequestMethod.POST || method == HttpRequestMethod.PUT;
        if (!hasBody && requestData != null) { url += requestData.GetUrlParameterString(method); }

        request = new UnityWebRequest(url, method.ToString(), new DownloadHandlerBuffer(), null) { timeout = timeout };
        if (hasBody)
        {
            string body = BaseRequest.GetDataString(method, requestData ?? new BaseRequest());
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body)) { contentType = "application/json" };
        }
        request.SendWebRequest();
    }

    public bool IsDone()
    {
        return response != null || request.isDone;
    }

    // Null until IsDone. An answer without an error carries the content; otherwise Error says what went wrong.
    public WebResponse<T> GetResponse()
    {
        if (response != null || !request.isDone) { return response; }

        RawResponse<T> raw = null;
        try { raw = JsonConvert.DeserializeObject<RawResponse<T>>(request.downloadHandler.text ?? string.Empty); }
        catch (JsonException) { }

        if (raw == null) { response = new WebResponse<T>(request.responseCode, request.error ?? "invalid_response"); }
        else if (!string.IsNullOrEmpty(raw.error) || request.isNetworkError || request.isHttpError) { response = new WebResponse<T>(request.responseCode, raw.error ?? request.error, raw.error_description); }
        else { response = new WebResponse<T>(request.responseCode, raw.content, raw.message); }
        return response;
    }
}
