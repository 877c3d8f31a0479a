/*
 * Turns a Bounds into per-axis minimum and maximum coordinates, measures the diagonal length of
 * that box, and merges two boxes into one that encloses both. The constructor builds the eight
 * corner offsets from the extents, scans them for the extremes, and then shifts the results by the
 * center. Merging keeps the smaller minimum and the larger maximum on each axis.
 */
using UnityEngine;

public struct MinMaxVector3
{
	public MinMaxVector3(Bounds bounds)
	{
		// Corners are offsets from the center: with extents (1, 2, 3), the scan yields a minimum
		// of (-1, -2, -3) and a maximum of (1, 2, 3).
		Vector3[] corners = new Vector3[]
		{
			new Vector3(bounds.extents.x, bounds.extents.y, bounds.extents.z),
			new Vector3(bounds.extents.x, -bounds.extents.y, bounds.extents.z),
			new Vector3(-bounds.extents.x, bounds.extents.y, bounds.extents.z),
			new Vector3(-bounds.extents.x, -bounds.extents.y, bounds.extents.z),
			new Vector3(bounds.extents.x, bounds.extents.y, -bounds.extents.z),
			new Vector3(bounds.extents.x, -bounds.extents.y, -bounds.extents.z),
			new Vector3(-bounds.extents.x, bounds.extents.y, -bounds.extents.z),
			new Vector3(-bounds.extents.x, -bounds.extents.y, -bounds.extents.z)
		};
		this.minX = corners[0].x;
		this.maxX = corners[0].x;
		this.minY = corners[0].y;
		this.maxY = corners[0].y;
		this.minZ = corners[0].z;
		this.maxZ = corners[0].z;
		for (int i = 1; i < corners.Length; i++)
		{
			this.minX = Mathf.Min(corners[i].x, this.minX);
			this.maxX = Mathf.Max(corners[i].x, this.maxX);
			this.minY = Mathf.Min(corners[i].y, this.minY);
			this.maxY = Mathf.Max(corners[i].y, this.maxY);
			this.minZ = Mathf.Min(corners[i].z, this.minZ);
			this.maxZ = Mathf.Max(corners[i].z, this.maxZ);
		}
		// Adding the center turns offsets into coordinates: a center x of 5 with an extent of 1
		// gives minX 4 and maxX 6.
		this.minX += bounds.center.x;
		this.maxX += bounds.center.x;
		this.minY += bounds.center.y;
		this.maxY += bounds.center.y;
		this.minZ += bounds.center.z;
		this.maxZ += bounds.center.z;
	}

	public float MaximumSize()
	{
		float x = this.maxX - this.minX;
		float y = this.maxY - this.minY;
		float z = this.maxZ - this.minZ;
		// Returns the length of the box diagonal, so a 3 by 4 by 0 box gives 5.
		return Mathf.Sqrt(x * x + y * y + z * z);
	}

	/// <summary>
	/// The struct arrives by value, so the caller's source is unchanged, and the returned copy
	/// spans the ranges of both boxes.
	/// </summary>
	public static MinMaxVector3 AssignHighestOffsets(MinMaxVector3 source, MinMaxVector3 assignee)
	{
		if (source.minX > assignee.minX)
		{
			source.minX = assignee.minX;
		}
		if (source.maxX < assignee.maxX)
		{
			source.maxX = assignee.maxX;
		}
		if (source.minY > assignee.minY)
		{
			source.minY = assignee.minY;
		}
		if (source.maxY < assignee.maxY)
		{
			source.maxY = assignee.maxY;
		}
		if (source.minZ > assignee.minZ)
		{
			source.minZ = assignee.minZ;
		}
		if (source.maxZ < assignee.maxZ)
		{
			source.maxZ = assignee.maxZ;
		}
		return source;
	}

	public float minX;

	public float maxX;

	public float minY;

	public float maxY;

	public float minZ;

	public float maxZ;
}
