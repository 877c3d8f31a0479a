// Holds the game's data sheet and the player's save (DataManager.DataSheet / PlayerData): loads and saves them in
// persistentDataPath through IOUtil, falls back to the shipped data sheet and to a new player, and syncs both with
// the game server through WebRequest (the server copy of the save is merged with the local one).
using System;
using System.Collections;
using UnityEngine;

public class DataManager : Singleton<DataManager>
{
    private const string PLAYER_DATA_FILE = "playerdata";
    private const string DATA_SHEET_FILE = "datasheet";
    private const string PLAYER_DATA_ROUTE = "playerdata/";
    private const string DATA_SHEET_VERSION_ROUTE = "datasheet/version";
    private const string DATA_SHEET_DOWNLOAD_ROUTE = "datasheet/download";

    public static ParsedDataSheet DataSheet { get; private set; }
    public static PlayerData PlayerData { get; private set; }
    public static event Action OnUpdatedPlayerData;

    private string onlineDataSheetIdentifier = string.Empty;

    // The loaded data lives as long as the manager that loaded it.
    public override void OnDestroy()
    {
        base.OnDestroy();
        DataSheet = null;
        PlayerData = null;
    }

    #region Data sheet
    // The downloaded sheet in persistentDataPath is used when it is newer than the shipped one.
    public void LoadLocalDataSheet(Action<bool> callback)
    {
        IOUtil.LoadTextAsync(DATA_SHEET_FILE, string.Empty, savedText =>
        {
            TextAsset shipped = Resources.Load<TextAsset>(ParsedDataSheet.RESOURCE_PATH);
            ParsedDataSheet sheet = ParseDataSheet(shipped != null ? shipped.text : null);
            ParsedDataSheet saved = ParseDataSheet(savedText);
            if (saved != null && (sheet == null || saved.versionNumber > sheet.versionNumber)) { sheet = saved; }
            if (sheet != null) { DataSheet = sheet; }
            if (callback != null) { callback(sheet != null); }
        });
    }

    private static ParsedDataSheet ParseDataSheet(string json)
    {
        if (string.IsNullOrEmpty(json)) { return null; }
        try { return ParsedDataSheet.FromJson(json); }
        catch (Exception ex) { Debug.LogException(ex); return null; }
    }

    // Calls back with the server's version and identifier, or -1 and "" when it cannot be asked.
    public void RequestOnlineDataSheetVersion(Action<int, string> callback)
    {
        var request = new DatasheetVersionRequest { AppVersion = Application.version, DatasheetIdentifier = DataSheet != null ? DataSheet.identifier : string.Empty };
        StartCoroutine(Send<DatasheetVersionResponse>(DATA_SHEET_VERSION_ROUTE, request, response =>
        {
            bool ok = response != null;
            onlineDataSheetIdentifier = ok ? response.DatasheetIdentifier : string.Empty;
            if (callback != null) { callback(ok ? response.DatasheetVersion : -1, onlineDataSheetIdentifier); }
        }));
    }

    // The downloaded sheet replaces the current one, and is saved locally, only when its version is newer.
    public void RequestOnlineDataSheetDownload(Action<bool> callback)
    {
        var request = new SpecificDatasheetDownloadRequest { AppVersion = Application.version, Identifier = onlineDataSheetIdentifier };
        StartCoroutine(Send<StringResponse>(DATA_SHEET_DOWNLOAD_ROUTE, request, response =>
        {
            ParsedDataSheet sheet = response != null ? ParseDataSheet(response.data) : null;
            bool replaced = sheet != null && (DataSheet == null || sheet.versionNumber > DataSheet.versionNumber);
            if (replaced)
            {
                DataSheet = sheet;
                IOUtil.SaveText(response.data, DATA_SHEET_FILE);
            }
            if (callback != null) { callback(replaced); }
        }));
    }
    #endregion

    #region Player data
    public void LoadLocalPlayerData(Action<bool> callback)
    {
        IOUtil.LoadTextAsync(PLAYER_DATA_FILE, string.Empty, text =>
        {
            PlayerData loaded = ParsePlayerData(text) ?? NewPlayer();
            if (loaded != null) { SetPlayerData(loaded); PlayerAudioSettingApplier.UpdateAudioVolume(); }
            if (callback != null) { callback(loaded != null); }
        });
    }

    private static PlayerData ParsePlayerData(string json)
    {
        if (string.IsNullOrEmpty(json)) { return null; }
        try { return JsonUtility.FromJson<PlayerData>(json); }
        catch (Exception ex) { Debug.LogException(ex); return null; }
    }

    // A new player owns and uses the data sheet's first ride and character and has the starting currency.
    private static PlayerData NewPlayer()
    {
        if (DataSheet == null) { return null; }

        PlayerData player = new PlayerData();
        player.DeviceId = Guid.NewGuid().ToString("N");

        string character = DataSheet.Characters.First.identifier;
        string ride = DataSheet.Rides.First.identifier;
        player.CharacterUnlocks.playerCharacterUnlocks.Add(new PlayerCharacterUnlock { identifier = character });
        player.RideUnlocks.playerRideUnlocks.Add(new PlayerRideUnlock { identifier = ride });
        player.CharacterSkinSelections.mainSelectedSkin.identifier = character;
        player.RideSkinSelections.mainSelectedSkin.identifier = ride;

        int amount;
        if (DataSheet.Settings.TryGetInt("starting_gold", out amount)) { player.Currencies.currencyData.goldAmount = amount; }
        if (DataSheet.Settings.TryGetInt("starting_diamonds", out amount)) { player.Currencies.currencyData.diamondAmount = amount; }
        return player;
    }

