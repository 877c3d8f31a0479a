using UnityEngine;

/// <summary>
/// Combines meshes for static batching when the object wakes.
/// </summary>
public class Batch : MonoBehaviour {
	[SerializeField]
	private GameObject[] batchChildren;

	/// <summary>
	/// A null or empty array batches every child under this object; otherwise only the listed objects are
	/// combined, with this object as root.
	/// </summary>
	private void Awake()
	{
		// if array isn't set batch all
		if(batchChildren == null || batchChildren.Length == 0)
			StaticBatchingUtility.Combine(gameObject);
		else
			StaticBatchingUtility.Combine(batchChildren, gameObject);
	}
}
