/*
 * One read-only isSingletonObject flag; internal, so only this assembly can implement it.
 */
using UnityEngine;

internal interface ISingletonMonoBehaviour
{
	bool isSingletonObject { get; }
}
