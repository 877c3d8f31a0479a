/*
 * Builds a track piece's render and collider meshes by laying segment meshes from a
 * TrackSegmentSet end to end along x, then bending every vertex onto the piece's curve, and links
 * pieces end to end. Each enabled piece joins the static Pieces list, which Snap searches for the
 * nearest free end. SetNeighbor and Disconnect keep both sides' Neighbors slots and Data.Neighbors
 * IDs in step and rebuild both pieces. Rebuild runs Init first, then the filter mesh, the collider
 * mesh and, in play mode, fixtures. Neighbor knots supply the end knots, and EvaluateUpFrame reads
 * past either end into a neighbor's curve.
 */
using ExtensionMethods;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class TrackPiece : Piece {
	/// <summary>
	/// One knot list per world; the Knots property picks an entry by WorldIndex.
	/// </summary>
	[Serializable]
	public class WorldSpecificSettings {
		[HideInInspector]
		public string Name;
		public List<TrackSegmentKnot> Knots = new List<TrackSegmentKnot>();
	}
	public static float ColliderResolution = 4f;
	/// <summary>
	/// Filled in OnEnable and emptied in OnDisable; Snap re-sorts this list in place.
	/// </summary>
	public static List<TrackPiece> Pieces = new List<TrackPiece>();

	public static bool EditMode = false;
	public static bool hasPieceSnapping = true;

	/// <summary>
	/// Largest planar gap between ends that Snap will close; it is compared squared.
	/// </summary>
	public static float SnapDistance = 2.5f;


	public Topology.Curve3D Curve;
	public TrackSegmentSet SegmentSet;
	public bool StickyOverride;
	public bool rebuildOnEnable = false;
	[HideInInspector]
	public Vector3[] Nodes = new Vector3[2];
	[HideInInspector]
	public TrackPiece[] Neighbors = new TrackPiece[2];

	[Header("Type, Color, Visual Water Speed, Acceleration")]
	public int WorldIndex = 0;
	public List<WorldSpecificSettings> WorldSettings = new List<WorldSpecificSettings>();

	/// <summary>
	/// A WorldIndex past the end falls back to the last entry: with 3 entries and WorldIndex 5,
	/// index is 2. An empty list gives -1, and a failed range check logs and returns tempKnots.
	/// </summary>
	public List<TrackSegmentKnot> Knots {
		get {
			int index = WorldIndex >= WorldSettings.Count ? WorldSettings.Count - 1 : WorldIndex;
			if ( !WorldSettings.IsInRange( index ) ) {
				Debug.LogErrorFormat( this.gameObject, "Please make sure the WorldSettings list is filled for trackpiece {0} , it tries to look for index {1}" , name , index );
				return tempKnots;
			}
			return WorldSettings[index].Knots;
		}
	}
	public TrackSegmentKnot FirstSegmentKnot {
		get {
			return Knots[0];
		}
	}
	/// <summary>
	/// Knots repeat cyclically along the piece, so position SegmentCount wraps: 5 segments with 3
	/// knots gives Knots[2].
	/// </summary>
	public TrackSegmentKnot LastSegmentKnot {
		get {
			return Knots[SegmentCount % Knots.Count];
		}
	}
	/// <summary>
	/// Recomputed by Init on every Rebuild and in Awake, so they are not saved.
	/// </summary>
	[NonSerialized]
	public int SegmentCount;
	[NonSerialized]
	public float MeshLength;
	[SerializeField]
	private MeshFilter meshFilter;
	[SerializeField]
	private MeshCollider meshCollider;
	[SerializeField]
	private MeshRenderer meshRenderer;
	private Mesh filterMesh, colliderMesh;

	/// <summary>
	/// When false, Rebuild returns at once.
	/// </summary>
	public bool shouldRebuild = true;
	 
	private List<TrackSegmentKnot> tempKnots = new List<TrackSegmentKnot>();

	public override void OnEnable () {
		base.OnEnable();
		Pieces.Add ( this );
		if(rebuildOnEnable)
			Rebuild ();
	}
	public override void OnDisable () {
		base.OnDisable();
		Pieces.Remove ( this );
	}
	
	/// <summary>
	/// Init must run first because the mesh builders read SegmentCount, MeshLength and Nodes.
	/// Fixtures are built only in play mode, because UpdateFixtures calls Destroy, which Unity
	/// allows only while playing.
	/// </summary>
	public override void Rebuild () {
		if ( !Curve || !SegmentSet || !shouldRebuild )
			return;

		Init();

		UpdateFilterMesh();
		UpdateColliderMesh();

		if ( Application.isPlaying ) {
			UpdateFixtures();
		}
	}

	/// <summary>
	/// Our start slot pairs with the neighbor's slot 1 and our end slot with its slot 0. Each
	/// neighbor is unlinked and rebuilt first, and the last Rebuild gives this piece unlinked end
	/// knots.
	/// </summary>
	public override void Disconnect () {
		for ( int i = 0 ; i < 2 ; i++ ) {
			TrackPiece neighbor = Neighbors[i];
			if ( neighbor == null )
				continue;
			neighbor.Data.Neighbors[1 - i] = string.Empty;
			neighbor.Neighbors[1 - i] = null;
			neighbor.Rebuild();
			Data.Neighbors[i] = string.Empty;
			Neighbors[i] = null;
		}
		Rebuild();
	}

	public override void Snap () {
		// Sorting the shared list by distance, then taking the first other piece whose end slot is
		// free or already this one, gives the nearest candidate.
		Pieces.Sort( ( TrackPiece p1, TrackPiece p2 ) => {
			return GetSnapVector( p1, true ).sqrMagnitude.CompareTo( GetSnapVector( p2, true ).sqrMagnitude );
		} );

		// The start candidate must be another piece whose end slot is free or already points here.
		TrackPiece p1Start = null;
		for ( int i = 0 ; i < Pieces.Count ; i++ ) {
			if ( Pieces[i] != this && ( Pieces[i].Neighbors[1] == null || Pieces[i].Neighbors[1] == this ) ) {
				p1Start = Pieces[i];
				break;
			}
		}

		Pieces.Sort( ( TrackPiece p1, TrackPiece p2 ) => {
			return GetSnapVector( p1, false ).sqrMagnitude.CompareTo( GetSnapVector( p2, false ).sqrMagnitude );
		} );
		// The second sort ranks by end-to-start gaps; the candidate must be another piece whose
		// start slot is free or already ours.
		TrackPiece p2End = null;
		for ( int i = 0 ; i < Pieces.Count ; i++ ) {
			if ( Pieces[i] != this && ( Pieces[i].Neighbors[0] == null || Pieces[i].Neighbors[0] == this ) ) {
				p2End = Pieces[i];
				break;
			}
		}

		// With no candidate, the vector is zero.
		Vector3 p1DistanceVector = GetSnapVector( p1Start, true );
		Vector3 p2DistanceVector = GetSnapVector( p2End, false );

		if ( Constants.IS_EDITOR ) {
			Debug.DrawRay( GetWorldNode( 0 ) , p1DistanceVector );
			Debug.DrawRay( GetWorldNode( 1 ) , p2DistanceVector );
		}
		
		// If both gaps match within 0.1 units, moving to fit the start also fits the end, so both
		// are linked. If both candidates are missing, both vectors are zero and both ends are
		// unlinked.
		if ( Vector3.SqrMagnitude(p1DistanceVector - p2DistanceVector) < 0.01f ) {
			if ( p1DistanceVector != Vector3.zero && p1DistanceVector.sqrMagnitude < SnapDistance * SnapDistance ) {
				SnapToPiece( p1Start , true );
				SetNeighbor( p1Start , true );
				SetNeighbor( p2End , false );
			} else {
				SetNeighbor( null , true );
				SetNeighbor( null , false );
			}
		} else if ( p1DistanceVector != Vector3.zero && p1DistanceVector.sqrMagnitude < p2DistanceVector.sqrMagnitude ) {
			if ( p1DistanceVector.sqrMagnitude < SnapDistance * SnapDistance ) {
				SnapToPiece( p1Start , true );
				SetNeighbor( p1Start , true );
				SetNeighbor( null , false );
			} else {
				SetNeighbor( null , true );
				SetNeighbor( null , false );
			}
		} else if ( p2DistanceVector != Vector3.zero && p2DistanceVector.sqrMagnitude < SnapDistance * SnapDistance ) {
			SnapToPiece( p2End , false );
			SetNeighbor( p2End , false );
			SetNeighbor( null , true );
		} else {
			SetNeighbor( null , false );
			// The start is let go too unless its candidate is within reach.
			if ( p1DistanceVector.sqrMagnitude >= SnapDistance * SnapDistance )
				SetNeighbor( null , true );
		}
	}

	/// <summary>
	/// Caches components and computes Nodes, so that Snap works before any Rebuild.
	/// </summary>
	private void Awake () {
		if ( meshFilter == null ) meshFilter = GetComponent<MeshFilter>();
		if ( meshCollider == null ) meshCollider = GetComponent<MeshCollider>();
		if ( meshRenderer == null ) meshRenderer = GetComponent<MeshRenderer>();
		Init();
	}

	/// <summary>
	/// Segment count is the rounded number of whole segments, at least 1. A curve of length 11 with
	/// SegmentLength 2.5 gives round(4.4) = 4 segments and MeshLength 10; length 1 gives 0, raised
	/// to 1.
	/// </summary>
	private void Init () {
		if ( !Curve || !SegmentSet )
			return;

		// A negative x scale swaps the ends, so the node order follows the mirrored direction.
		if ( transform.localScale.x < 0f ) {
			Nodes[0] = Curve.EvaluateED( 1 );
			Nodes[1] = Curve.EvaluateED( 0 );
		} else {
			Nodes[0] = Curve.EvaluateED( 0 );
			Nodes[1] = Curve.EvaluateED( 1 );
		}
		SegmentCount = Mathf.Max( Mathf.RoundToInt( Curve.Length / SegmentSet.SegmentLength ) , 1 );
		MeshLength = SegmentCount * SegmentSet.SegmentLength;
	}

	/// <summary>
	/// x is a distance along the straight layout, and 0..MeshLength maps to curve parameter 0..1: x
	/// 5 with MeshLength 10 gives 0.5. Below 0 with a start neighbor, x/len + 1 reads near that
	/// neighbor's end; x -1 with a neighbor length of 10 gives 0.9. That frame is moved into this
	/// piece's local space. Past either end without a neighbor, the parameter goes to the curve
	/// outside 0..1.
	/// </summary>
	private Matrix4x4 EvaluateUpFrame ( double x ) {
		if ( x < 0 && Neighbors[0] != null ) {
			if(!Neighbors[0].Curve) Debug.LogError("Trackpiece has no Curve");
			Matrix4x4 fromMatrix = transform.worldToLocalMatrix * Neighbors[0].transform.localToWorldMatrix;
			return fromMatrix * Neighbors[0].Curve.EvaluateUpFrameED(x / Neighbors[0].MeshLength + 1);
		} else if ( x > MeshLength && Neighbors[1] != null ) {
			if(!Neighbors[1].Curve) Debug.LogError("Trackpiece has no Curve");
			Matrix4x4 toMatrix = transform.worldToLocalMatrix * Neighbors[1].transform.localToWorldMatrix;
			return toMatrix * Neighbors[1].Curve.EvaluateUpFrameED((x - MeshLength) / Neighbors[1].MeshLength);
		}

		return Curve.EvaluateUpFrameED( x / MeshLength );
	}

	/// <summary>
	/// The array has SegmentCount + 2 knots, and segment j runs from knot j to knot j+1. Open ends
	/// take a copy of the edge knot with Type None, so the stored knot keeps its own type. Linked
	/// ends take the neighbor's edge knot, so the segment types match across the joint.
	/// </summary>
	private TrackSegmentKnot[] GetKnots () {
		int i;

		int arraySize = SegmentCount + 2;
		TrackSegmentKnot[] knots = new TrackSegmentKnot[arraySize];

		for ( i = 0 ; i < knots.Length ; i++ ) {
			knots[i] = Knots[i % Knots.Count];
		}

		if ( Neighbors[0] != null ) {
			knots[0] = Neighbors[0].LastSegmentKnot;
		} else {
			knots[0] = FirstSegmentKnot.Copy();
			knots[0].Type = KnotType.None;
		}
		if ( Neighbors[1] != null ) {
			knots[knots.Length - 1] = Neighbors[1].FirstSegmentKnot;
		} else {
			knots[knots.Length - 1] = LastSegmentKnot.Copy();
			knots[knots.Length - 1].Type = KnotType.None;
		}

		return knots;
	}

	private void UpdateFilterMesh () {
		if ( filterMesh == null ) {
			filterMesh = new Mesh();
			filterMesh.name = "Track Mesh";
		}
		TrackSegmentKnot[] knots = GetKnots();
		// With an end neighbor, the last joint segment is left out. With SegmentCount 4 there are
		// 6 knots, which gives 5 segments when the end is open and 4 when it is linked.
		int segmentEnd = knots.Length - ( Neighbors[1] == null ? 1 : 2 );

		int i, j;
		// This local shadows the component's transform, and only its x translation m03 is set.
		Matrix4x4 transform = Matrix4x4.identity;

		int subMeshCount = SegmentSet.Materials.Length;

		CombineInstance ci = new CombineInstance();

		List<CombineInstance> subMeshInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		for ( i = 0 ; i < subMeshCount ; i++ ) {
			List<CombineInstance> segmentInstances = new List<CombineInstance>();

			for ( j = 0 ; j < segmentEnd ; j++ ) {
				Mesh mesh = SegmentSet.GetSegment( knots[j].Type , knots[j + 1].Type ).GetMesh( i );
				if ( mesh == null )
					continue;
				CombineInstance inst = ci;
				// Segment j starts at (j - 0.5) segment lengths, so segment 0 covers the joint
				// before the start.
				transform.m03 = ( j - 0.5f ) * SegmentSet.SegmentLength;
				inst.mesh = mesh;
				inst.subMeshIndex = 0;
				inst.transform = transform;
				segmentInstances.Add( inst );
			}

			if ( segmentInstances.Count == 0 )
				continue;
			CombineInstance subMesh = ci;
			subMesh.mesh = new Mesh();
			// All segments for this material are merged into one submesh, with their offsets
			// applied.
			subMesh.mesh.CombineMeshes( segmentInstances.ToArray() , true , true );
			subMesh.subMeshIndex = 0;
			subMeshInstances.Add( subMesh );
			materials.Add( SegmentSet.Materials[i] );
		}


		if ( subMeshInstances.Count == 0 ) {
			meshFilter.sharedMesh = null;
			meshRenderer.sharedMaterials = new Material[0];
			return;
		}

		// Passing false keeps one submesh per material, in the same order as the materials list.
		filterMesh.CombineMeshes( subMeshInstances.ToArray() , false , false );
		// The per-material meshes were copied in, so they go.
		for ( i = 0 ; i < subMeshInstances.Count ; i++ )
			DestroyImmediate( subMeshInstances[i].mesh );

		Vector3[] vertices = filterMesh.vertices;
		Vector3[] normals = filterMesh.normals;
		Vector2[] uv2 = filterMesh.uv2;
		Color[] colors = new Color[filterMesh.vertexCount];
		Vector4[] tangents = filterMesh.tangents;

		// Each vertex's authored uv2.x is its 0..1 blend between the segment's two knots. With
		// SegmentLength 2.5, x 6.25 and blend 1 give normalizedX 3 and index 2, the same as x 3.75
		// with blend 0. The vertex then takes that knot's color and a lerped speed in uv2.x. Its x
		// is zeroed, so the cross-section is placed by the curve frame.
		for ( i = 0 ; i < filterMesh.vertexCount ; i++ ) {
			Matrix4x4 matrix = EvaluateUpFrame( vertices[i].x );
			float normalizedX = ( vertices[i].x / SegmentSet.SegmentLength ) + 0.5f;
			float knotBlend = uv2[i].x;

			// Clamping to segmentEnd - 1 keeps index + 1 inside the knot array.
			int index = Mathf.Clamp( Mathf.RoundToInt( normalizedX - knotBlend ) , 0 , segmentEnd - 1 );
			colors[i] = knots[index].Color;
			uv2[i].x = Mathf.Lerp( knots[index].Speed , knots[index + 1].Speed , knotBlend );
			vertices[i].x = 0f;
			vertices[i] = matrix.MultiplyPoint3x4( vertices[i] );
			normals[i] = matrix.MultiplyVector( normals[i] );
		}

		filterMesh.vertices = vertices;
		filterMesh.normals = normals;
		filterMesh.uv2 = uv2;
		filterMesh.colors = colors;
		filterMesh.tangents = tangents;

		filterMesh.RecalculateBounds();

		meshFilter.sharedMesh = filterMesh;
		meshRenderer.sharedMaterials = materials.ToArray();
	}

	/// <summary>
	/// Uses the same layout and bending as the render mesh, but with each segment's ColliderMesh.
	/// </summary>
	private void UpdateColliderMesh () {
		if ( colliderMesh == null ) {
			colliderMesh = new Mesh();
			colliderMesh.name = "Collider Mesh";
		}

		TrackSegmentKnot[] knots = GetKnots();

		int segmentEnd = 1;
		if ( Neighbors != null && Neighbors.Length >= 2 ) { 
			segmentEnd = knots.Length - ( Neighbors[1] == null ? 1 : 2 );
		}

		int i;
		Matrix4x4 transform = Matrix4x4.identity;

		CombineInstance ci = new CombineInstance();
		List<CombineInstance> segmentInstances = new List<CombineInstance>();
		for ( i = 0 ; i < segmentEnd ; i++ ) {
			if ( SegmentSet == null ) break;
			Mesh mesh = SegmentSet.GetSegment( knots[i].Type , knots[i + 1].Type ).GetMesh();
			if ( mesh == null )
				continue;

			CombineInstance inst = ci;
			transform.m03 = ( i - 0.5f ) * SegmentSet.SegmentLength;

			inst.mesh = mesh;
			inst.subMeshIndex = 0;
			inst.transform = transform;
			segmentInstances.Add( inst );
		}

		if ( segmentInstances.Count == 0 ) {
			if ( meshCollider != null ) {
				meshCollider.sharedMesh = null;
			}
			return;
		}

		// Unlike the render mesh, all segments merge into a single submesh.
		colliderMesh.CombineMeshes( segmentInstances.ToArray() , true , true );

		int clVertexcount = colliderMesh.vertexCount;
		
		Vector3[] vertices = colliderMesh.vertices;
		Vector3[] normals = colliderMesh.normals;
		Vector2[] uv = colliderMesh.uv;
		Vector2[] uv2 = colliderMesh.uv2;
		Color[] colors = colliderMesh.colors;

		Vector4[] tangents = new Vector4[clVertexcount];

		for ( i = 0 ; i < clVertexcount ; i++ ) {
			Matrix4x4 matrix = EvaluateUpFrame( vertices[i].x );
			float normalizedX = 0;
			if ( SegmentSet != null ) {
				normalizedX = ( vertices[i].x / SegmentSet.SegmentLength ) + 0.5f;
			}
			float knotBlend = uv2[i].x;

			int index = Mathf.Clamp( Mathf.RoundToInt( normalizedX - knotBlend ) , 0 , segmentEnd - 1 );

			Vector2 originalUv = uv[i];

			// uv.x takes the negated cross-section z, and uv.y takes the acceleration lerped
			// between knots. uv2 keeps the authored uv, and StickyOverride forces uv2.x to 1.
			uv[i].x = -vertices[i].z;
			uv[i].y = Mathf.Lerp( knots[index].Acceleration , knots[index + 1].Acceleration , knotBlend );
			uv2[i] = originalUv;
			if ( StickyOverride ) {
				uv2[i].x = 1f;
			}

			vertices[i].x = 0f;
			vertices[i] = matrix.MultiplyPoint3x4( vertices[i] );
			normals[i] = matrix.MultiplyVector( normals[i] );
			// The authored red channel picks the sign of the frame tangent stored per vertex.
			if ( colors[i].r > 0.5f ) {
				tangents[i] = matrix.Tangent();
			} else {
				tangents[i] = -matrix.Tangent();
			}
		}

		colliderMesh.vertices = vertices;
		colliderMesh.normals = normals;
		colliderMesh.tangents = tangents;
		colliderMesh.uv = uv;
		colliderMesh.uv2 = uv2;

		colliderMesh.RecalculateBounds();

		meshCollider.sharedMesh = colliderMesh;
	}

	/// <summary>
	/// Instances made by UpdateFixtures; each call destroys the previous set.
	/// </summary>
	private List<Fixture> fixtures = new List<Fixture>();

	/// <summary>
	/// Fixtures are skipped without a LevelManager, and InEditorOnly ones appear only in the level
	/// editor. Each prefab's local x is shifted by its segment's offset and bent onto the curve
	/// like a vertex. Its rotation is then turned to face the frame's binormal with the frame's
	/// normal as up.
	/// </summary>
	private void UpdateFixtures () {
		TrackSegmentKnot[] knots = GetKnots();
		int segmentEnd = knots.Length - ( Neighbors[1] == null ? 1 : 2 );
		
		for ( int i = 0; i < fixtures.Count; i++ ) {
			Fixture f = fixtures[i];
			if ( f == null )
				continue;
			GameObject.Destroy( f.gameObject );
		}
		fixtures.Clear();
		
		for ( int i = 0 ; i < segmentEnd ; i++ ) {
			Fixture[] prefabs = SegmentSet.GetSegment( knots[i].Type , knots[i + 1].Type ).Fixtures;

			foreach ( Fixture f in prefabs ) {
				if ( f == null )
					continue;

				if ( !SingleSceneSingleton<LevelManager>.Exists )
					continue;
				if ( !SingleSceneSingleton<LevelManager>.Instance.IsLevelEditor ) {
					if(f.InEditorOnly)
						continue;
				}

				Fixture inst = Instantiate( f , this.transform , false );
				fixtures.Add( inst );

				Vector3 localPos = inst.transform.localPosition;
				localPos.x += ( i - 0.5f ) * SegmentSet.SegmentLength;
				
				Matrix4x4 matrix = EvaluateUpFrame( localPos.x );
				
				localPos.x = 0f;
				
				inst.transform.localPosition = matrix.MultiplyPoint3x4( localPos );
				inst.transform.localRotation *= Quaternion.LookRotation( matrix.Binormal() , matrix.Normal() );
			}
		}
	}

	private Vector3 GetWorldNode ( int index ) {
		return transform.localToWorldMatrix.MultiplyPoint3x4( Nodes[index] );
	}

	/// <summary>
	/// The vector runs from our node to the other piece's opposite node. Start compares our node 0
	/// with its node 1. z is dropped, so only the planar gap counts.
	/// </summary>
	private Vector3 GetSnapVector ( TrackPiece other , bool start ) {
		if ( other != null ) {
			int primaryNode = start ? 0 : 1;
			int otherPrimary = start ? 1 : 0;
			Vector3 v = other.GetWorldNode( otherPrimary ) - GetWorldNode( primaryNode );
			v.z = 0f;
			return v;
		}
		return Vector3.zero;
	}
	/// <summary>
	/// Sets the position so our node lands exactly on the other's node. MultiplyVector applies
	/// rotation and scale without translation.
	/// </summary>
	private void SnapToPiece ( TrackPiece other , bool start ) {
		int primaryNode = start ? 0 : 1;
		int otherPrimary = start ? 1 : 0;
		transform.position = other.GetWorldNode( otherPrimary ) - transform.localToWorldMatrix.MultiplyVector( Nodes[primaryNode] );
	}
	/// <summary>
	/// Does nothing if the slot already holds other. Otherwise it unlinks and rebuilds the old
	/// neighbor's opposite slot, stores other and its ID, and rebuilds. It then links the new
	/// neighbor back and rebuilds it.
	/// </summary>
	private void SetNeighbor ( TrackPiece other , bool start ) {
		int primaryNode = start ? 0 : 1;
		int otherPrimary = start ? 1 : 0;

		TrackPiece oldNeighbor = Neighbors[primaryNode];
		if ( oldNeighbor != other ) {
			if ( oldNeighbor != null ) {
				oldNeighbor.Neighbors[otherPrimary] = null;
				oldNeighbor.Data.Neighbors[otherPrimary] = string.Empty;
				oldNeighbor.Rebuild();
			}
			Neighbors[primaryNode] = other;
			Data.Neighbors[primaryNode] = other == null ? string.Empty : other.Data.ID;
			Rebuild();
			oldNeighbor = Neighbors[primaryNode];
			if ( oldNeighbor != null ) {
				oldNeighbor.Neighbors[otherPrimary] = this;
				oldNeighbor.Data.Neighbors[otherPrimary] = Data.ID;
				oldNeighbor.Rebuild();
			}
		}
	}

	/// <summary>
	/// Gives the current world an empty-safe knot list, then labels the entries "World 1", "World
	/// 2" and so on.
	/// </summary>
	private void OnValidate () {
		if ( Knots.Count == 0 )
			Knots.Add( TrackSegmentKnot.Default );
		for ( int i = 0 ; i < WorldSettings.Count ; i++ ) {
			WorldSettings[i].Name = string.Format( "World {0}" , i + 1 );
		}
	}



}
