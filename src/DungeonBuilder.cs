/*
 * Turns an integer cell grid into scene objects, each parented to this component's transform, with
 * cell (x, y) placed at world (x, 0, y). Build visits every cell. A non-empty cell gets a floor or
 * stairs piece. Each side facing empty space asks IsBuildWall whether a wall belongs there, and
 * passes that answer to InstantiateWall, which may also lay a joining floor tile. The number of
 * open sides decides InstantiateCorner's work, and InstantiateArch marks where a room meets a
 * road.
 */
using UnityEngine;

public class DungeonBuilder : MonoBehaviour {

	/// <summary>
	/// Cell codes stored in the grid; the ground tests in this document use value &gt; DungeonNone,
	/// so any new ground kind must stay above zero.
	/// </summary>
	public const int DungeonNone  = 0;
	public const int DungeonField = 1;
	public const int DungeonRoad  = 2;
	public const int DungeonStairs  = 3;

	public GameObject[] floorPrefabs;
	public GameObject[] wallPrefabs;
	public GameObject[] wall_2_Prefabs;
	public GameObject[] cornerPrefabs;
	public GameObject archPrefab;
	public GameObject stairsPrefab;

	/// <summary>
	/// Set by Build; InstantiateWall reads neighbours from this member rather than a parameter, so
	/// it is only valid after Build has assigned it.
	/// </summary>
	int[,] field;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// fieldからダンジョンを生成
	/// </summary>
	public void Build(int[,] field, int field_width, int field_height)
	{
		this.field = field;

		for (int x = 0; x < field_width; x++)
		{
			for (int y = 0; y < field_height; y++)
			{
				if (field[x, y] != DungeonNone)
				{
					if (field[x, y] == DungeonStairs)
					{
						// Stairs take the place of the cell's floor tile rather than sitting on
						// one.
						GameObject stairs = Instantiate(stairsPrefab, new Vector3(x-0.25f, 1, y+0.5f), transform.rotation);
						stairs.transform.Rotate(0f, 180f, 0);
						stairs.transform.parent = transform;
					}
					else
					{
						GameObject floor = Instantiate(floorPrefabs[Random.Range(0, floorPrefabs.Length)], new Vector3(x, 0, y), transform.rotation);
						floor.transform.parent = transform;
					}

					// count and the four flags record which sides border empty space, for
					// InstantiateCorner.
					int count = 0;
					bool right = false;
					bool left = false;
					bool front = false;
					bool rear = false;
					// Right
					if (x + 1 > field_width || (x + 1 < field_width && field[x + 1, y] == DungeonNone))
					{
						count++;
						right = true;
						// Walls stand two units from the cell centre, rotated 270, 90, 180 or 0
						// degrees for +x, -x, +y, -y. InstantiateWall is called even when
						// IsBuildWall says no, because it may still lay a joining floor tile.
						InstantiateWall(x, y, 2, 0, 270f, IsBuildWall(field, x, y, field_width, field_height, WallDirection.Rignt));
					}
					// Left
					if (x - 1 < 0 || (x - 1 >= 0 && field[x - 1, y] == DungeonNone))
					{
						count++;
						left = true;
						InstantiateWall(x, y, -2, 0, 90f, IsBuildWall(field, x, y, field_width, field_height, WallDirection.Left));
					}
					// Front
					if (y + 1 > field_height || (y + 1 < field_height && field[x, y + 1] == DungeonNone))
					{
						count++;
						front = true;
						InstantiateWall(x, y, 0, 2, 180f, IsBuildWall(field, x, y, field_width, field_height, WallDirection.Top));
					}
					// Rear
					if (y - 1 < 0 || (y - 1 >= 0 && field[x, y - 1] == DungeonNone))
					{
						count++;
						rear = true;
						InstantiateWall(x, y, 0, -2, 0f, IsBuildWall(field, x, y, field_width, field_height, WallDirection.Bottom));
					}

					InstantiateCorner(x, y, right, left, front, rear, count);

					InstantiateArch(field, x, y, field_width, field_height);
				}
			}
		}
	}