    private static void SetPlayerData(PlayerData playerData)
    {
        PlayerData = playerData;
        if (OnUpdatedPlayerData != null) { OnUpdatedPlayerData(); }
    }

    public void SavePlayerDataLocally(bool asynchronously, Action<bool> callback)
    {
        if (PlayerData == null)
        {
            if (callback != null) { callback(false); }
            return;
        }

        string json = JsonUtility.ToJson(PlayerData);
        if (asynchronously)
        {
            IOUtil.Instance.SaveTextAsync(json, PLAYER_DATA_FILE, string.Empty, false, callback);
            return;
        }

        bool saved = IOUtil.SaveText(json, PLAYER_DATA_FILE);
        if (callback != null) { callback(saved); }
    }

    public void ResetAndSavePlayerDataLocally()
    {
        SetPlayerData(NewPlayer());
        SavePlayerDataLocally(false, null);
    }

    public void SyncOnlinePlayerData(Action<bool> callback)
    {
        StartCoroutine(SyncOnlinePlayerDataRoutine(callback));
    }

    // The server copy is the base for amounts (local changes since the last sync are added to it); the merge is
    // done on a copy of the local save, sent back, and only once the server has it does it become the local save.
    private IEnumerator SyncOnlinePlayerDataRoutine(Action<bool> callback)
    {
        if (PlayerData == null || string.IsNullOrEmpty(PlayerData.LoginToken))
        {
            if (callback != null) { callback(false); }
            yield break;
        }

        StringResponse serverCopy = null;
        bool received = false;
        yield return StartCoroutine(Send<StringResponse>(PLAYER_DATA_ROUTE, null, response => { serverCopy = response; received = response != null; }, HttpRequestMethod.GET));
        if (!received)
        {
            if (callback != null) { callback(false); }
            yield break;
        }

        PlayerData merged = ParsePlayerData(JsonUtility.ToJson(PlayerData));
        PlayerData server = ParsePlayerData(serverCopy.data);
        if (server != null) { Merge(merged, server); }
        else { ClearChangesSinceSync(merged); }

        bool stored = false;
        var update = new PlayerDataUpdateRequest { json = JsonUtility.ToJson(merged) };
        yield return StartCoroutine(Send<BoolResponse>(PLAYER_DATA_ROUTE, update, response => stored = response != null && response.data));
        if (!stored)
        {
            if (callback != null) { callback(false); }
            yield break;
        }

        // Written into the live object, so what listens to it (onValueChanged_PurchasedAnyIAP) stays attached.
        JsonUtility.FromJsonOverwrite(update.json, PlayerData);
        SetPlayerData(PlayerData);
        SavePlayerDataLocally(true, callback);
    }

    private static void Merge(PlayerData local, PlayerData server)
    {
        local.Currencies = PlayerCurrencyModel.Merge(local.Currencies, server.Currencies);
        local.CharacterUnlocks = PlayerCharacterUnlockModel.Merge(local.CharacterUnlocks, server.CharacterUnlocks);
        local.RideUnlocks = PlayerRideUnlockModel.Merge(local.RideUnlocks, server.RideUnlocks);
        local.CooldownTimes = PlayerCooldownTimesModel.Merge(local.CooldownTimes, server.CooldownTimes);
        local.Experience = PlayerExperienceModel.Merge(local.Experience, server.Experience);
        local.Powerups = PlayerPowerupModel.Merge(local.Powerups, server.Powerups);
        local.LevelScores = PlayerLevelScoresModel.Merge(local.LevelScores, server.LevelScores);
        local.SuperPrize = PlayerSuperPrizeModel.Merge(local.SuperPrize, server.SuperPrize);
        local.Packs = PlayerPackModel.Merge(local.Packs, server.Packs);
        local.WorldmapUnlocks = PlayerWorldmapUnlocksModel.Merge(local.WorldmapUnlocks, server.WorldmapUnlocks);
        local.DailyLogins = PlayerDailyLoginModel.Merge(local.DailyLogins, server.DailyLogins);
        local.Achievements = PlayerAchievementModel.Merge(local.Achievements, server.Achievements);
        local.PlayerStatistics = PlayerStatisticsModel.Merge(local.PlayerStatistics, server.PlayerStatistics);
        local.PlayerSuperHeroPowerupSelection = PlayerSuperHeroPowerupSelectionModel.Merge(local.PlayerSuperHeroPowerupSelection, server.PlayerSuperHeroPowerupSelection);
    }

    // With no server copy the whole local save is what the server gets, so nothing is pending any more.
    private static void ClearChangesSinceSync(PlayerData playerData)
    {
        playerData.Currencies.currencyData.diffGoldSinceUpdate = 0;
        playerData.Currencies.currencyData.diffDiamondsSinceUpdate = 0;
        foreach (PlayerPowerupData powerup in playerData.Powerups.data) { powerup.diffpowerupSinceUpdate = 0; }
    }
    #endregion

    // One request to the game server; the callback gets the content, or null when the request failed.
    private static IEnumerator Send<T>(string route, BaseRequest request, Action<T> callback, HttpRequestMethod method = HttpRequestMethod.POST) where T : class
    {
        var webRequest = new WebRequest<T>(route, method, request, true, 0);
        while (!webRequest.IsDone()) { yield return null; }

        WebResponse<T> response = webRequest.GetResponse();
        if (!string.IsNullOrEmpty(response.Error)) { Debug.LogWarning("DataManager: " + route + " failed: " + response.Error); }
        callback(string.IsNullOrEmpty(response.Error) ? response.content : null);
    }
}
