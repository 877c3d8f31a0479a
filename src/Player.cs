// The rider avatar: the selected character on the selected ride. The menu shows one (MenuCharacterRideInitialization,
// dressed by the selection screen) and the race drives one (LevelManager adds its PhysicalPlayer). The newest live one
// is PlayerReference. Rides are prefabs under Resources/Player/Rides/<id>, characters CharacterScriptable assets under
// Resources/Player/Characters/<id>.
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player PlayerReference { get; private set; }

    [SerializeField]
    private Transform rideContainer;

    private int initRequest;

    public string CharacterIdentifier { get; private set; }
    public string RideIdentifier { get; private set; }
    public CharacterScriptable Character { get; private set; }
    public GameObject Ride { get; private set; }
    public bool IsFullyInitialized { get; private set; }

    private void Awake()
    {
        PlayerReference = this;
        if (rideContainer == null)
        {
            rideContainer = transform;
        }
    }

    private void OnDestroy()
    {
        if (PlayerReference == this)
        {
            PlayerReference = null;
        }
    }

    // Puts a copy of the ride prefab under the player in place of the ride it had.
    public void Init(GameObject ridePrefab, string rideIdentifier)
    {
        if (Ride != null)
        {
            Destroy(Ride);
        }
        Ride = ridePrefab != null ? Instantiate(ridePrefab, rideContainer, false) : null;
        RideIdentifier = rideIdentifier ?? (ridePrefab != null ? ridePrefab.name : null);
    }

    public void InitializeCharacter(CharacterScriptable character)
    {
        Character = character;
        if (character != null)
        {
            CharacterIdentifier = character.name;
        }
    }

    // Loads both assets in the background; IsFullyInitialized turns true once both are in place.
    public void InitByIds(string characterIdentifier, string rideIdentifier)
    {
        IsFullyInitialized = false;
        StartCoroutine(InitByIdsRoutine(++initRequest, characterIdentifier, rideIdentifier));
    }

    private IEnumerator InitByIdsRoutine(int request, string characterIdentifier, string rideIdentifier)
    {
        ResourceRequest character = Resources.LoadAsync<CharacterScriptable>("Player/Characters/" + characterIdentifier);
        ResourceRequest ride = Resources.LoadAsync<GameObject>("Player/Rides/" + rideIdentifier);
        yield return character;
        yield return ride;

        // A newer request replaces this one.
        if (request != initRequest)
        {
            yield break;
        }

        InitializeCharacter(character.asset as CharacterScriptable);
        CharacterIdentifier = characterIdentifier;
        Init(ride.asset as GameObject, rideIdentifier);
        IsFullyInitialized = true;
    }
}
