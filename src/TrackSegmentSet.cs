/*
 * Asset of segments shared by pieces, with materials and segment length. GetSegment indexes a flat
 * table by the knot-type pair: start * typeCount + end, so typeCount 3 with start 1 and end 2
 * gives 5.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Uphill Rush/Track Segment Set" , fileName = "Track Segment Set" )]
public class TrackSegmentSet : ScriptableObject {
	public static Mesh EmptyMesh;
	public string Name;
	public Material[] Materials;
	public TrackSegment[] Segments;
	public float SegmentLength = 2.5f;

	public void OnEnable () {
		EmptyMesh = new Mesh();
	}

	public TrackSegment GetSegment ( KnotType start , KnotType end ) {
		int index = ( (int)end ) + ( (int)start * TrackSegmentKnot.typeCount );
		if ( Segments[index] != null )
			return Segments[index];
		return null;
	}
}
