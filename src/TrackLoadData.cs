/*
 * Keeps the pieces placed for a loaded track as a list, a count per piece source and a running
 * total; AddPiece and RemovePiece update all three together so they stay in step.
 */
using UnityEngine;

using System;


using Newtonsoft.Json;


using UnityEngine.UI;

using System.Timers;



using Newtonsoft.Json.Linq;

using System.Collections.Generic;

using Quaternion = UnityEngine.Quaternion;

using Random = UnityEngine.Random;

using Vector3 = UnityEngine.Vector3;

using System.Collections.Concurrent;

using Newtonsoft.Json.Serialization;

[System.Serializable]
public class TrackLoadData {

	public string levelName = null;

	public TrackFileLocation trackFileLocation;

	public Track trackData = null;

	public int totalBlockCounter = 0;

	public List<Piece> buildingBlocks = new List<Piece>();

	public Dictionary<string, int> buildingBlockCounter = new Dictionary<string, int>();

	public void AddPiece(Piece piece) {
		buildingBlocks.Add(piece);
		// A repeated source raises its existing count rather than adding a second key.
		if (buildingBlockCounter.ContainsKey(piece.Data.Source)) {
			buildingBlockCounter[piece.Data.Source]++;
		} else {
			buildingBlockCounter.Add(piece.Data.Source, 1);
		}

		totalBlockCounter++;
	}

	public void RemovePiece(Piece piece) {
		bool found = buildingBlocks.Remove(piece);

		// Counts change only when the list actually held the piece, so removing an absent piece
		// leaves every counter untouched.
		if (found) {
			// Decrementing first and dropping the key at zero keeps only sources with at least one
			// piece, e.g. a count of 1 becomes 0 and the key is removed.
			if ((--buildingBlockCounter[piece.Data.Source]) == 0) {
				buildingBlockCounter.Remove(piece.Data.Source);
			}
			totalBlockCounter--;
		}
	}
}
