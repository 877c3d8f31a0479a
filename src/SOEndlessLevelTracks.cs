// The game's endless-track list of a level (Resources/IPSpecific/Track Data/Endless/Endless_Level_<level>): pools of
// track names from easy to hard that the endless and daily modes chain.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SOEndlessLevelTracks : ScriptableObject
{
	[Serializable]
	public class Pool
	{
		public List<string> Tracks = new List<string>();
	}

	public List<Pool> Pools = new List<Pool>();

	/// <summary>
	/// count track names: the pools share the run in their order (easy first), each drawing its tracks in a random
	/// order, starting over once it has given all of them.
	/// </summary>
	public string[] GetPoolsTracksInRandomOrder(int count)
	{
		List<Pool> pools = Pools.FindAll(p => p != null && p.Tracks.Count > 0);
		string[] result = new string[count];
		if (pools.Count == 0)
			return result;
		List<string> bag = new List<string>();
		int current = -1;
		for (int i = 0; i < count; i++)
		{
			int pool = i * pools.Count / count;
			if (pool != current || bag.Count == 0)
			{
				current = pool;
				bag = new List<string>(pools[pool].Tracks);
			}
			int pick = UnityEngine.Random.Range(0, bag.Count);
			result[i] = bag[pick];
			bag.RemoveAt(pick);
		}
		return result;
	}
}
