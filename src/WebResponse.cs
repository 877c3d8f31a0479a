/// <summary>
/// Holds web call results: RawResponse mirrors a server body's fields, while WebResponse pairs an
/// HTTP status code with either content and a message or an error and its description.
/// </summary>
public class RawResponse<T> where T : class
{
    public string result;
    public string message;
    public T content;
    public string error;
    public string error_description;
}

public class WebResponse<T>
{
    public long responseCode;
    public string error;
    public string message;
    public string error_desc;

    public T content;
    /// <summary>
    /// Prefers error and falls back to error_desc when error is null or empty.
    /// </summary>
    public string Error => !string.IsNullOrEmpty(error) ? error : error_desc;

    public WebResponse(long responseCode, T content, string message)
    {
        this.responseCode = responseCode;
        this.content = content;
        this.message = message;
    }

    public WebResponse(long responseCode, string error, string error_desc = null)
    {
        this.responseCode = responseCode;
        this.error = error;
        this.error_desc = error_desc;
    }
}
