/*
 * UploadFile ignores its name and bytes and immediately calls the callback with a result whose
 * error is set and whose url, and so PublicURL, is null.
 */
using JetBrains.Annotations;
using UnityEngine;

public static class DebugUpload 
{
    public struct Result
    {
        public ResultInternal Internal;
        
        public string PublicURL => Internal.url;

    }
    
    public struct ResultInternal
    {
        public int status;
        public string error;
        
        //NOT null if succesful
        public string url;
        public string id;
        public string ofn;
        public string ext;
        public string thumb;
    }

    public static void UploadFile(string UploadedFileName, byte[] data, UnityEngine.Events.UnityAction<Result> Callback)
    {
        // Invoked synchronously, before UploadFile returns.
        Callback.Invoke(new Result()
            {Internal = new ResultInternal() {error = "Debug upload only supported in dev builds"}});
    }
}
