/*
 * One segment variant: a collider mesh, render meshes per material and fixture prefabs. GetMesh
 * returns the collider mesh for -1.
 */
using System;
using UnityEngine;

[Serializable]
public class TrackSegment {
	public Mesh ColliderMesh;
	public Mesh[] SubMeshes;
	public Fixture[] Fixtures;


	public Mesh GetMesh ( int materialID = -1 ) {
		return materialID != -1 ? SubMeshes[materialID] : ColliderMesh;
	}
}
