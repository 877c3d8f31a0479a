/*
 * Serializable snapshot of one recorded pose: position and rotation split into float fields, plus
 * the time and score at that moment.
 */
using System;
using UnityEngine;

[Serializable]
public struct RecordObjectBinary
{
	public float pX;

	public float pY;

	public float pZ;

	public float rX;

	public float rY;

	public float rZ;

	public float rW;

	public float timestamp;

	public uint score;

	public RecordObjectBinary(Vector3 pos, Quaternion rot, float timestamp, uint score)
	{
		pX = pos.x;
		pY = pos.y;
		pZ = pos.z;
		rX = rot.x;
		rY = rot.y;
		rZ = rot.z;
		rW = rot.w;
		this.timestamp = timestamp;
		this.score = score;
	}
}
