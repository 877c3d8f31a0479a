/*
 * Stores a bone Transform array beside a required SkinnedMeshRenderer.
 */
using UnityEngine;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class SkinnedMeshData : MonoBehaviour 
{
    public Transform[] bones;
}
