/*
 * Wraps Unity's Resources loading calls so that each path is first prefixed with a folder chosen
 * by a ResourceType: no folder, a shared folder or an IP-specific folder. Every overload
 * (synchronous, asynchronous and load-all) builds its path through GetPrefixForResourceType and
 * passes the remaining arguments on unchanged.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public static class URResources
{
    public static Object Load(ResourceType type, string path)
        => Resources.Load(GetPrefixForResourceType(type) + path);

    public static T Load<T>(ResourceType type, string path) where T : Object
        => Resources.Load<T>(GetPrefixForResourceType(type) + path);

    public static Object Load(ResourceType type, string path, System.Type systemTypeInstance)
        => Resources.Load(GetPrefixForResourceType(type) + path, systemTypeInstance);

    public static ResourceRequest LoadAsync(ResourceType type, string path)
        => Resources.LoadAsync(GetPrefixForResourceType(type) + path);

    public static ResourceRequest LoadAsync<T>(ResourceType type, string path) where T : Object
        => Resources.LoadAsync<T>(GetPrefixForResourceType(type) + path);

    public static ResourceRequest LoadAsync(ResourceType type, string path, System.Type objectType)
        => Resources.LoadAsync(GetPrefixForResourceType(type) + path, objectType);

    public static T[] LoadAll<T>(ResourceType type, string path) where T : Object
        => Resources.LoadAll<T>(GetPrefixForResourceType(type) + path);

    public static string GetPrefixForResourceType(ResourceType type)
    {
        switch (type)
        {
            // default shares the NONE branch, so an unlisted ResourceType value loads from the
            // Resources root with no prefix; for example, SHARED with path "Icons/Coin" loads
            // "CommonResources/Icons/Coin".
            default:
            case ResourceType.NONE:
                return string.Empty;

            case ResourceType.SHARED:
                return "CommonResources/";

            case ResourceType.IP_SPECIFIC:
                return "IPSpecific/";
        }
    }
}
