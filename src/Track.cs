// The game's track file: the placed pieces of a level. Levels of the game are text assets under
// Resources/IPSpecific/Track Data/Levels/<name>; tracks the player built are files <name>.txt in the "Tracks"
// folder of the persistent data path, read and written through IOUtil.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Track : JsonTrackVersion
{
	public const int CurrentVersion = 1;
	public const string InternalPath = "Track Data/Levels/";
	public const string LocalSubPath = "Tracks";

	/// <summary>
	/// The world (from 1) the track was built in.
	/// </summary>
	public int WorldIndex = 1;

	public List<PieceData> Blocks = new List<PieceData>();

	/// <summary>
	/// The file's text, or null when there is no such track.
	/// </summary>
	public static string LoadJson(string name, TrackFileLocation location)
	{
		if (location == TrackFileLocation.LocalFolder)
			return IOUtil.LoadText(name, LocalSubPath);
		TextAsset asset = URResources.Load<TextAsset>(ResourceType.IP_SPECIFIC, InternalPath + name);
		return asset != null ? asset.text : null;
	}

	/// <summary>
	/// Loads the track over frames and hands it to onLoaded: null when it is missing or unreadable.
	/// </summary>
	public static IEnumerator LoadASyncRoutine(string name, TrackFileLocation location, Action<Track> onLoaded)
	{
		string json = null;
		if (location == TrackFileLocation.LocalFolder)
		{
			bool done = false;
			IOUtil.LoadTextAsync(name, LocalSubPath, text => { json = text; done = true; });
			while (!done)
				yield return null;
		}
		else
		{
			ResourceRequest request = URResources.LoadAsync<TextAsset>(ResourceType.IP_SPECIFIC, InternalPath + name);
			while (!request.isDone)
				yield return null;
			TextAsset asset = request.asset as TextAsset;
			json = asset != null ? asset.text : null;
		}
		onLoaded(Parse(json, name));
	}

	static Track Parse(string json, string name)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			Track track = JsonUtility.FromJson<Track>(json);
			if (track.trackVersion > CurrentVersion)
				Debug.LogWarning("Track " + name + " has version " + track.trackVersion + ", newer than " + CurrentVersion);
			return track;
		}
		catch (Exception e)
		{
			Debug.LogError("Track " + name + " cannot be read: " + e.Message);
			return null;
		}
	}

	public void SaveAs(string name)
	{
		trackVersion = CurrentVersion;
		IOUtil.SaveText(JsonUtility.ToJson(this, true), name, LocalSubPath);
	}

	/// <summary>
	/// Renames a local track; false when it does not exist or the new name is taken.
	/// </summary>
	public static bool RenameFile(string name, string newName)
	{
		return IOUtil.RenameFile(name, newName, LocalSubPath, false);
	}

	public static List<string> GetAllLocalTrackNames()
	{
		return new List<string>(IOUtil.GetFilesIn(LocalSubPath, ".txt", false));
	}
}
