/*
 * Draws an outline behind a UI graphic by copying its vertex stream eight times, each copy shifted
 * by the effect distance in one of eight directions and tinted with the effect color, then
 * rebuilding the mesh with the original vertices last so they render on top. Each property setter
 * stores its value and marks the graphic's vertices dirty so the mesh is regenerated.
 */
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Effects/Extensions/Nicer Outline")]
	public sealed class NicerOutline : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);

		[SerializeField]
		private bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get
			{
				return this.m_EffectColor;
			}
			set
			{
				this.m_EffectColor = value;
				if (base.graphic != null)
				{
					base.graphic.SetVerticesDirty();
				}
			}
		}

		public Vector2 effectDistance
		{
			get
			{
				return this.m_EffectDistance;
			}
			set
			{
				// Each axis is clamped to -600..600, and an unchanged value returns without
				// dirtying the graphic.
				if (value.x > 600f)
				{
					value.x = 600f;
				}
				if (value.x < -600f)
				{
					value.x = -600f;
				}
				if (value.y > 600f)
				{
					value.y = 600f;
				}
				if (value.y < -600f)
				{
					value.y = -600f;
				}
				if (this.m_EffectDistance == value)
				{
					return;
				}
				this.m_EffectDistance = value;
				if (base.graphic != null)
				{
					base.graphic.SetVerticesDirty();
				}
			}
		}

		public bool useGraphicAlpha
		{
			get
			{
				return this.m_UseGraphicAlpha;
			}
			set
			{
				this.m_UseGraphicAlpha = value;
				if (base.graphic != null)
				{
					base.graphic.SetVerticesDirty();
				}
			}
		}

		/// <summary>
		/// Turns vertices start..end-1 into shadow vertices in place and appends an untouched copy
		/// of each, so the unshifted block always ends up last in the list.
		/// </summary>
		private void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			int neededCapacity = verts.Count * 2;
			if (verts.Capacity < neededCapacity)
			{
				verts.Capacity = neededCapacity;
			}
			for (int i = start; i < end; i++)
			{
				UIVertex item = verts[i];
				verts.Add(item);
				Vector3 position = item.position;
				position.x += x;
				position.y += y;
				item.position = position;
				Color32 shadowColor = color;
				if (this.m_UseGraphicAlpha)
				{
					// The vertex's own alpha is read before the vertex is overwritten: effect
					// alpha 128 on vertex alpha 255 stays 128, and on vertex alpha 0 it becomes 0.
					shadowColor.a = (byte)(shadowColor.a * verts[i].color.a / 255);
				}
				item.color = shadowColor;
				verts[i] = item;
			}
		}

		private void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			int neededCapacity = verts.Count * 2;
			if (verts.Capacity < neededCapacity)
			{
				verts.Capacity = neededCapacity;
			}
			this.ApplyShadowZeroAlloc(verts, color, start, end, x, y);
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!this.IsActive())
			{
				return;
			}
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			Text text = GetComponent<Text>();
			float bestFitScale = 1f;
			if (text && text.resizeTextForBestFit)
			{
				// A best-fit size of 20 with a maximum of 41 gives 20/40 = 0.5, so a distance of 1
				// becomes 0.5.
				bestFitScale = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);
			}
			float distanceX = this.effectDistance.x * bestFitScale;
			float distanceY = this.effectDistance.y * bestFitScale;
			int start = 0;
			int end = verts.Count;
			// With N vertices, this pass shadows 0..N-1 and appends the originals at N..2N-1; each
			// later pass shadows the trailing block and appends it again, leaving 9N vertices with
			// the originals last.
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, distanceX, distanceY);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, distanceX, -distanceY);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, -distanceX, distanceY);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, -distanceX, -distanceY);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, distanceX, 0f);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, -distanceX, 0f);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, 0f, distanceY);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, 0f, -distanceY);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