	/// <summary>
	/// With isBuildWall set, it uses the wall_2 set on a 1 in 16 roll (wall_no == 0 out of 0 to 15,
	/// as the int Random.Range excludes its maximum) and the normal set otherwise. The joining tile
	/// sits halfway toward the wall: addX / 2 is integer division, so ±2 becomes ±1; e.g. cell (5,
	/// 7) with the +x wall gets a tile at (6, 0, 7).
	/// </summary>
	void InstantiateWall(int x, int y, int addX, int addY, float rotate, bool isBuildWall)
	{
		if (isBuildWall)
		{
			// Wall
			int wall_no = Random.Range(0, 16);
			if (wall_no == 0)
			{
				GameObject wall = Instantiate(wall_2_Prefabs[Random.Range(0, wall_2_Prefabs.Length)], new Vector3(x+addX, 0, y+addY), transform.rotation);
				wall.transform.Rotate(0f, rotate, 0f);
				wall.transform.parent = transform;
			}
			else
			{
				GameObject wall = Instantiate(wallPrefabs[Random.Range(0, wallPrefabs.Length)], new Vector3(x+addX, 0, y+addY), transform.rotation);
				wall.transform.Rotate(0f, rotate, 0f);
				wall.transform.parent = transform;
			}
		}

		// The joining tile is considered for room cells, and for road cells with no room cell
		// among their four neighbours; it is laid if a wall was built or if neither x neighbour is
		// road.
		if ((field[x, y] == DungeonRoad
			 && field[x + 1, y] != DungeonField
			 && field[x - 1, y] != DungeonField
			 && field[x, y + 1] != DungeonField
			 && field[x, y - 1] != DungeonField)
			|| field[x, y] == DungeonField)
		{
			// Floor
			if (isBuildWall || !(field[x + 1, y] == DungeonRoad || field[x - 1, y] == DungeonRoad))
			{
				GameObject floor = Instantiate(floorPrefabs[Random.Range(0, floorPrefabs.Length)], new Vector3(x+ addX / 2, 0, y+ addY / 2), transform.rotation);
				floor.transform.parent = transform;
			}
		}
	}

	/// <summary>
	/// Acts only when exactly two adjacent sides are open (opposite pairs return early), placing
	/// one corner at their shared diagonal; e.g. right and front open gives (x+1, 0, y+1) at 180
	/// degrees, left and rear gives (x-1, 0, y-1) at 0 degrees.
	/// </summary>
	void InstantiateCorner(int x, int y, bool right, bool left, bool front, bool rear, int buildWallCount)
	{
		if ((right && left) || (front && rear))
		{
			return;
		}

		if (buildWallCount == 2)
		{
			float horizontalMove = right ? 1f : -1f;
			float verticalMove = front ? 1f : -1f;
			float rotate = 0f;
			if (right && front)
			{
				rotate = 180f;
			}
			else if (right && rear)
			{
				rotate = 270f;
			}
			else if (left && rear)
			{
				rotate = 0f;
			}
			else if (left && front)
			{
				rotate = 90f;
			}

			GameObject corner = Instantiate(cornerPrefabs[Random.Range(0, cornerPrefabs.Length)], new Vector3(x + horizontalMove, 0, y + verticalMove), transform.rotation);
			corner.transform.Rotate(0f, rotate, 0f);
			corner.transform.parent = transform;
		}
	}

	/// <summary>
	/// For a room cell, tests +x, -x, +y, -y in that order and places one arch for the first road
	/// neighbour only, two units out and half a unit to the side.
	/// </summary>
	void InstantiateArch(int[,] field, int x, int y, int w, int h)
	{
		if (field[x, y] == DungeonField)
		{
			if (field[x + 1, y] == DungeonRoad)
			{
				GameObject arch = Instantiate(archPrefab, new Vector3(x + 2, 0, y - 0.5f), transform.rotation);
				arch.transform.Rotate(0f, 90f, 0f);
				arch.transform.parent = transform;
			}
			else if (x - 1 >= 0 && field[x - 1, y] == DungeonRoad)
			{
				GameObject arch = Instantiate(archPrefab, new Vector3(x - 2, 0, y + 0.5f), transform.rotation);
				arch.transform.Rotate(0f, 270f, 0f);
				arch.transform.parent = transform;
			}
			else if (field[x, y + 1] == DungeonRoad)
			{
				GameObject arch = Instantiate(archPrefab, new Vector3(x + 0.5f, 0, y + 2), transform.rotation);
				arch.transform.Rotate(0f, 0f, 0f);
				arch.transform.parent = transform;
			}
			else if (y - 1 >= 0 && field[x, y - 1] == DungeonRoad)
			{
				GameObject arch = Instantiate(archPrefab, new Vector3(x - 0.5f, 0, y - 2), transform.rotation);
				arch.transform.Rotate(0f, 180f, 0f);
				arch.transform.parent = transform;
			}
		}
	}

