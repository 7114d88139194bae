/*
 * Mesh effect that recolours a UI graphic's vertices along a Gradient. Each vertex's position on
 * the chosen axis is mapped from the mesh's own minimum and maximum to 0..1, and the gradient's
 * colour at that point replaces the vertex colour. The mesh is then rebuilt as a triangle stream.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	[AddComponentMenu("UI/Effects/Gradient")]
	public class UIGradient : BaseMeshEffect
	{
		private enum Direction
		{
			Vertical,
			Horizontal
		}

		[SerializeField]
		private Direction _direction = Direction.Vertical;

		[SerializeField]
		private Gradient _gradient;

		public void SetGradient(Gradient gradient)
		{
			_gradient = gradient;
		}

		// Gradient更新用
		public void UpdateGradient()
		{
			OnEnable();
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
			{
				return;
			}

			var vertexes = new List<UIVertex>();
			vh.GetUIVertexStream(vertexes);

			if (vertexes == null || vertexes.Count == 0 || _gradient == null)
			{
				return;
			}

			// verticalの場合
			float yMax = vertexes.Select(vertex => vertex.position.y).Max();
			float yMin = vertexes.Select(vertex => vertex.position.y).Min();

			// horizontalの場合
			float xMax = vertexes.Select(vertex => vertex.position.x).Max();
			float xMin = vertexes.Select(vertex => vertex.position.x).Min();

			for (int i = 0; i < vertexes.Count; i++)
			{
				UIVertex vertex = vertexes[i];

				if (_direction == Direction.Vertical)
				{
					// Example: with yMin 0 and yMax 100, a vertex at y 25 samples the gradient at
					// 0.25. Its existing colour is overwritten, not multiplied.
					vertex.color = _gradient.Evaluate((vertex.position.y - yMin) / (yMax - yMin));
				}
				else
				{
					vertex.color = _gradient.Evaluate((vertex.position.x - xMin) / (xMax - xMin));
				}
				vertexes[i] = vertex;
			}

			vh.Clear();
			vh.AddUIVertexTriangleStream(vertexes);
		}
	}
}
