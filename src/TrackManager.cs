/*
 * Loads a list of track descriptions into one container object per track by spawning each piece's
 * prefab in coroutines, then rebuilding, static-batching and lifting every container, and caches
 * start, checkpoint and finish transforms under keys built from container index and piece ID. In
 * the two daily modes the loaded containers are then laid end to end. The time mode chains every
 * track once behind a spawned start piece. Endless mode keeps two active containers and swaps
 * tracks in from an index order as the player crosses halfway points, moving the background camera
 * by interpolated cumulative track heights. Editor calls spawn, delete, clear and save pieces
 * against the first track. A load started through LoadAllASync must finish before the initialize
 * routines, the update methods or the start and checkpoint queries run, because they all read
 * trackContainers, tracks and the checkpoint caches it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;

/// <summary>
/// tracks, trackContainers and each track's buildingBlocks list share one index scheme: container i
/// holds the pieces of tracks[i], and most editor calls act only on index 0.
/// </summary>
public class TrackManager : SingleSceneSingleton<TrackManager>
{
    [SerializeField]
    private int endlessPoolSize = 256;
    [SerializeField]
    private int endlessRepeatQueueSize = 3;
    [SerializeField]
    private float endlessStartingHeight = 50f;

    /// <summary>
    /// Indexed by the selected world index minus one; an index past the end falls back to entry 0.
    /// </summary>
    [SerializeField]
    private List<TrackSegmentSet> segmentSets;

    /// <summary>
    /// Replaced by reference in LoadAllASync, so the caller's list and this field are the same
    /// object afterwards.
    /// </summary>
    private List<TrackLoadData> tracks = new List<TrackLoadData>();
    [HideInInspector]
    public LevelEditorTableViewHandler LevelEditorTableViewHandler;

    /// <summary>
    /// Checkpoint caches are keyed by "containerIndex-pieceID", with the empty string reserved for
    /// the start line.
    /// </summary>
    private Dictionary<string, Vector3> cachedCheckpointPositions = new Dictionary<string, Vector3>();
    private Dictionary<string, Quaternion> cachedCheckpointRotations = new Dictionary<string, Quaternion>();
    private List<CheckPoint> cachedCheckpoints = new List<CheckPoint>();
    /// <summary>
    /// Keyed by resource path; a null value marks a load that another coroutine has started but not
    /// finished. Cleared once a full load ends.
    /// </summary>
    private Dictionary<string, Piece> cachedPiecePrefabs = new Dictionary<string, Piece>();

    private GameController GameController
    {
        get { return Singleton<GameController>.Instance; }
    }

    private ParsedDataSheet DataSheet
    {
        get { return GameController.DataSheet; }
    }

    private DailyChallengeController DailyChallengeController
    {
        get { return Singleton<DailyChallengeController>.Instance; }
    }

    [HideInInspector]
    public TrackContainer[] trackContainers;

    /// <summary>
    /// Static, so an order inserted before a scene's TrackManager exists still counts;
    /// InitializeEndlessModeRoutine consumes it and sets this back to false.
    /// </summary>
    private static bool hasInsertedEndlessIndexOrder = false;
    /// <summary>
    /// Maps a running endless index, taken modulo its length, to an index into tracks and
    /// trackContainers.
    /// </summary>
    public static int[] EndlessIndexOrder { get; private set; }
    /// <summary>
    /// Cumulative heightDelta along EndlessIndexOrder: entry i is the height gathered before order
    /// position i, and the last entry is one full pass.
    /// </summary>
    private float[] endlessOffsets;

    private TrackPiece endlessStartPiece;

    /// <summary>
    /// Containers whose load routine has not finished; LoadAllTracksRoutine waits until it is
    /// empty.
    /// </summary>
    private List<TrackContainer> loadingTrackContainers;

    /// <summary>
    /// In endless mode two slots chosen by index parity; in time mode one slot per track.
    /// </summary>
    private TrackContainer[] activeTrackContainers;

    private TrackPiece timeTrialStartPiece;

    [SerializeField]
    private float timeTrialStartingHeight = 100f;
    private float[] timeTrialOffsets;

    /// <summary>
    /// Filled with the identity order 0..trackSize-1, so tracks are played in load order.
    /// </summary>
    public int[] timeTrialIndexOrder;

    protected override void Awake()
    {
        // Registers this component as the scene's singleton instance.
        SetInstance(this);
    }

    public void Delete()
    {
        // Persistent pieces can't be deleted; the selection is left untouched.
        if (Piece.Selected.Persistent)
            return;

        // The piece is unregistered from the first track's counters before it is destroyed, so
        // block counts stay in step.
        tracks[0].RemovePiece(Piece.Selected);
        Piece.DeleteSelected();
    }

    public void Clear()
    {
        // Walks from the end and destroys only non-persistent blocks, then hides the manipulator.
        for (int i = Piece.Blocks.Count - 1; i >= 0; i--)
        {
            if (!Piece.Blocks[i].Persistent)
                Destroy(Piece.Blocks[i].gameObject);
        }
        SingleSceneSingleton<Manipulator>.Instance.Hide();
    }

    public void ResetTrackManager()
    {
        // We destroy all blocks.
        for (int i = 0; i < Piece.Blocks.Count; i++)
        {
            // Unlike Clear, persistent blocks are destroyed too, and the list is emptied right
            // away instead of waiting for the destroyed objects.
            Destroy(Piece.Blocks[i].gameObject);
        }

        // We remove the blocks from the list.
        Piece.Blocks.Clear();
    }

    public Coroutine LoadASync(TrackLoadData track)
    {
        // Wraps a single track in a one-element list and runs the same multi-track load.
        return LoadAllASync(new List<TrackLoadData>() { track });
    }

    public Coroutine LoadAllASync(List<TrackLoadData> tracks)
    {
        // All later methods read this list, so it stays in use until the next load replaces it.
        this.tracks = tracks;
        return StartCoroutine(LoadAllTracksRoutine());
    }

    public int GetBuildingBlockUsedAmount(string source)
    {
        // Sums the per-track count for one piece source; tracks without that key add nothing, so
        // an unknown source gives 0.
        int amount = 0;

        for (int i = 0; i < tracks.Count; i++)
        {
            int blocks = 0;
            if (tracks[i].buildingBlockCounter.TryGetValue(source, out blocks))
            {
                amount += blocks;
            }
        }

        return amount;
    }

    public int GetTotalBlocksUsed()
    {
        int amount = 0;
        for (int i = 0; i < tracks.Count; i++)
        {
            amount += tracks[i].totalBlockCounter;
        }

        return amount;
    }

    private IEnumerator LoadAllTracksRoutine()
    {
        // Containers are all created before any load starts, so container i exists for track i
        // even while earlier tracks are still loading.
        trackContainers = new TrackContainer[tracks.Count];
        for (int i = 0; i < tracks.Count; i++)
        {
            GameObject containerObject = new GameObject();
            trackContainers[i] = containerObject.AddComponent<TrackContainer>();
        }

        loadingTrackContainers = new List<TrackContainer>(tracks.Count);
        // The daily modes each spawn their own start piece, which the initialize routines later
        // use as the anchor for the first container.
        if (GameController.GameMode == GameMode.DailyChallenge)
        {
            endlessStartPiece = SpawnEndlessStartPiece();
        }
        else if (GameController.GameMode == GameMode.DailyScoreChallenge)
        {
            timeTrialStartPiece = SpawnTimeTrialStartPiece();
        }

        for (int i = 0; i < tracks.Count; i++)
        {
            loadingTrackContainers.Add(trackContainers[i]);
            // The last flag is true only for the final track; in DailyScoreChallenge it lets that
            // track keep its Finish piece.
            StartCoroutine(LoadSingleTrackRoutine(tracks[i], trackContainers[i], tracks.Count - 1 == i));

            // Loads are started 0.1 s apart instead of all in one frame, and run concurrently
            // after that.
            yield return CoroutineUtil.WaitForSeconds(0.1f);
        }

        // Each single-track routine removes its container when done, so this loop ends once every
        // track has finished.
        while (loadingTrackContainers.Count > 0)
        {
            yield return null;
        }

        // The prefab cache is dropped after loading, so a later load fetches prefabs again; unused
        // assets are then unloaded and a collection forced.
        cachedPiecePrefabs.Clear();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    private IEnumerator LoadSingleTrackRoutine(TrackLoadData currentTrack, TrackContainer currentContainer, bool lastTrack)
    {
        // Cleared so the wait loop below can tell when the load callback has delivered data.
        currentTrack.trackData = null;
        StartCoroutine(Track.LoadASyncRoutine(currentTrack.levelName, currentTrack.trackFileLocation, (trackData) =>
        {
            currentTrack.trackData = trackData;
            // A track that loads as null is replaced by the TEMPLATE track from the internal
            // folder.
            if (currentTrack.trackData == null)
            {
                StartCoroutine(Track.LoadASyncRoutine("TEMPLATE", TrackFileLocation.InternalFolder, (templateTrackData) =>
                {
                    currentTrack.trackData = templateTrackData;
                }));
            }
        }));

        while (currentTrack.trackData == null)
        {
            yield return null;
        }

        // Every block's spawn routine is started at once so they can share prefab loads through
        // the cache; they are then awaited in order.
        Coroutine[] buildingRoutines = new Coroutine[currentTrack.trackData.Blocks.Count];
        for (int i = 0; i < currentTrack.trackData.Blocks.Count; i++)
        {
            buildingRoutines[i] = StartCoroutine(SpawnBuildingBlockRoutine(currentTrack, currentTrack.trackData.Blocks[i], currentContainer, lastTrack));
        }

        for (int i = 0; i < buildingRoutines.Length; i++)
        {
            yield return buildingRoutines[i];
        }

        // One extra frame passes after all spawns before neighbours are linked.
        yield return null;

        // Initializing neighbours.
        InitializeNeighbors(currentTrack.buildingBlocks);

        // We initialize the blocks.
        float threshold = 0.05f;
        // Rebuilds are time-sliced: real time spent rebuilding is summed and the routine yields
        // once it passes 0.05 s. With 0.02 s per rebuild it yields after the third piece, at 0.06
        // s, then starts counting again.
        float waitTime = 0f;
        int rebuildCounter = 0;
        int nrOfBlocks = currentTrack.buildingBlocks.Count;
        for (int i = 0; i < nrOfBlocks; i++)
        {
            Piece piece = currentTrack.buildingBlocks[i];

            if (piece != null)
            {
                float timeBeforeRebuild = Time.realtimeSinceStartup;

                piece.Rebuild();

                float timeSpendRebuilding = Time.realtimeSinceStartup - timeBeforeRebuild;

                waitTime += timeSpendRebuilding;
                rebuildCounter += 1;

                if (waitTime > threshold)
                {
                    if (GameController.debugMessagesActive)
                        Debug.Log("waitTime (" + waitTime + "s) over treshold (" + threshold + "s) after " + rebuildCounter + " pieces");

                    waitTime = 0f;
                    rebuildCounter = 0;
                    yield return null;
                }
            }
        }

        // We batch the blocks.
        Batch(currentTrack.buildingBlocks, currentContainer.gameObject);
        // Bounds are recomputed after batching and before the placement below, which reads
        // Bounds.min.
        currentContainer.RecalculateBounds();

        currentContainer.name = currentTrack.levelName;
        // In the editor the container and the editor camera are both raised by the editor bounds'
        // centre height. Elsewhere the container is lifted so its lowest point sits at y 0; a
        // min.y of -12 moves it up by 12.
        if (SingleSceneSingleton<LevelManager>.Instance.IsLevelEditor)
        {
            currentContainer.transform.Translate(Vector3.up * SingleSceneSingleton<LevelEditorBounds>.Instance.Bounds.center.y);
            SingleSceneSingleton<LevelEditorCamera>.Instance.transform.Translate(Vector3.up * SingleSceneSingleton<LevelEditorBounds>.Instance.Bounds.center.y);
        }
        else
        {
            currentContainer.transform.Translate(Vector3.up * -currentContainer.Bounds.min.y);
        }

        // Checkpoints are cached here with the container's current Index; the initialize routines
        // cache them again after assigning indices.
        CacheCheckPoints(currentTrack, currentContainer);

        // Removing the container signals LoadAllTracksRoutine that this track is finished.
        loadingTrackContainers.Remove(currentContainer);
    }

    /// <summary>
    /// Resolves each track piece's two neighbour IDs to spawned pieces by linear search; IDs with
    /// no match leave that neighbour null, and non-track pieces are skipped.
    /// </summary>
    private void InitializeNeighbors(List<Piece> blocks)
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            TrackPiece piece = blocks[i] as TrackPiece;
            if (piece != null)
            {
                piece.Neighbors[0] = FindByID(blocks, piece.Data.Neighbors[0]) as TrackPiece;
                piece.Neighbors[1] = FindByID(blocks, piece.Data.Neighbors[1]) as TrackPiece;
            }
        }
    }

    /// <summary>
    /// Only pieces whose GameObject is marked static are combined under root; null entries are
    /// skipped.
    /// </summary>
    private void Batch(List<Piece> blocks, GameObject root)
    {
        List<GameObject> gameObjects = new List<GameObject>();
        for (int i = 0, length = blocks.Count; i < length; i++)
        {
            if (blocks[i] == null)
                continue;

            GameObject blockObject = blocks[i].gameObject;

            if (blockObject.isStatic)
            {
                gameObjects.Add(blockObject);
            }
        }

        StaticBatchingUtility.Combine(gameObjects.ToArray(), root);
    }

    /// <summary>
    /// Returns the first non-null block whose data ID matches, or null if none does.
    /// </summary>
    private static Piece FindByID(List<Piece> blocks, string id)
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            if (blocks[i] != null && blocks[i].Data.ID == id)
            {
                return blocks[i];
            }
        }

        return null;
    }

    public void InsertEndlessIndexOrder(int[] newEndlessPoolOrder)
    {
        // The next InitializeEndlessModeRoutine uses this order as given instead of generating
        // one.
        EndlessIndexOrder = newEndlessPoolOrder;
        hasInsertedEndlessIndexOrder = true;
    }

    public void ClearEndlessIndexOrder()
    {
        EndlessIndexOrder = null;
        hasInsertedEndlessIndexOrder = false;
    }

    /// <summary>
    /// Sets up the time mode: builds an identity order and cumulative heights, then chains every
    /// track's container behind the time trial start piece so each entry node meets the previous
    /// exit node.
    /// </summary>
    public IEnumerator InitializeTimeModeRoutine()
    {
        // The track count comes from the daily challenge league, and the arrays below are sized by
        // it, while the placement loop further down covers every loaded container.
        int trackSize = Singleton<DailyChallengeController>.Instance.league.GetTrackSize();
        activeTrackContainers = new TrackContainer[trackSize];
        
        timeTrialIndexOrder = new int[trackSize];

        for (int i = 0; i < trackSize; i++)
        {
            timeTrialIndexOrder[i] = i;
        }

        // Clears any inserted endless order so it isn't used by a later endless start.
        hasInsertedEndlessIndexOrder = false;

        GameController.ResetRandomSeed();

        timeTrialOffsets = new float[trackSize + 1];
        // Cumulative heights: with heightDelta values 5 and 8 the offsets become 0, 5 and 13.
        timeTrialOffsets[0] = 0f;
        for (int i = 0; i < trackSize; i++)
        {
            timeTrialOffsets[i + 1] = timeTrialOffsets[i] + trackContainers[timeTrialIndexOrder[i]].heightDelta;
        }

        // Only the first container stays active; the others are switched off one per frame.
        for (int i = 0; i < tracks.Count; i++)
        {
            trackContainers[i].gameObject.SetActive(i < 1);
            yield return null;
        }

        // The first container is placed so that its entry node Nodes[0] lands on the start piece's
        // exit node Nodes[1], raised by timeTrialStartingHeight.
        trackContainers[0].transform.position = timeTrialStartPiece.Nodes[1] - trackContainers[0].Nodes[0] + new Vector3(0, timeTrialStartingHeight, 0);
        activeTrackContainers[0] = trackContainers[0];
        trackContainers[0].Index = 0;

        CacheCheckPoints(tracks[0], trackContainers[0]);

        // Each later container is activated and moved so its local entry node lands on the
        // previous container's exit node in world space; only position is set, rotation and scale
        // are left as they are.
        for (int i = 1; i < trackContainers.Length; i++)
        {
            TrackContainer last = trackContainers[i - 1];
            TrackContainer current = trackContainers[i];

            current.Index = i;

            activeTrackContainers[i] = current;
            activeTrackContainers[i].gameObject.SetActive(true);
            Vector3 parentPoint = last.transform.localToWorldMatrix.MultiplyPoint3x4(last.Nodes[1]);
            current.transform.position = parentPoint - current.Nodes[0];

            // Checkpoints are cached again now that Index is set, so keys become "i-ID" and are
            // distinct per container. The daily modes don't clear the caches, so entries from all
            // containers accumulate.
            CacheCheckPoints(tracks[i], current);
        }
    }

    public IEnumerator InitializeEndlessModeRoutine()
    {
        // Endless mode only ever shows two containers, chosen by the parity of their running
        // index.
        activeTrackContainers = new TrackContainer[2];

        if (!hasInsertedEndlessIndexOrder)
        {
            EndlessIndexOrder = new int[endlessPoolSize];
            int tracksLength = Mathf.Min(tracks.Count, endlessPoolSize);
            // The queue holds fewer tracks than there are, so a draw can always be taken.
            int repeatQueueSize = Mathf.Min(endlessRepeatQueueSize, tracks.Count - 1);
            int startIndex = tracksLength - repeatQueueSize;
            Queue<int> repeatQueue = new Queue<int>(repeatQueueSize);

            // The pool opens with every track once, in load order. Only the last
            // repeatQueueSize of them seed the queue that blocks early repeats.
            for (int i = 0; i < tracksLength; i++)
            {
                EndlessIndexOrder[i] = i;
                if (i >= startIndex)
                    repeatQueue.Enqueue(i);
            }

            // Random filling starts right after the opening run of every track.
            int counter = tracksLength;
            int next = 0;
            // The global random state is seeded from a new GUID so each generated order differs;
            // GameController.ResetRandomSeed is called once the order is built.
            UnityEngine.Random.InitState(Guid.NewGuid().GetHashCode());
            // Tracks are drawn at random for the rest of the pool, but a draw still held in
            // repeatQueue is rejected, so no track recurs within repeatQueueSize consecutive
            // entries. With 5 tracks and a queue of 3, the opening entries are 0..4,
            // the queue then holds 2, 3 and 4, and the next entry can only be 0 or 1.
            while (counter < endlessPoolSize)
            {
                // Integer Range excludes its upper bound, so draws run from 0 to tracks.Count - 1.
                next = UnityEngine.Random.Range(0, tracks.Count);
                if (repeatQueue.Contains(next))
                    continue;

                // A single track has an empty queue and follows itself.
                if (repeatQueue.Count > 0)
                {
                    repeatQueue.Dequeue();
                    repeatQueue.Enqueue(next);
                }
                EndlessIndexOrder[counter] = next;
                counter++;
            }
        }

        // Cleared whether the order was inserted or generated, so the next start generates a new
        // one unless another order is inserted first.
        hasInsertedEndlessIndexOrder = false;

        GameController.ResetRandomSeed();

        // Same cumulative scheme as the time mode, but over the whole endless order, with one
        // extra entry for the full pass.
        endlessOffsets = new float[EndlessIndexOrder.Length + 1];
        endlessOffsets[0] = 0f;
        for (int i = 0; i < EndlessIndexOrder.Length; i++)
        {
            endlessOffsets[i + 1] = endlessOffsets[i] + trackContainers[EndlessIndexOrder[i]].heightDelta;
        }

        for (int i = 0; i < tracks.Count; i++)
        {
            trackContainers[i].gameObject.SetActive(i < 1);
            yield return null;
        }

        // Only the first container is placed now; later ones are attached on demand in
        // EndlessUpdate. IsHalfWay false marks it as not yet past its midpoint.
        trackContainers[0].transform.position = endlessStartPiece.Nodes[1] - trackContainers[0].Nodes[0] + new Vector3(0, endlessStartingHeight, 0);
        trackContainers[0].Index = 0;
        trackContainers[0].IsHalfWay = false;
        activeTrackContainers[0] = trackContainers[0];
    }

    /// <summary>
    /// For each active container where CheckHalfWay reports the player and half lies in [0, 1), the
    /// background is set between that container's two cumulative heights; a later container in the
    /// array overwrites an earlier one in the same call.
    /// </summary>
    public void TimeTrialUpdate(Vector3 worldPos)
    {
        for (int i = 0; i < activeTrackContainers.Length; i++)
        {
            TrackContainer trackContainer = activeTrackContainers[i];
            float half;

            if (!trackContainer.CheckHalfWay(worldPos, out half)) continue;

            if (half < 0 || half >= 1f)
                continue;
            
            float offset = Mathf.Lerp(timeTrialOffsets[trackContainer.Index], timeTrialOffsets[trackContainer.Index + 1], half);
            SingleSceneSingleton<BackgroundCamera>.Instance.Offset = Vector3.up * offset;
        }
    }

    /// <summary>
    /// Does nothing until InitializeEndlessModeRoutine has created the active slots.
    /// </summary>
    public void EndlessUpdate(Vector3 worldPos)
    {
        if (activeTrackContainers == null) return;

        for (int i = 0; i < activeTrackContainers.Length; i++)
        {
            TrackContainer trackContainer = activeTrackContainers[i];
            if (trackContainer == null) continue;
            float half;

            if (trackContainer.CheckHalfWay(worldPos, out half))
            {
                // A container not yet past halfway asks for its predecessor, one past halfway for
                // its successor; index -1 before the first track is ignored.
                int newIndex = trackContainer.Index + (!trackContainer.IsHalfWay ? -1 : 1);
                if (newIndex < 0)
                    continue;

                // Even indices use slot 0 and odd ones slot 1, so the neighbour always takes the
                // slot the current container isn't in. Index 5 goes to slot 1 and shows track
                // EndlessIndexOrder[5 % length].
                int containerIndex = newIndex % 2;
                int trackIndex = EndlessIndexOrder[newIndex % EndlessIndexOrder.Length];
                // Going forward, the new container's entry node 0 is attached to this container's
                // exit node 1; going back, its exit node is attached to this container's entry
                // node.
                int sourceNode = !trackContainer.IsHalfWay ? 0 : 1;
                int targetNode = trackContainer.IsHalfWay ? 0 : 1;

                // The slot's old container is switched off only when a different track is needed;
                // the same track is kept active and just moved.
                if (activeTrackContainers[containerIndex] != trackContainers[trackIndex])
                {
                    if (activeTrackContainers[containerIndex])
                    {
                        activeTrackContainers[containerIndex].gameObject.SetActive(false);
                    }

                    activeTrackContainers[containerIndex] = trackContainers[trackIndex];
                    activeTrackContainers[containerIndex].gameObject.SetActive(true);
                }

                // We reset the track.
                ResetTrack(tracks[trackIndex]);

                // The source node is turned into world space, and the neighbour is moved so its
                // local target node lands on that point.
                Vector3 parentPoint = trackContainer.transform.localToWorldMatrix.MultiplyPoint3x4(trackContainer.Nodes[sourceNode]);
                activeTrackContainers[containerIndex].transform.position = parentPoint - activeTrackContainers[containerIndex].Nodes[targetNode];
                activeTrackContainers[containerIndex].Index = newIndex;
                // The neighbour gets the opposite halfway flag from the container that placed it.
                activeTrackContainers[containerIndex].IsHalfWay = !trackContainer.IsHalfWay;
            }

            // The backdrop only moves while half is within [0, 1) for a container. It interpolates
            // between that container's two cumulative heights, so at half 0.5 of a track running
            // from 10 to 30 the offset is 20. Past the order's end the heights wrap with the
            // order, each full pass adding the order's total height.
            if (half >= 0 && half < 1f)
            {
                // Integer division counts full passes: with an order of 256 and Index 300, one
                // pass adds endlessOffsets[256] and position 44 gives the interpolated part.
                int length = endlessOffsets.Length - 1, index = trackContainer.Index % length;
                float offset = trackContainer.Index / length * endlessOffsets[length] + Mathf.Lerp(endlessOffsets[index], endlessOffsets[index + 1], half);
                SingleSceneSingleton<BackgroundCamera>.Instance.Offset = Vector3.up * offset;
            }
        }
    }

    /// <summary>
    /// In the daily modes with active slots, only the active containers' bounds are tested;
    /// otherwise every loaded container is.
    /// </summary>
    public bool CheckPlayerInsideBounds(Vector3 worldPos)
    {
        if ((GameController.GameMode == GameMode.DailyChallenge || GameController.GameMode == GameMode.DailyScoreChallenge) && activeTrackContainers != null)
        {
            for (int i = 0; i < activeTrackContainers.Length; i++)
            {
                TrackContainer trackContainer = activeTrackContainers[i];
                if (trackContainer == null) continue;

                if (trackContainer.Bounds.Contains(worldPos))
                {
                    return true;
                }
            }

            return false;
        }
        else
        {
            for (int i = 0; i < trackContainers.Length; i++)
            {
                TrackContainer trackContainer = trackContainers[i];
                if (trackContainer == null) continue;

                if (trackContainer.Bounds.Contains(worldPos))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Writes every track back to storage under its level name, stamped with the player's selected
    /// world index.
    /// </summary>
    public void Save()
    {
        for (int i = 0; i < tracks.Count; i++)
        {
            // The length check throws before anything is written when the two arrays differ.
            if (tracks.Count != trackContainers.Length)
            {
                throw new Exception("tracks and trackContainers not of the same length. amount of tracks: " + tracks.Count + ", amount of trackContainers: " + trackContainers.Length);
            }

            TrackLoadData track = tracks[i];
            TrackContainer trackContainer = trackContainers[i];

            // Each track's block list is rebuilt from Piece.Blocks, so every track receives all
            // blocks currently in the scene, not only its own.
            track.trackData.Blocks.Clear();

            // We save all pieces.
            for (int j = 0; j < Piece.Blocks.Count; j++)
            {
                track.trackData.Blocks.Add(Piece.Blocks[j].Data);
            }

            // A track loaded from the template is given a fresh local name so the template file
            // itself isn't overwritten.
            if (track.levelName == "TEMPLATE")
            {
                track.levelName = GetNewLocalTrackName();
            }

            track.trackData.WorldIndex = GameController.PlayerData.SelectedWorldIndex;
            track.trackData.SaveAs(track.levelName);
        }
    }

    /// <summary>
    /// Builds the next free "local_N" name from the existing local track names.
    /// </summary>
    private string GetNewLocalTrackName()
    {
        List<string> currentLocalTrackNames = Track.GetAllLocalTrackNames();
        // Shorter names first, so "local_10" sorts after "local_9".
        currentLocalTrackNames.Sort((a, b) => a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b));

        // With no local tracks, a "local_0" entry is added, so the result is "local_1".
        if (currentLocalTrackNames.Count == 0)
        {
            currentLocalTrackNames.Add("local_0");
        }

        string highest = currentLocalTrackNames[currentLocalTrackNames.Count - 1];
        // Substring(6) drops the six-character "local_" prefix. For local_0, local_9 and local_10,
        // the highest is local_10 and the result is local_11.
        string numberPart = highest.Substring(6);
        int lastIndex = -1;

        // A number that doesn't parse, or -1, gives "local_0".
        if (!int.TryParse(numberPart, out lastIndex) || lastIndex == -1)
        {
            return "local_0";
        }
        else
        {
            return "local_" + (1 + lastIndex);
        }
    }

    /// <summary>
    /// Spawns one piece of a track under its container. The first routine to ask for a prefab path
    /// loads it, while others wait on the cache. Missing prefabs are retried in an Old folder and
    /// finally replaced by an empty placeholder. In the daily modes Start and Finish pieces only
    /// set the container's entry and exit nodes instead of being spawned.
    /// </summary>
    public IEnumerator SpawnBuildingBlockRoutine(TrackLoadData track, PieceData pieceData, TrackContainer container = null, bool lastBlock = false)
    {
        string pieceLocation = "Track Data/Pieces/" + pieceData.Source;
        Piece loadedPiece = null;

        // If we don't have the piece in cache, add it.
        if (!cachedPiecePrefabs.ContainsKey(pieceLocation))
        {
            // A null entry is stored before the asynchronous load, so concurrent routines for the
            // same path wait instead of loading it again.
            cachedPiecePrefabs.Add(pieceLocation, null);
            if (!string.IsNullOrEmpty(pieceData.Source))
            {
                ResourceRequest request = URResources.LoadAsync<Piece>(ResourceType.IP_SPECIFIC, "Track Data/Pieces/" + pieceData.Source);
                while (!request.isDone)
                {
                    yield return null;
                }

                loadedPiece = request.asset as Piece;

                if (loadedPiece == null)
                {
                    if (GameController.debugMessagesActive)
                        Debug.LogError("TrackPiece \"" + pieceData.Source + "\" not found. Looking in old folder");

                    request = URResources.LoadAsync<Piece>(ResourceType.IP_SPECIFIC, "Track Data/Pieces/Old/" + pieceData.Source);
                    while (!request.isDone)
                    {
                        yield return null;
                    }

                    loadedPiece = request.asset as Piece;

                    if (loadedPiece == null)
                    {
                        Debug.LogError("TrackPiece \"" + pieceData.Source + "\" not found in old folder.");
                        loadedPiece = CreateEmptyPiece();
                    }
                }
            }
            else
            {
                // We create a placeholder piece if we lack a source.
                loadedPiece = CreateEmptyPiece();
            }

            // Storing the result, placeholder included, releases every routine waiting on this
            // path.
            cachedPiecePrefabs[pieceLocation] = loadedPiece;
        }
        else
        {
            // Waiting routines poll the cache once per frame until the loading routine stores a
            // prefab.
            while (loadedPiece == null)
            {
                cachedPiecePrefabs.TryGetValue(pieceLocation, out loadedPiece);
                yield return null;
            }
        }

        // Start, Finish and Diamond are matched on the prefab's name, not on pieceData.Source.
        string source = loadedPiece.name;

        // We don't want any placeholder pieces in our pieces.
        if (loadedPiece.gameObject.name == "UnknownPiece")
        {
            // The placeholder object itself is added to the track without being instantiated or
            // parented.
            track.buildingBlocks.Add(loadedPiece);
            yield break;
        }

        // If the pieces are "Start" and "Finish" and we are in daily challenge, we dont spawn them.
        if (GameController.GameMode == GameMode.DailyChallenge)
        {
            if (source == "Start")
            {
                // The container's entry node is the Start piece's exit node offset by the piece's
                // position, so the next track can attach there.
                container.Nodes[0] = pieceData.Position + ((loadedPiece as TrackPiece).Nodes[1]);
                yield break;
            }
            else if (source == "Finish")
            {
                // The container's exit node is the Finish piece's entry node offset by the piece's
                // position.
                container.Nodes[1] = pieceData.Position + ((loadedPiece as TrackPiece).Nodes[0]);
                yield break;
            }
        }
        else if (GameController.GameMode == GameMode.DailyScoreChallenge)
        {
            if (source == "Start")
            {
                container.Nodes[0] = pieceData.Position + ((loadedPiece as TrackPiece).Nodes[1]);
                yield break;
            }
            if (source == "Finish")
            {
                // In DailyScoreChallenge only the last track's Finish piece is spawned; earlier
                // ones just set the exit node.
                if (!lastBlock)
                {
                    container.Nodes[1] = pieceData.Position + ((loadedPiece as TrackPiece).Nodes[0]);
                    yield break;
                }
            }
        }

        if (SingleSceneSingleton<LevelManager>.Instance.IsLevelEditor)
        {
            if (source == "Start")
            {
                // In the editor, loading a Start piece moves the editor camera 20 units to its
                // right.
                SingleSceneSingleton<LevelEditorCamera>.Instance.transform.position = pieceData.Position + Vector3.right * 20;
            }
        }

        // We spawn and populate the new piece with data.
        Piece current = Instantiate(loadedPiece, pieceData.Position, pieceData.Rotation, container.transform);
        current.trackContainer = container;
        current.transform.localScale = pieceData.Scale;
        current.Data = pieceData;
        current.name = pieceData.Source;

        // Setting segment set
        TrackPiece tpInstance = current as TrackPiece;
        if (tpInstance)
        {
            SetTrackPieceInstanceSegmentSet(ref tpInstance);
        }

        // We register the spawned piece to the track.
        track.AddPiece(current);

        // Diamonds are spawned and registered but kept inactive in both daily modes.
        if (GameController.GameMode == GameMode.DailyChallenge)
        {
            if (source.Equals("Diamond"))
            {
                current.gameObject.SetActive(false);
            }
        } else if (GameController.GameMode == GameMode.DailyScoreChallenge)
        {
            if (source.Equals("Diamond"))
            {
                current.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Picks the segment set for the player's selected world. A world index of 0 is written back to
    /// player data as 1, then index world minus 1 is used, and anything past the list falls back to
    /// 0; world 3 with two sets gives index 2, then 0. With no sets at all, SegmentSet is left
    /// unchanged.
    /// </summary>
    private void SetTrackPieceInstanceSegmentSet(ref TrackPiece tpInstance)
    {
        if (GameController.PlayerData.SelectedWorldIndex == 0)
        {
            GameController.PlayerData.SelectedWorldIndex = 1;
        }

        tpInstance.WorldIndex = GameController.PlayerData.SelectedWorldIndex - 1;

        if (tpInstance.WorldIndex >= segmentSets.Count)
        {
            tpInstance.WorldIndex = 0;
        }

        if (segmentSets.Count == 0)
        {
            return;
        }

        tpInstance.SegmentSet = segmentSets[tpInstance.WorldIndex];
    }

    private Piece CreateEmptyPiece()
    {
        // Creates a new empty scene object named UnknownPiece, the name the spawn routine checks
        // for placeholders.
        GameObject pieceObject = new GameObject();
        pieceObject.name = "UnknownPiece";
        pieceObject.AddComponent<Piece>();

        return pieceObject.GetComponent<Piece>();
    }

    /// <summary>
    /// Fills the checkpoint caches from one track's start, checkpoint and finish pieces. Outside
    /// the daily modes the caches are cleared first, so they hold only this track; in the daily
    /// modes entries accumulate across containers.
    /// </summary>
    private void CacheCheckPoints(TrackLoadData track, TrackContainer container)
    {
        if (GameController.GameMode != GameMode.DailyScoreChallenge && GameController.GameMode != GameMode.DailyChallenge)
        {
            cachedCheckpoints.Clear();
            cachedCheckpointPositions.Clear();
            cachedCheckpointRotations.Clear();
        }

        for (int i = 0; i < track.buildingBlocks.Count; i++)
        {
            if (track.buildingBlocks[i] == null) continue;

            PieceData data = track.buildingBlocks[i].Data;
            string key = string.Format("{0}-{1}", container.Index, data.ID);
            Vector3 position = data.Position;
            Quaternion rotation = data.Rotation;
            if (data.IsStart)
            {
                // The start line always uses the empty key, so a later track's start line
                // overwrites an earlier one.
                key = string.Empty;

                StartLine startLine = track.buildingBlocks[i].GetComponentInChildren<StartLine>();
                if (startLine != null)
                {
                    position = startLine.transform.position;
                    cachedCheckpointPositions[key] = position;
                    rotation = startLine.transform.rotation;
                    cachedCheckpointRotations[key] = rotation;
                    // StartLine is stored in the CheckPoint list, so its Id uses the same
                    // "index-ID" form as the cache keys.
                    startLine.Id = string.Format("{0}-{1}", startLine.owner.trackContainer.Index.ToString(), startLine.owner.Data.ID);
                    cachedCheckpoints.Add(startLine);
                }
                else
                {
                    Debug.LogError("Startline object does not have a startline script!");
                }
            }
            else if (data.IsCheckpoint)
            {
                // Searches inactive children too, which the start line lookup above does not.
                CheckPoint checkpoint = track.buildingBlocks[i].GetComponentInChildren<CheckPoint>(true);
                if (checkpoint != null)
                {
                    position = checkpoint.transform.position;
                    cachedCheckpointPositions[key] = position;
                    rotation = checkpoint.transform.rotation;
                    cachedCheckpointRotations[key] = rotation;

                    checkpoint.Id = string.Format("{0}-{1}", checkpoint.owner.trackContainer.Index.ToString(), checkpoint.owner.Data.ID);
                    cachedCheckpoints.Add(checkpoint);
                }
                else
                {
                    Debug.LogError("Checkpoint object does not have a checkpoint script!");
                }
            }
            else if (data.IsFinish)
            {
                FinishLine finishLine = track.buildingBlocks[i].GetComponentInChildren<FinishLine>(true);
                if (finishLine != null)
                {
                    // The finish respawn position is placed 3 units along Vector3.left from the
                    // finish line.
                    float offset = 3f;

                    Vector3 posOffset = Vector3.left * offset;
                    position = finishLine.transform.position + posOffset;
                    cachedCheckpointPositions[key] = position;
                    rotation = finishLine.transform.rotation;
                    cachedCheckpointRotations[key] = rotation;
                    finishLine.Id = string.Format("{0}-{1}", finishLine.owner.trackContainer.Index.ToString(), finishLine.owner.Data.ID);
                    cachedCheckpoints.Add(finishLine);
                }
                else
                {
                    Debug.LogError("Finish object does not have a FinishLine script!");
                }
            }
        }

        // Renumbering is skipped only when every cached checkpoint already has order -1; an empty
        // list still passes. Otherwise checkpoints are sorted by world x and numbered from 0: x
        // values 40, 10 and 25 receive orders 2, 0 and 1.
        if (!cachedCheckpoints.Exists(x => x.owner.Data.CheckPointOrder != 0) || cachedCheckpoints.Exists(x => x.owner.Data.CheckPointOrder != -1))
        {
            cachedCheckpoints.Sort((x, y) => x.transform.position.x.CompareTo(y.transform.position.x));

            for (int i = 0; i < cachedCheckpoints.Count; i++)
            {
                cachedCheckpoints[i].owner.Data.CheckPointOrder = i;
            }
        }
    }

    /// <summary>
    /// On the first call the field is null and receives the loaded prefab; the caller then stores
    /// the returned instance in the same field, so a later call clones that instance.
    /// </summary>
    private TrackPiece SpawnTimeTrialStartPiece()
    {
        if (timeTrialStartPiece == null)
        {
            timeTrialStartPiece = URResources.Load<TrackPiece>(ResourceType.IP_SPECIFIC, "Track Data/Pieces/Start");
        }

        TrackPiece startPiece = Instantiate(timeTrialStartPiece);
        startPiece.transform.localPosition = new Vector3(0, timeTrialStartingHeight, 0);
        startPiece.transform.localRotation = Quaternion.identity;
        startPiece.transform.localScale = Vector3.one;
        startPiece.Data = timeTrialStartPiece.Data;
        startPiece.name = "Start";

        // Setting segment set
        TrackPiece tpInstance = startPiece;
        if (tpInstance)
        {
            SetTrackPieceInstanceSegmentSet(ref tpInstance);
        }

        Vector3 position = startPiece.transform.localPosition;
        Quaternion rotation = startPiece.transform.localRotation;

        StartLine startLine = startPiece.GetComponentInChildren<StartLine>();
        if (startLine != null)
        {
            position = startLine.transform.position;
            rotation = startLine.transform.rotation;
        }

        // The empty-key start entry is only added when absent. In the daily modes the tracks' own
        // Start pieces are never spawned, so this entry is what the empty key resolves to there.
        if (!cachedCheckpointPositions.ContainsKey(string.Empty))
        {
            cachedCheckpointPositions.Add(string.Empty, position);
        }

        if (!cachedCheckpointRotations.ContainsKey(string.Empty))
        {
            cachedCheckpointRotations.Add(string.Empty, rotation);
        }

        // Rebuilt here because the start piece belongs to no track and is skipped by the track
        // rebuild loop.
        startPiece.Rebuild();

        return startPiece;
    }

    /// <summary>
    /// Same as the time trial version, but uses endlessStartingHeight and names the clone "Start
    /// (Endless)".
    /// </summary>
    private TrackPiece SpawnEndlessStartPiece()
    {
        if (endlessStartPiece == null)
        {
            endlessStartPiece = URResources.Load<TrackPiece>(ResourceType.IP_SPECIFIC, "Track Data/Pieces/Start");
        }

        TrackPiece startPiece = Instantiate(endlessStartPiece);
        startPiece.transform.localPosition = new Vector3(0, endlessStartingHeight, 0);
        startPiece.transform.localRotation = Quaternion.identity;
        startPiece.transform.localScale = Vector3.one;
        startPiece.Data = endlessStartPiece.Data;
        startPiece.name = "Start (Endless)";

        // Setting segment set
        TrackPiece tpInstance = startPiece;
        if (tpInstance)
        {
            SetTrackPieceInstanceSegmentSet(ref tpInstance);
        }

        Vector3 position = startPiece.transform.localPosition;
        Quaternion rotation = startPiece.transform.localRotation;

        StartLine startLine = startPiece.GetComponentInChildren<StartLine>();
        if (startLine != null)
        {
            position = startLine.transform.position;
            rotation = startLine.transform.rotation;
        }

        if (!cachedCheckpointPositions.ContainsKey(string.Empty))
        {
            cachedCheckpointPositions.Add(string.Empty, position);
        }

        if (!cachedCheckpointRotations.ContainsKey(string.Empty))
        {
            cachedCheckpointRotations.Add(string.Empty, rotation);
        }

        startPiece.Rebuild();

        return startPiece;
    }

    /// <summary>
    /// Calls ResetComponent on every non-null resettable component of every spawned piece in the
    /// track; EndlessUpdate uses it before showing a track again.
    /// </summary>
    private void ResetTrack(TrackLoadData track)
    {
        for (int i = 0; i < track.buildingBlocks.Count; i++)
        {
            if (track.buildingBlocks[i] == null) continue;

            List<ResettableComponent> resettableComponents = track.buildingBlocks[i].ResettableComponents;
            for (int j = 0; j < resettableComponents.Count; j++)
            {
                if (resettableComponents[j] != null)
                {
                    resettableComponents[j].ResetComponent();
                }
            }
        }
    }

    /// <summary>
    /// Resets all tracks synchronously; the returned null makes a yield on it wait only one frame.
    /// </summary>
    public Coroutine ResetTracks()
    {
        for (int i = 0; i < tracks.Count; i++)
        {
            ResetTrack(tracks[i]);
        }

        return null;
    }

    /// <summary>
    /// Synchronous editor spawn: loads the prefab directly, applies pieceData as local transform
    /// values under parent, registers the piece with the first track and rebuilds it at once. A
    /// missing prefab logs an error and returns null.
    /// </summary>
    public Piece SpawnBuildingBlockEditor(PieceData pieceData, Transform parent = null)
    {
        // We load the prefab from resources folder.
        Piece source = URResources.Load<Piece>(ResourceType.IP_SPECIFIC, "Track Data/Pieces/" + pieceData.Source);
        if (!source)
        {
            Debug.LogError("TrackPiece \"" + pieceData.Source + "\" not found.");
            return null;
        }

        // We spawn and populate the new piece with data.
        Piece current = Instantiate(source, parent);
        current.transform.localScale = pieceData.Scale;
        current.transform.localPosition = pieceData.Position;
        current.transform.localRotation = pieceData.Rotation;
        current.Data = pieceData;
        current.name = pieceData.Source;
        current.trackContainer = trackContainers[0];

        // Setting segment set
        TrackPiece tpInstance = current as TrackPiece;
        if (tpInstance)
        {
            SetTrackPieceInstanceSegmentSet(ref tpInstance);
        }

        // We register the spawned piece to the track.
        tracks[0].AddPiece(current);
        current.Rebuild();

        return current;
    }

    public void SpawnPieceAt(Piece piece, Vector3 pos, bool select = true)
    {
        // The world position is converted into the first container's space, and the piece's pivot
        // offset is subtracted so the pivot lands on pos.
        Vector3 localPos = trackContainers[0].transform.worldToLocalMatrix.MultiplyPoint3x4(pos);
        PieceData data = new PieceData(piece.name, localPos - piece.LocalPivotPosition, Quaternion.identity, Vector3.one);

        Piece spawned = SpawnBuildingBlockEditor(data, trackContainers[0].transform);
        // The selection is set to the spawned piece, which is null when its prefab couldn't be
        // loaded.
        if (select)
        {
            Piece.Selected = spawned;
        }
        else
        {
            Piece.Selected = null;
        }
    }

    /// <summary>
    /// Returns the respawn position for a checkpoint key, falling back to the first Start piece
    /// found across tracks and finally to the origin.
    /// </summary>
    public Vector3 GetStartingPosition(string currentCheckpointIdentifier = "")
    {
        // In the editor pieces can move at any time, so every track's checkpoints are recached
        // before the lookup.
        if (SingleSceneSingleton<LevelManager>.Instance.IsLevelEditor)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                CacheCheckPoints(tracks[i], trackContainers[i]);
            }
        }

        // DAILY CHALLENGE
        if (GameController.GameMode == GameMode.DailyChallenge && currentCheckpointIdentifier == null)
        {
            // In the daily modes a null identifier is mapped to the empty key, which returns the
            // cached start line position.
            currentCheckpointIdentifier = string.Empty;
        }

        // TIME TRIAL
        if (GameController.GameMode == GameMode.DailyScoreChallenge && currentCheckpointIdentifier == null)
        {
            currentCheckpointIdentifier = string.Empty;
        }

        if (currentCheckpointIdentifier != null && cachedCheckpointPositions.ContainsKey(currentCheckpointIdentifier))
        {
            return cachedCheckpointPositions[currentCheckpointIdentifier];
        }

        for (int i = 0; i < tracks.Count; i++)
        {
            TrackLoadData track = tracks[i];
            for (int j = 0; j < track.buildingBlocks.Count; j++)
            {
                Piece buildingBlock = track.buildingBlocks[j];
                if (buildingBlock == null) continue;

                if (buildingBlock.Data.IsStart)
                {
                    StartLine startLine = buildingBlock.GetComponentInChildren<StartLine>();
                    if (startLine != null)
                    {
                        return startLine.transform.position;
                    }
                    return buildingBlock.Data.Position;
                }
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Unlike GetStartingPosition, a null identifier isn't mapped to the start key, and the daily
    /// modes return identity without scanning the tracks.
    /// </summary>
    public Quaternion GetStartingRotation(string currentCheckpointIdentifier)
    {
        if (currentCheckpointIdentifier != null && cachedCheckpointRotations.ContainsKey(currentCheckpointIdentifier))
        {
            return cachedCheckpointRotations[currentCheckpointIdentifier];
        }

        if (GameController.GameMode == GameMode.DailyChallenge)
        {
            return Quaternion.identity;
        } else if (GameController.GameMode == GameMode.DailyScoreChallenge)
        {
            return Quaternion.identity;
        }

        for (int i = 0; i < tracks.Count; i++)
        {
            TrackLoadData track = tracks[i];
            for (int j = 0; j < track.buildingBlocks.Count; j++)
            {
                Piece buildingBlock = track.buildingBlocks[j];
                if (buildingBlock == null) continue;

                if (buildingBlock.Data.IsStart)
                {
                    StartLine startLine = buildingBlock.GetComponentInChildren<StartLine>();
                    if (startLine != null)
                    {
                        return startLine.transform.rotation;
                    }
                    return buildingBlock.Data.Rotation;
                }
            }
        }

        return Quaternion.identity;
    }

    /// <summary>
    /// Returns the Id of the checkpoint whose order follows the given one, or the given identifier
    /// unchanged when no such order exists. A null identifier asks for order 1. With orders 0, 1
    /// and 2, being at 1 returns the Id of 2, while being at 2 returns itself.
    /// </summary>
    public string GetNextCheckPointIdentifier(string currentCheckpointIdentifier)
    {
        string next = currentCheckpointIdentifier;
        int nextCheckpointOrder = -1;

        if (currentCheckpointIdentifier == null)
        {
            nextCheckpointOrder = 1;
        }
        else
        {
            // With duplicate Ids, the last match in the list decides the order.
            foreach (CheckPoint checkPoint in cachedCheckpoints)
            {
                if (checkPoint.Id == currentCheckpointIdentifier)
                {
                    nextCheckpointOrder = checkPoint.owner.Data.CheckPointOrder + 1;
                }
            }
        }

        if (cachedCheckpoints.Exists(x => x.owner.Data.CheckPointOrder == nextCheckpointOrder))
        {
            CheckPoint checkPoint = cachedCheckpoints.Find(x => x.owner.Data.CheckPointOrder == nextCheckpointOrder);
            next = checkPoint.Id;
        }

        return next;
    }

    /// <summary>
    /// Reads the stored JSON for a loaded track; an index at or past the track count gives null.
    /// </summary>
    public string GetSavedTrackData(int trackIndex)
    {
        if (trackIndex >= tracks.Count)
        {
            return null;
        }

        TrackLoadData track = tracks[trackIndex];

        return Track.LoadJson(track.levelName, track.trackFileLocation);
    }

    /// <summary>
    /// Renames the stored file of a loaded track and returns the result of Track.RenameFile; the
    /// entry's levelName in tracks keeps its old value.
    /// </summary>
    public bool RenameTrackFile(int trackIndex, string fileName)
    {
        if (trackIndex >= tracks.Count)
        {
            return false;
        }

        TrackLoadData track = tracks[trackIndex];

        return Track.RenameFile(track.levelName, fileName);
    }
}
