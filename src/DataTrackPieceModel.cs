/*
 * Holds track-piece rows and answers lookups by identifier, including whether a piece should be
 * shown to the user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DataTrackPieceModel
{
    public List<DataTrackPiece> data = new List<DataTrackPiece>();

    public DataTrackPieceModel()
    {
    }

    public DataTrackPieceModel(List<DataTrackPiece> data)
    {
        this.data = data;
    }

    /// <summary>
    /// Linear scan that returns the first row whose identifier matches exactly, skipping null rows,
    /// and returns null when nothing matches.
    /// </summary>
    public DataTrackPiece GetById(string identifier)
    {
        for (int i = 0; i < data.Count; i++)
        {
            var trackPieceData = data[i];
            if (trackPieceData == null)
            {
                continue;
            }

            if (trackPieceData.identifier.Equals(identifier))
            {
                return trackPieceData;
            }
        }

        return null;
    } 

    public bool IsVisibleToUser(string identifier)
    {
        // In the editor every piece counts as visible, even an unknown identifier.
        if (Constants.IS_EDITOR)
        {
            return true;
        }

        var trackPiece = GetById(identifier);

        // Outside the editor, an identifier with no matching row is treated as hidden.
        if (trackPiece == null)
        {
            return false;
        }

        return trackPiece.visibleForUser;
    }
}