	/// <summary>
	/// Rignt, Left, Top and Bottom are the +x, -x, +y and -y sides as Build passes them.
	/// </summary>
	enum WallDirection
	{
		Rignt,
		Left,
		Top,
		Bottom
	}

	/// <summary>
	/// res counts ground cells among the three along the wall in the cell's own line (column x for
	/// Rignt/Left, row y for Top/Bottom); hasLeftSpace is set when the three cells beyond the wall
	/// are road at exactly one end and empty otherwise. Both together drop the wall; e.g. Rignt at
	/// (5, 5) with column 5 rows 4 to 6 all ground and column 6 holding road, empty, empty returns
	/// false. When a range check fails res stays 0, so this rule cannot fire.
	/// </summary>
	bool IsBuildWall(int[,] field, int x, int y, int w, int h, WallDirection d)
	{
		int res = 0;
		bool hasLeftSpace = false;
		switch (d)
		{
		case WallDirection.Rignt:
			if (x + 1 < w && y - 1 >= 0 && y + 1 < h)
			{
				for (int i = y - 1; i <= y + 1; i++)
				{
					if (field[x, i] > DungeonNone)
					{
						res++;
					}
				}
				if (field[x + 1, y - 1] == DungeonRoad
					&& field[x + 1, y + 0] == DungeonNone
					&& field[x + 1, y + 1] == DungeonNone)
				{
					hasLeftSpace = true;
				}
				if (field[x + 1, y - 1] == DungeonNone
					&& field[x + 1, y + 0] == DungeonNone
					&& field[x + 1, y + 1] == DungeonRoad)
				{
					hasLeftSpace = true;
				}
			}
			break;

		case WallDirection.Left:
			if (x - 1 >= 0 && y - 1 >= 0 && y + 1 < h)
			{
				for (int i = y - 1; i <= y + 1; i++)
				{
					if (field[x, i] > DungeonNone)
					{
						res++;
					}
				}
				if (field[x - 1, y - 1] == DungeonRoad
					&& field[x - 1, y + 0] == DungeonNone
					&& field[x - 1, y + 1] == DungeonNone)
				{
					hasLeftSpace = true;
				}
				if (field[x - 1, y - 1] == DungeonNone
					&& field[x - 1, y + 0] == DungeonNone
					&& field[x - 1, y + 1] == DungeonRoad)
				{
					hasLeftSpace = true;
				}
			}
			break;

		case WallDirection.Top:
			if (x - 1 >= 0 && x + 1 < w && y + 1 < h)
			{
				for (int i = x - 1; i <= x + 1; i++)
				{
					if (field[i, y] > DungeonNone)
					{
						res++;
					}
				}
				if (field[x - 1, y + 1] == DungeonRoad
					&& field[x + 0, y + 1] == DungeonNone
					&& field[x + 1, y + 1] == DungeonNone)
				{
					hasLeftSpace = true;
				}
				if (field[x - 1, y + 1] == DungeonNone
					&& field[x + 0, y + 1] == DungeonNone
					&& field[x + 1, y + 1] == DungeonRoad)
				{
					hasLeftSpace = true;
				}
			}
			break;

		case WallDirection.Bottom:
			if (x - 1 >= 0 && x + 1 < w && y - 1 >= 0)
			{
				for (int i = x - 1; i <= x + 1; i++)
				{
					if (field[i, y] > DungeonNone)
					{
						res++;
					}
				}
				if (field[x - 1, y - 1] == DungeonRoad
					&& field[x + 0, y - 1] == DungeonNone
					&& field[x + 1, y - 1] == DungeonNone)
				{
					hasLeftSpace = true;
				}
				if (field[x - 1, y - 1] == DungeonNone
					&& field[x + 0, y - 1] == DungeonNone
					&& field[x + 1, y - 1] == DungeonRoad)
				{
					hasLeftSpace = true;
				}
			}
			break;
		}
		if (res == 3 && hasLeftSpace)
		{
			return false;
		}

		// A road cell gets no +x or -x wall when a room cell lies at y±1, and no +y or -y wall
		// when a room cell lies at x±1.
		if (field[x, y] == DungeonRoad)
		{
			switch (d)
			{
			case WallDirection.Rignt:
			case WallDirection.Left:
				if (field[x, y + 1] == DungeonField || field[x, y - 1] == DungeonField)
				{
					return false;
				}
				break;

			case WallDirection.Top:
			case WallDirection.Bottom:
				if (field[x + 1, y] == DungeonField || field[x - 1, y] == DungeonField)
				{
					return false;
				}
				break;
			}
		}


		return true;
	}
}
