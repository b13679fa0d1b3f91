/*
 * Draws a normal UI Image, then gives each vertex a second UV set (uv1) that runs from 0 to 1
 * across the mesh's own bounding box. This gives shaders a position normalised to the image's
 * drawn area. The first pass finds the min and max corners and the second pass writes the
 * coordinates.
 */
using UnityEngine;
using UnityEngine.UI;

public class cNormalisedImage : Image
{
	override protected void OnPopulateMesh(UnityEngine.UI.VertexHelper toFill)
	{
		base.OnPopulateMesh(toFill);

		if (toFill.currentVertCount > 0)
		{
			UIVertex _vertex = new UIVertex();

			Vector3 _topLeft = new Vector3();
			Vector3 _bottomRight = new Vector3();

			toFill.PopulateUIVertex(ref _vertex, 0);
			_topLeft = _vertex.position;
			_bottomRight = _vertex.position;

			// Vertex 0 seeds both corners, so the loop starts at 1.
			for (int v = 1; v < toFill.currentVertCount; v++)
			{
				toFill.PopulateUIVertex(ref _vertex, v);
				_topLeft = Vector3.Min(_topLeft, _vertex.position);
				_bottomRight = Vector3.Max(_bottomRight, _vertex.position);
			}

			Vector3 _length = _bottomRight - _topLeft;

			// A zero-width or zero-height mesh gets 0 instead of a division by zero, so every
			// vertex gets 0 on that axis.
			float _inverseX = _length.x > 0f ? 1f / _length.x : 0f;
			float _inverseY = _length.y > 0f ? 1f / _length.y : 0f;

			for (int v = 0; v < toFill.currentVertCount; v++)
			{
				toFill.PopulateUIVertex(ref _vertex, v);
				// Example: for bounds (-50,-20) to (50,20), size 100 by 40, the vertex (0,20) gets
				// uv1 ((0+50)/100, (20+20)/40) = (0.5, 1).
				_vertex.uv1 = new Vector2((_vertex.position.x - _topLeft.x) * _inverseX, (_vertex.position.y - _topLeft.y) * _inverseY);
				toFill.SetUIVertex(_vertex, v);
			}
		}
	}
}
