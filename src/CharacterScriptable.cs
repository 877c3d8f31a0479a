// The game's character asset (Resources "Player/Characters/<id>"), handed to Player.InitializeCharacter when the
// selection screen has loaded it.
using UnityEngine;

public class CharacterScriptable : ScriptableObject
{
}
