/*
 * Picks the shared material for a shading type: Default and Christmas share the default material,
 * NEON gets the neon one, and any other value throws.
 */
using System;
using UnityEngine;

public static class ShadingTypeExtensions
{
	public static Material GetMaterial(this ShadingType shadingType)
	{
		switch (shadingType)
		{
			case ShadingType.Default:
			case ShadingType.Christmas:
				return ShadingMaterialReferencer.DefaultMaterial;
			case ShadingType.NEON:
				return ShadingMaterialReferencer.NeonMaterial;
			default:
				throw new MissingMemberException(string.Format("Material for ShadingType {0} not found.", shadingType));
		}
	}
}
