using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Path search over the dungeon grid (field[x, y], a cell above 0 is walkable). Every step costs
/// the same, so a breadth-first search finds the shortest 4-neighbour path, as A* would.
/// </summary>
public class AStar : MonoBehaviour {

	int[,] field;
	int width;
	int height;

	static readonly int[] dx = { 1, -1, 0, 0 };
	static readonly int[] dy = { 0, 0, 1, -1 };

	public void SetField(int[,] field, int w, int h)
	{
		this.field = field;
		width = w;
		height = h;
	}

	/// <summary>
	/// The cells after start up to and including end. Empty when there is no path.
	/// </summary>
	public List<Point> GetPath(Point start, Point end)
	{
		List<Point> path = new List<Point>();
		Point[,] from = new Point[width, height];
		Queue<Point> open = new Queue<Point>();
		from[start.X, start.Y] = start;
		open.Enqueue(start);

		while (open.Count > 0)
		{
			Point p = open.Dequeue();
			if (p.X == end.X && p.Y == end.Y)
			{
				// Walks back from end to start, leaving start out.
				while (p != start)
				{
					path.Insert(0, p);
					p = from[p.X, p.Y];
				}
				return path;
			}
			for (int i = 0; i < 4; i++)
			{
				int x = p.X + dx[i];
				int y = p.Y + dy[i];
				if (x < 0 || y < 0 || x >= width || y >= height) continue;
				if (field[x, y] <= 0 || from[x, y] != null) continue;
				from[x, y] = p;
				open.Enqueue(new Point(x, y));
			}
		}
		return path;
	}
}
