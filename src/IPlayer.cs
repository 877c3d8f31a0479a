/*
 * Exposes a player's character container, rigidbody, spring dynamics, menu flag and a
 * character-ride collision toggle.
 */
using UnityEngine;

public interface IPlayer
{
    Transform characterContainer { get; }

    Rigidbody Rigidbody { get; }

    SpringDynamics SpringDynamics { get; }

    bool IsMenuPlayer { get; }

    void SetCollisionBetweenCharacterAndRide(bool enabled);
}
