/*
 * Mirrors a graphic's vertices across the center of its rect, horizontally, vertically or both,
 * whenever the graphic rebuilds its mesh; the Mesh overload does nothing.
 */
namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Effects/Extensions/Flippable")]
	[RequireComponent(typeof(RectTransform), typeof(Graphic))]
	[DisallowMultipleComponent]
	public class UIFlippable : MonoBehaviour, IMeshModifier
	{
		[SerializeField]
		private bool m_Horizontal;

		[SerializeField]
		private bool m_Veritical;

		public bool horizontal
		{
			get
			{
				return this.m_Horizontal;
			}
			set
			{
				this.m_Horizontal = value;
			}
		}

		public bool vertical
		{
			get
			{
				return this.m_Veritical;
			}
			set
			{
				this.m_Veritical = value;
			}
		}

		protected void OnValidate()
		{
			// Inspector edits redraw the mesh through this call; the property setters only store
			// the flag.
			GetComponent<Graphic>().SetVerticesDirty();
		}

		public void ModifyMesh(VertexHelper verts)
		{
			RectTransform rectTransform = (RectTransform)transform;
			for (int i = 0; i < verts.currentVertCount; i++)
			{
				UIVertex vertex = default(UIVertex);
				verts.PopulateUIVertex(ref vertex, i);
				// x + (cx - x) * 2 equals 2cx - x, so with center 5 the value 2 becomes 8.
				vertex.position = new Vector3(this.m_Horizontal ? (vertex.position.x + (rectTransform.rect.center.x - vertex.position.x) * 2f) : vertex.position.x, this.m_Veritical ? (vertex.position.y + (rectTransform.rect.center.y - vertex.position.y) * 2f) : vertex.position.y, vertex.position.z);
				verts.SetUIVertex(vertex, i);
			}
		}

		public void ModifyMesh(Mesh mesh)
		{
		}
	}
}
