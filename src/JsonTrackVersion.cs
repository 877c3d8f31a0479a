/*
 * Serializable class holding a single integer track version.
 */
using System;

[Serializable]
public class JsonTrackVersion
{
	public int trackVersion;
}
