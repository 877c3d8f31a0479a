/*
 * Plain containers that hold server replies. Their list fields start as empty lists and
 * DatasheetVersion starts at -1, so an unassigned value reads as empty or -1 rather than null or
 * 0.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DailyChallengeDownloadRaceResponse
{
    public List<DailyChallengeRaceData> RaceData = new List<DailyChallengeRaceData>();
}

[Serializable]
public class DailyChallengeLastRankResponse
{
    public List<DailyChallengeLastRankData> lastRankDataList = new List<DailyChallengeLastRankData>();
}

[Serializable]
public class DailyChallengeScoreRanksResponse
{
    public DailyChallengeScoreRankResponse ownScore;
    public List<DailyChallengeScoreRankResponse> scores = new List<DailyChallengeScoreRankResponse>();
}
    
[Serializable]
public class DatasheetVersionResponse
{
    public int DatasheetVersion = -1;
    public string DatasheetIdentifier = string.Empty;
}

[Serializable]
public class GhostResponse
{
    public string JSONGhostData;
}
