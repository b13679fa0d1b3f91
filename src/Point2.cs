using System;

/// <summary>
/// An integer pair, shown in the inspector.
/// </summary>
[Serializable]
public struct Point2
{
	public int x;
	public int y;

	public Point2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
