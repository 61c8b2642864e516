/*
 * Generates each dungeon floor as an integer grid and keeps it for movement queries and the
 * minimap. Make lays out room slots three across and four to six deep, and fills about a third of
 * them with square rooms. It chains the rooms with L-shaped roads in number order, adds random
 * extra roads and usually one stairs cell, then passes the grid to the path finder, DungeonBuilder
 * and, without a map seed, the object builder. Make must run before the query methods, which read
 * field, field_width and field_height. HeroWalked marks walkedField, a copy of the grid, and
 * ShowMap draws it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DungeonMaker : MonoBehaviour {

	/// <summary>
	/// Each slot is Room_Size_Max cells with Corridor_Size cells between slots, so slot x starts at
	/// cell x * 15.
	/// </summary>
	const int Side = 3;
	const int Front_Min = 4;
	const int Front_Max = 7;
	const int Room_Size_Min = 6;
	const int Room_Size_Max = 12;
	const int Corridor_Size = 3;

	/// <summary>
	/// Minimap marks kept above the cell codes 0 to 3, so walkedField can hold both unrevealed
	/// cells and marks.
	/// </summary>
	const int MAP_WALKED = 16;
	const int MAP_STAI = 32;
	const int MAP_HERO = 64;

	public DungeonBuilder builder;
	public DungeonObjectBuilder objectBuilder;

	int side;
	int front;
	bool[,] rooms;
	int[,] room_size;
	int[,] room_numbers;
	int[,] field;
	int field_width;
	int field_height;

	int[,] walkedField;
	static Texture2D lineTex;

	// Use this for initialization
	void Awake () {
	}

	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// init forces a full clear on the first draw, HeroWalked sets change to request a redraw, and
	/// time accumulates frame time between redraws.
	/// </summary>
	bool init = true;
	bool change = true;
	bool showMap = true;
	float time;
	static int one = 0;	/// static初期化順保証

	static Color walkColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	static Color staiColor = new Color(0.25f, 1f, 1f, 1f);
	static Color heroColor = new Color(1f, 0.25f, 0.25f, 1f);
	static Rect rect = new Rect();

	/// <summary>
	/// ダンジョン作る
	/// </summary>
	public void Make(int floor, bool hasMapSeed)
	{
		// Field Setting
		side  = Side;
		// The int Random.Range excludes its maximum, so front is 4, 5 or 6.
		front = Random.Range(Front_Min, Front_Max);
		rooms = new bool[side, front];
		int room_count = 0;
		// Each slot has a 1 in 3 chance of a room, and the layout is rerolled until at least three
		// rooms exist.
		while (room_count < 3)
		{
			room_count = 0;
			for (int x = 0; x < side; x++)
			{
				for (int y = 0; y < front; y++)
				{
					rooms[x, y] = false;
				}
			}

			// Set Rooms
			for (int x = 0; x < side; x++)
			{
				for (int y = 0; y < front; y++)
				{
					rooms[x, y] = Random.Range(0, 3) == 0;
					if (rooms[x, y])
					{
						room_count++;
					}
				}
			}
		}

		// Set Room Size
		room_size = new int[side, front];
		for (int x = 0; x < side; x++)
		{
			for (int y = 0; y < front; y++)
			{
				if (rooms[x, y])
				{
					// Edge lengths run 6 to 11, so a room fits inside its 12-cell slot.
					room_size[x, y] = Random.Range(Room_Size_Min, Room_Size_Max);
				}
			}
		}
		// ---------------------------

		// Set Room Numbers
		room_numbers = new int[side, front];
		int room_no = 0;
		// Numbers rooms 1 to room_count in scan order (x outer, y inner); one pass numbers them
		// all.
		while (room_no < room_count)
		{
			for (int x = 0; x < side; x++)
			{
				for (int y = 0; y < front; y++)
				{
					if (rooms[x, y])
					{
						if (room_numbers[x, y] == 0)
						{
							room_numbers[x, y] = room_no + 1;
							room_no++;
						}
					}
				}
			}
		}
		// ------------------------

		field_width  = 48;
		// Width fits three slots (3 * 12 + 2 * 3 = 42); height fits every row, e.g. front = 5
		// gives 12 * 5 + 3 * 4 = 72.
		field_height = Room_Size_Max * front + Corridor_Size * (front - 1);
		field = new int[field_width, field_height];

		// Add Rooms
		room_no = 1;
		// Numbers follow scan order, so one pass carves every room in number order. That includes
		// the last room, which is matched after room_no already equals room_count. Each room gets a
		// road to the next one, chaining them all.
		while (room_no < room_count)
		{
			for (int x = 0; x < side; x++)
			{
				for (int y = 0; y < front; y++)
				{
					if (rooms[x, y])
					{
						if (room_numbers[x, y] == room_no)
						{
							AddField(field, x, y, room_size[x, y]);
							room_no++;
							if (room_no <= room_count)
							{
								for (int to_x = 0; to_x < side; to_x++)
								{
									for (int to_y = 0; to_y < front; to_y++)
									{
										if (rooms[to_x, to_y])
										{
											if (room_numbers[to_x, to_y] == room_no)
											{
												AddRoad(field, x, y, to_x, to_y);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// --------------------------

		// Add Roads
		for (int x = 0; x < side - 1; x++)
		{
			for (int y = 0; y < front - 1; y++)
			{
				// Apart from the chain, each pair of room slots adjacent in x or y may get a road
				// on a coin flip, adding loops.
				if (rooms[x, y] && rooms[x + 1, y] && Random.Range(0, 2) == 0)
				{
					AddRoad(field, x, y, x + 1, y);
				}
				if (rooms[x, y] && rooms[x, y + 1] && Random.Range(0, 2) == 0)
				{
					AddRoad(field, x, y, x, y + 1);
				}
			}
		}
		// --------------------------
		
		// Add Floor Upper Stairs
		if (floor < 100)
		{
			// Floors from 100 up get no stairs cell.
			AddStairs(field, field_width, field_height);
		}
		else
		{
		}

		// Dungeon Builder
		GameManager gameManager = GetComponentInParent<GameManager>();
		// The path finder and the scene builder receive this same array, so the grid must be
		// complete, stairs included, before these calls.
		gameManager.astar.SetField(field, field_width, field_height);
		builder.Build(field, field_width, field_height);
        if (hasMapSeed)
        {

        }
		else
		{
			// Only without hasMapSeed are objects generated here; BuildForSaveData is this class's
			// route for placing them from given data.
			objectBuilder.Build(floor, field, field_width, field_height);
		}

		// 踏破画像
		walkedField = new int[field_width, field_height];
		// A cell still holding a code 0 to 3 counts as unrevealed on the minimap.
		for (int x = 0; x < field_width; x++)
		{
			for (int y = 0; y < field_height; y++)
			{
				walkedField[x, y] = field[x, y];
			}
		}
	}

	public void BuildForSaveData(IDictionary hero, IList monsters, IList items, IList treasures)
	{
		// Forwards hero, monster, item and treasure data to the object builder in that order.
		objectBuilder.BuildHero(hero);
		objectBuilder.BuildMonster(monsters);
		objectBuilder.BuildItem(items);
		objectBuilder.BuildTreasure(treasures);
	}

	/// <summary>
	/// マップ用の部屋を作成
	/// </summary>
	void AddField(int[,] field, int x, int y, int size)
	{
		// The offset (12 - (size + 1)) / 4 is 1 for sizes 6 and 7 and 0 for 8 to 11; e.g. slot x =
		// 1 with size 6 starts at 15 + 1 = 16 and covers cells 16 to 21.
		int field_x = x * Room_Size_Max + x * Corridor_Size +  (Room_Size_Max - (size+1)) / 4;
		int field_y = y * Room_Size_Max + y * Corridor_Size +  (Room_Size_Max - (size+1)) / 4;

		for (int i = field_x; i < field_x + size; i++)
		{
			for (int j = field_y; j < field_y + size; j++)
			{
				field[i, j] = DungeonBuilder.DungeonField;
			}
		}
	}

	/// <summary>
	/// マップ用の通路を作成
	/// </summary>
	void AddRoad(int[,] field, int x, int y, int next_x, int next_y)
	{
		// Roads join points three cells into each slot (3, 18, 33); a room starts at slot offset 0
		// or 1 and spans at least six cells, so that point lies inside the room.
		int from_center_x = x * Room_Size_Max + x * Corridor_Size + Corridor_Size;
		int from_center_y = y * Room_Size_Max + y * Corridor_Size + Corridor_Size;
		int to_center_x = next_x * Room_Size_Max + next_x * Corridor_Size + Corridor_Size;
		int to_center_y = next_y * Room_Size_Max + next_y * Corridor_Size + Corridor_Size;

		int x_distance = to_center_x - from_center_x;
		int y_distance = to_center_y - from_center_y;

		// A coin flip picks the L shape: vertical leg at the start x then horizontal along the
		// target y, or horizontal along the start y then vertical at the target x. Only empty
		// cells become road, so rooms stay room cells, and each leg tests its end after writing,
		// so the end cell is included.
		if (Random.Range(0, 2) == 0)
		{
			if (y_distance > 0)
			{
				for (int i = 0; true; i++)
				{
					if (field[from_center_x, from_center_y + i] == DungeonBuilder.DungeonNone)
					{
						field[from_center_x, from_center_y + i] = DungeonBuilder.DungeonRoad;
					}
					if (from_center_y + i >= to_center_y)
					{
						break;
					}
				}
			}
			else if (y_distance < 0)
			{
				for (int i = 0; true; i--)
				{
					if (field[from_center_x, from_center_y + i] == DungeonBuilder.DungeonNone)
					{
						field[from_center_x, from_center_y + i] = DungeonBuilder.DungeonRoad;
					}
					if (from_center_y + i <= to_center_y)
					{
						break;
					}
				}
			}

			if (x_distance > 0)
			{
				for (int i = 0; true; i++)
				{
					if (field[from_center_x + i, to_center_y] == DungeonBuilder.DungeonNone)
					{
						field[from_center_x + i, to_center_y] = DungeonBuilder.DungeonRoad;
					}
					if (from_center_x + i >= to_center_x)
					{
						break;
					}
				}
			}
			else if (x_distance < 0)
			{
				for (int i = 0; true; i--)
				{
					if (field[from_center_x + i, to_center_y] == DungeonBuilder.DungeonNone)
					{
						field[from_center_x + i, to_center_y] = DungeonBuilder.DungeonRoad;
					}
					if (from_center_x + i <= to_center_x)
					{
						break;
					}
				}
			}
		}
		else
		{
			if (x_distance > 0)
			{
				for (int i = 0; true; i++)
				{
					if (field[from_center_x + i, from_center_y] == DungeonBuilder.DungeonNone)
					{
						field[from_center_x + i, from_center_y] = DungeonBuilder.DungeonRoad;
					}
					if (from_center_x + i >= to_center_x)
					{
						break;
					}
				}
			}
			else if (x_distance < 0)
			{
				for (int i = 0; true; i--)
				{
					if (field[from_center_x + i, from_center_y] == DungeonBuilder.DungeonNone)
					{
						field[from_center_x + i, from_center_y] = DungeonBuilder.DungeonRoad;
					}
					if (from_center_x + i <= to_center_x)
					{
						break;
					}
				}
			}

			if (y_distance > 0)
			{
				for (int i = 0; true; i++)
				{
					if (field[to_center_x, from_center_y + i] == DungeonBuilder.DungeonNone)
					{
						field[to_center_x, from_center_y + i] = DungeonBuilder.DungeonRoad;
					}
					if (from_center_y + i >= to_center_y)
					{
						break;
					}
				}
			}
			else if (y_distance < 0)
			{
				for (int i = 0; true; i--)
				{
					if (field[to_center_x, from_center_y + i] == DungeonBuilder.DungeonNone)
					{
						field[to_center_x, from_center_y + i] = DungeonBuilder.DungeonRoad;
					}
					if (from_center_y + i <= to_center_y)
					{
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// 場所用の階段を作成
	/// </summary>
	/// <param name="field"></param>
	/// <param name="field_width"></param>
	/// <param name="field_height"></param>
	void AddStairs(int[,] field, int field_width, int field_height)
	{
        // Rescans until one room cell passes a 1 in 128 roll and has no empty or off-grid cell in
        // its 3 x 3 block, then marks it as stairs.
        while (true)
        {
            for (int x = 0; x < field_width; x++)
            {
                for (int y = 0; y < field_height; y++)
                {
                    if (field[x, y] == DungeonBuilder.DungeonField
                        && Random.Range(0, 128) == 0
                        && !IsWallAround(field, x, y, field_width, field_height))
                    {
                        field[x, y] = DungeonBuilder.DungeonStairs;
                        return;
                    }
                }
            }
        }
	}

	/// <summary>
	/// 周りが壁かどうかを判定
	/// </summary>
	bool IsWallAround(int[,] field, int x, int y, int field_width, int field_height)
	{
		for (int i = x - 1; i <= x + 1; i++)
		{
			for (int j = y - 1; j <= y + 1; j++)
			{
                if (i < 0 || j < 0 || i > field_width || j > field_height)
                {
                    return true;
                }
                if (field[i, j] == DungeonBuilder.DungeonNone)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// マスが移動可能かどうかを返す
	/// </summary>
	public bool CanMove(int x, int y)
	{
		if (x < 0 || y < 0 || x >= field_width || y >= field_height)
		{
			return false;
		}
		return field[x, y] > DungeonBuilder.DungeonNone;
	}

	/// <summary>
	/// マスが階段かどうかを返す
	/// </summary>
	public bool IsStair(int x, int y)
	{
		if (x < 0 || y < 0 || x >= field_width || y >= field_height)
		{
			return false;
		}
		return field[x, y] == DungeonBuilder.DungeonStairs;
	}

	/// <summary>
	/// マスが道かどうかを返す
	/// </summary>
	public bool IsRoad(int x, int y)
	{
		// Unlike the nearby queries this does no range check, so x and y must already be inside
		// the grid.
		return field[x, y] == DungeonBuilder.DungeonRoad;
	}

	/// <summary>
	/// マスが地部屋かどうかを返す
	/// </summary>
	public bool IsField(int x, int y)
	{
		if (x >= 0 && x < field_width && y >= 0 && y < field_height)
		{
			return field[x, y] == DungeonBuilder.DungeonField;
		}
		return false;
	}

	/// <summary>
	/// ランダムに移動可能なマスを返す
	/// </summary>
	public Point GetRandomPoint()
	{
		// Samples until it hits a room cell, so roads and stairs are never returned; after Make at
		// least three rooms exist.
		while (true)
		{
			int x = Random.Range(0, field_width);
			int y = Random.Range(0, field_height);
			if (field[x, y] == DungeonBuilder.DungeonField)
			{
				return new Point(x, y);
			}
		}

	}

	public void ShowMap(bool visible, Image map)
	{
		showMap = visible;
		// Called each frame while shown, it only accumulates Time.deltaTime until time passes 0.25
		// seconds, then subtracts 0.25 and repaints if change is set, so redraws happen at most
		// about four times a second.
		if (showMap && time > 0.25f)
		{
			time -= 0.25f;
			if (change)
			{
				change = false;
				if (init)
				{
					// One pixel per cell; the tallest grid (front = 6) is 87 cells, inside the 256
					// x 256 area cleared here. SetPixel needs the texture to be readable.
					for (int x = 0; x < 256; x++)
					{
						for (int y = 0; y < 256; y++)
						{
							map.sprite.texture.SetPixel(x, y, Color.clear);
						}
					}
					init = false;
				}
				for (int x = 0; x < field_width; x++)
				{
					for (int y = 0; y < field_height; y++)
					{
						if (walkedField[x, y] == MAP_WALKED || walkedField[x, y] == MAP_STAI || walkedField[x, y] == MAP_HERO)
						{
							if (walkedField[x, y] == MAP_WALKED)
							{
								map.sprite.texture.SetPixel(x, y, walkColor);
							}
							else if (walkedField[x, y] == MAP_STAI)
							{
								map.sprite.texture.SetPixel(x, y, staiColor);
							}
							else
							{
								map.sprite.texture.SetPixel(x, y, heroColor);
							}
						}
						else
						{
							map.sprite.texture.SetPixel(x, y, Color.clear);
						}
					}
				}

				map.sprite.texture.Apply();
			}
			map.enabled = true;
		}
		else if (!showMap)
		{
			map.enabled = false;
		}
		else
		{
			time += Time.deltaTime;
		}
	}

	public void HeroWalked(Vector3 moveTarget)
	{
		// World x and z round to a cell, e.g. (10.4, 0, 20.6) gives cell (10, 21).
		int mapX = (int)Mathf.Round(moveTarget.x);
		int mapY = (int)Mathf.Round(moveTarget.z);

		for (int x = 0; x < field_width; x++)
		{
			for (int y = 0; y < field_height; y++)
			{
				// Ground cells and old hero marks strictly within five cells on both axes become
				// MAP_WALKED; for cell (10, 21) that is x 6 to 14 and y 17 to 25. Turning MAP_HERO
				// back to MAP_WALKED erases the previous hero position.
				if (walkedField[x, y] == DungeonBuilder.DungeonField || walkedField[x, y] == DungeonBuilder.DungeonRoad || walkedField[x, y] == DungeonBuilder.DungeonStairs || walkedField[x, y] == MAP_HERO)
				{
					if (walkedField[x, y] != MAP_STAI && mapX-5 < x && mapX+5 > x && mapY-5 < y && mapY+5 > y)
					{
						walkedField[x, y] = MAP_WALKED;
					}
				}
				// A revealed stairs cell turns its 3 x 3 block into MAP_STAI, which later calls
				// keep unless the hero mark overwrites it.
				if (walkedField[x, y] == MAP_WALKED && field[x, y] == DungeonBuilder.DungeonStairs)
				{
					for (int i = -1; i < 2; i++)
					{
						for (int j = -1; j < 2; j++)
						{
							if (x + i >= 0 && y + j >= 0)
							{
								walkedField[x + i, y + j] = MAP_STAI;
							}
						}
					}
				}
			}
		}

		// The hero is drawn as the 3 x 3 block around its cell, and change asks ShowMap to
		// repaint.
		for (int i = -1; i < 2; i++)
		{
			for (int j = -1; j < 2; j++)
			{
				if (mapX + i >= 0 && mapY + j >= 0)
				{
					walkedField[mapX + i, mapY + j] = MAP_HERO;
				}
			}
		}
		change = true;
	}
}
