using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	/// <summary>
	/// Mesh effect that multiplies every vertex color of its graphic by one color (the battle log's
	/// life gauge sets it to show normal, damaged or dying life).
	/// </summary>
	[AddComponentMenu("UI/Effects/BlendColor")]
	public class BlendColor : BaseMeshEffect
	{
		public Color color = Color.white;

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
			{
				return;
			}

			var vertexes = new List<UIVertex>();
			vh.GetUIVertexStream(vertexes);

			for (int i = 0; i < vertexes.Count; i++)
			{
				var vertex = vertexes[i];
				Color original = vertex.color;
				vertex.color = original * color;
				vertexes[i] = vertex;
			}

			vh.Clear();
			vh.AddUIVertexTriangleStream(vertexes);
		}
	}
}
