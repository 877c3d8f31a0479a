/*
 * Scrolls the main and normal texture offsets of the assigned material every frame at set speeds,
 * and puts both back to zero on destroy.
 */
using UnityEngine;

public class UVPanner : MonoBehaviour
{
	public Material Material;

	public float xSpeed;

	public float ySpeed;

	private Vector2 offset;

	/// <summary>
	/// A value of -1 marks an ID not yet looked up; the getters fetch it once on first use.
	/// </summary>
	private int maintexShaderId = -1;

	private int normalShaderId = -1;

	private int MainTexShaderId
	{
		get
		{
			if (maintexShaderId == -1)
			{
				maintexShaderId = Shader.PropertyToID("_MainTex");
			}
			return maintexShaderId;
		}
	}

	private int NormalShaderId
	{
		get
		{
			if (normalShaderId == -1)
			{
				normalShaderId = Shader.PropertyToID("_Normal");
			}
			return normalShaderId;
		}
	}

	public void Update()
	{
		offset.y += Time.deltaTime * ySpeed;
		offset.x += Time.deltaTime * xSpeed;
		Material.SetTextureOffset(MainTexShaderId, offset);
		Material.SetTextureOffset(NormalShaderId, offset);
	}

	private void OnDestroy()
	{
		Material.SetTextureOffset(MainTexShaderId, Vector2.zero);
		Material.SetTextureOffset(NormalShaderId, Vector2.zero);
	}
}
