/*
 * Builds a prison section as a run of slices laid out along z, sharing static state between calls.
 * SetLength resets the room list and the count of remaining slices. After that, CreateFirst,
 * CreateInterior and CreateLast each instantiate slice prefab 5 at their index, and each
 * decrements remainingLength, as CreateBlank also does. addRooms carves rectangular rooms out of
 * the x columns that are still free at an index. Each slice asks every room which wall piece,
 * corner or entrance lies at each column, and turns the answers into a walkability mask for
 * makeFencing and into fence obstacles. horizontalSpacing counts interior slices since the last
 * partition wall so that partitions stay apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class Prison : Slice
{
	/// <summary>
	/// Inclusive integer range of cells.
	/// </summary>
	public class Span
	{
		public int start;
		public int end;

		public bool Contains (int t)
		{
			if (t >= start && t <= end)
			{
				return true;
			}
			
			return false;
		}

		public bool Touches (int t)
		{
			// Allows a one-cell margin, so a span of 3..5 touches every t from 2 to 6.
			if (t >= start - 1 && t <= end + 1)
			{
				return true;
			}
			
			return false;
		}

		public int Width ()
		{
			// Inclusive count: 3..5 has width 3.
			return end - start + 1;
		}

		/// <summary>
		/// Narrows this span in place and returns the same instance, or null when it is narrower
		/// than minWidth.
		/// </summary>
		public Span RandomSubSpan (int minWidth, int maxWidth)
		{
			if (Width() < minWidth)
			{
				return null;
			}

			// The integer Range excludes its maximum: with Width 5, minWidth 3 and maxWidth 6 this
			// is Range(3,5), which gives 3 or 4. When both bounds are equal it returns minWidth.
			int width = Random.Range(minWidth, Mathf.Min(maxWidth, Width()));

			// Trims one cell per step from a randomly chosen side until the width is reached, so
			// the sub-span can sit anywhere inside the original.
			for (int i = Width() - width; i > 0; i--)
			{
				if (Random.Range(0,2) == 0)
				{
					start++;
				}
				else
				{
					end--;
				}
			}

			return this;
		}
	}

	/// <summary>
	/// Rectangle of x columns by z slice indices, both inclusive.
	/// </summary>
	public class Room
	{
		public Span xSpan;
		public Span zSpan;

		public enum Component { None, Entrance, Vertical_Left, Vertical_Right, Horizontal, Corner_NE, Corner_SE, Corner_SW, Corner_NW }

		public bool Contains (int x, int z)
		{
			if (xSpan.Contains(x) && zSpan.Contains(z))
			{
				return true;
			}
			
			return false;
		}

		public bool Touches (int x, int z)
		{
			if (xSpan.Touches(x) && zSpan.Touches(z))
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Corners are tested first, so a corner cell is never reported as a wall or an entrance.
		/// </summary>
		public Component RoomComponent (int x, int z)
		{
			if (x == xSpan.start && z == zSpan.start)
			{
				return Component.Corner_SW;
			}
			else if (x == xSpan.start && z == zSpan.end)
			{
				return Component.Corner_NW;
			}
			else if (x == xSpan.end && z == zSpan.start)
			{
				return Component.Corner_SE;
			}
			else if (x == xSpan.end && z == zSpan.end)
			{
				return Component.Corner_NE;
			}
			else if (x == xSpan.start || x == xSpan.end)
			{
				if (zSpan.Contains(z))
				{
					// The middle cell of a side wall becomes an entrance on one call in four, so
					// repeated calls for the same cell can differ.
					if (z - zSpan.start == zSpan.Width()/2 && Random.Range(0,4) == 0)
					{
						return Component.Entrance;
					}

					if (x == xSpan.start)
					{
						return Component.Vertical_Left;
					}
					else
					{
						return Component.Vertical_Right;
					}
				}
			}
			else if (z == zSpan.start || z == zSpan.end)
			{
				if (xSpan.Contains(x))
				{
					// Front and back walls always open in the middle: for xSpan 2..6 the width is
					// 5, 5/2 is 2, and column 4 is the entrance.
					if (x - xSpan.start == xSpan.Width()/2)
					{
						return Component.Entrance;
					}
					
					return Component.Horizontal;
				}
			}

			return Component.None;
		}
	}

	/// <summary>
	/// Slices still to be built in the current section; each creator takes one.
	/// </summary>
	private static int remainingLength;

	/// <summary>
	/// Index of the entrance slice; addRooms skips the two slices after it.
	/// </summary>
	private static int fencingStart;

	/// <summary>
	/// Created only by SetLength; CreateFirst, CreateInterior and CreateLast all read it.
	/// </summary>
	private static List<Room> rooms;

	private static int minRoomLength = 3;
	private static int minRoomWidth = 3;
	private static int maxRoomWidth = 6;

	/// <summary>
	/// Interior slices since the last partition wall, or since CreateLast reset it.
	/// </summary>
	private static int horizontalSpacing;

	public static void SetLength (int length)
	{
		remainingLength = length;

		rooms = new List<Room>();
	}

	/// <summary>
	/// Adds rooms whose back wall starts at slice ind, at most one per free run of columns.
	/// </summary>
	private void addRooms (int ind, bool first)
	{
		//If it's right after the entrance, return
		if (ind == fencingStart + 1 || ind == fencingStart + 2)
		{
			return;
		}

		//If there isn't enough room left, return
		if (remainingLength - 2 < minRoomLength)
		{
			return;
		}

		int maxRoomLength = Mathf.Min(5, remainingLength - 2);

		//First, find all the open spaces in the x axis
		bool[] openSpaceMap = new bool[walkability.Length];

		// A column counts as open only if no existing room touches it at this slice, so the
		// one-cell margin keeps new rooms off the walls of existing ones.
		for (int i = 0; i < openSpaceMap.Length; i++)
		{
			openSpaceMap[i] = true;
			foreach (Room room in rooms)
			{
				if (room.Touches(i, ind))
				{
					openSpaceMap[i] = false;
					break;
				}
			}
		}

		//Find the spans of open space
		List<Span> emptySpaces = new List<Span>();
		Span emptySpace = null;

		for (int i = 0; i < openSpaceMap.Length; i++)
		{
			if (openSpaceMap[i])
			{
				if (emptySpace == null)
				{
					emptySpace = new Span();
					emptySpace.start = i;
					emptySpace.end = i;
				}
				else
				{
					emptySpace.end++;

					// Closes a run that reaches the last column, since no blocked cell follows to
					// close it.
					if (i == openSpaceMap.Length - 1)
					{
						if (emptySpace.Width() >= minRoomWidth)
						{
							emptySpaces.Add(emptySpace);
							emptySpace = null;
						}
					}
				}
			}
			else
			{
				if (emptySpace != null)
				{
					if (emptySpace.Width() >= minRoomWidth)
					{
						emptySpaces.Add(emptySpace);
					}
					
					emptySpace = null;
				}
			}
		}

		//Assign a span to the new room, with each span holding a room index start and end
		while (emptySpaces.Count > 0)
		{
			emptySpace = emptySpaces[0];
			
			var roomXSpan = emptySpace.RandomSubSpan(minRoomWidth, maxRoomWidth);
			
			if (roomXSpan != null)
			{
				if (roomXSpan.start == 1) // This is if the room starts right after zombie floors
				{
					roomXSpan.start = 0;
				}

				if (roomXSpan.end == walkability.Length - 2) // This is if the room ends right before zombie floors
				{
					roomXSpan.end = walkability.Length - 1; // Makes it reach to the end so all walls that touch zombies are there
				}

				Room room = new Room();
				room.xSpan = roomXSpan;

				room.zSpan = new Span();
				room.zSpan.start = ind;

				// Range excludes maxRoomLength: with 10 slices remaining, maxRoomLength is 5 and
				// the length is 3 or 4.
				int roomLength = Random.Range(minRoomLength, maxRoomLength);

				//If the next piece would be the entrance piece, make this piece extend to cover it
				if (roomLength == remainingLength - 3)
				{
					roomLength = remainingLength - 2;
				}

				// zSpan.end is ind + roomLength, so the room covers roomLength + 1 slices; with 7
				// remaining a length of 4 equals 7 - 3 and is raised to 5.
				room.zSpan.end = ind + roomLength;

				rooms.Add(room);
			}

			emptySpaces.Remove(emptySpace);
		}
	}

	public static Prison CreateFirst (int index)
	{
		// Builds the entrance slice of a section.
		var newPrisonObj = PrefabFactory.Instance.CreateSlice(5);
		var newPrisonComponent = newPrisonObj.GetComponent<Prison>();

		//Set Position
		newPrisonComponent.index = index;
		newPrisonComponent.transform.position += Vector3.forward * index;

		newPrisonComponent.Color();

		//Create the base splice
		bool[] slice = new bool[newPrisonComponent.walkability.Length];

		for (int i = 0; i < slice.Length; i++)
		{
			slice[i] = true;
		}

		newPrisonComponent.addRooms(index, true);
		// Side walls of rooms starting here are closed, except those on the outer columns.
		foreach (Room room in rooms)
		{
			if (room.xSpan.start != 0)
			{
				slice[room.xSpan.start] = false;
			}

			if (room.xSpan.end != slice.Length - 1)
			{
				slice[room.xSpan.end] = false;
			}
		}

		// Only the first column still open between the outer edges receives this obstacle, and it
		// is then treated as closed.
		for (int i = 1; i < newPrisonComponent.walkability.Length - 1; i++)
		{
			if (slice[i])
			{
				newPrisonComponent.createObstacle(i, 1, 0, -1);

				slice[i] = false;

				break;
			}
		}

		newPrisonComponent.makeFencing(FencingType.Entrance, false, slice, true, true);

		for (int i = 0; i < slice.Length; i++)
		{
			if (!slice[i])
			{
				newPrisonComponent.createFenceObstacle(i, 6, 0);
			}
		}

		//Make the floor and fencing; allow spawning on both floors
		newPrisonComponent.makeExterior(false, true, true, false);

		//Populate the floor
		newPrisonComponent.Populate(0, 0, true, -1);



		remainingLength--;

		// Read by addRooms on later slices to leave the two slices after the entrance free of
		// rooms.
		fencingStart = index;

		return newPrisonComponent;
	}

	/// <summary>
	/// Builds the closing slice, where rooms are capped by their front walls.
	/// </summary>
	public static Prison CreateLast (int index)
	{
		var newPrisonObj = PrefabFactory.Instance.CreateSlice(5);
		var newPrisonComponent = newPrisonObj.GetComponent<Prison>();

		//Set Position
		newPrisonComponent.index = index;
		newPrisonComponent.transform.position += Vector3.forward * index;

		newPrisonComponent.Color();

		//Create the base splice
		bool[] slice = new bool[newPrisonComponent.walkability.Length];

		var components = new Room.Component[slice.Length];

		for (int i = 0; i < slice.Length; i++)
		{
			slice[i] = true;

			// The outer columns stay open, and their components keep the enum default, None.
			if (i == 0 || i == slice.Length - 1)
			{
				continue;
			}

			components[i] = Room.Component.None;

			foreach (Room room in rooms)
			{
				components[i] = room.RoomComponent(i,index);

				// Horizontal wall cells stay open here; any other room piece closes the column. If
				// no room closes it, the column keeps the last room's answer.
				if (components[i] != Room.Component.None && components[i] != Room.Component.Horizontal)
				{
					slice[i]= false;
					break;
				}
			}
		}

		// Scans from the right, so the obstacle goes on the rightmost open interior column.
		for (int i = newPrisonComponent.walkability.Length - 2; i > 0; i--)
		{
			if (slice[i])
			{
				newPrisonComponent.createObstacle(i, -1, 0, -1);

				slice[i] = false;

				break;
			}
		}

		//Create Fencing
		newPrisonComponent.makeFencing(FencingType.Exit, false, slice, true, true);

		for (int i = 0; i < slice.Length; i++)
		{
			if (!slice[i])
			{
				// Only corners get a fence obstacle in this slice; other closed columns get none.
				switch (components[i])
				{
					case Room.Component.Corner_NE:
						newPrisonComponent.createFenceObstacle(i, 8, 0);
						break;
					case Room.Component.Corner_SE:
						newPrisonComponent.createFenceObstacle(i, 8, 0);
						break;
					case Room.Component.Corner_SW:
						newPrisonComponent.createFenceObstacle(i, 8, 0);
						break;
					case Room.Component.Corner_NW:
						newPrisonComponent.createFenceObstacle(i, 8, 0);
						break;
					default:
						break;
				}
			}
		}

		//Make the floor and fencing; allow spawning on both floors
		newPrisonComponent.makeExterior(false, true, true, false);

		//Populate the floor
		newPrisonComponent.Populate(0, 1, false, -1);



		remainingLength--;

		// Starts the partition spacing afresh for the next section.
		horizontalSpacing = 0;

		return newPrisonComponent;
	}

	public static Prison CreateInterior (int index)
	{
		var newPrisonObj = PrefabFactory.Instance.CreateSlice(5);
		var newPrisonComponent = newPrisonObj.GetComponent<Prison>();

		//Set Position
		newPrisonComponent.index = index;
		newPrisonComponent.transform.position += Vector3.forward * index;

		newPrisonComponent.Color();

		//Check if we need to create a room on this index - this will update the rooms array if so
		newPrisonComponent.addRooms(index, false);



		//Create the base splice
		bool[] slice = new bool[newPrisonComponent.walkability.Length];

		var components = new Room.Component[slice.Length];

		for (int i = 0; i < slice.Length; i++)
		{
			slice[i] = true;
			components[i] = Room.Component.None;

			foreach (Room room in rooms)
			{
				components[i] = room.RoomComponent(i,index);

				if (components[i] != Room.Component.None)
				{
					if (components[i] == Room.Component.Entrance)
					{
						// An entrance on an interior column leaves it open and moves on to the
						// next room. On an outer column the entrance is closed like a wall.
						if (i != 0 && i != slice.Length - 1)
						{
							continue;
						}
					}

					slice[i]= false;
					break;
				}
			}
		}

		//Create Fencing
		newPrisonComponent.makeFencing(FencingType.Interior, false, slice, true, true);

		// A partition is placed only after more than two interior slices since the last one, and
		// only while more than five slices remain.
		if (horizontalSpacing > 2 && remainingLength > 5)
		{
			int start = -1;

			for (int i = 0; i < components.Length; i++)
			{
				if (start == -1)
				{
					if (components[i] == Room.Component.Vertical_Right)
					{
						start = i;
					}
				}
				else
				{
					// A partition spans from a Vertical_Right to the next Vertical_Left with only
					// None columns between them. For example, columns 2 to 5 reading
					// Vertical_Right, None, None, Vertical_Left get fences 7, 0, 0, 5. Any other
					// piece in between abandons the search.
					switch (components[i])
					{
						case Room.Component.Vertical_Left:
							int end = i;

							for (int j = start; j <= end; j++)
							{
								if (j == start)
								{
									newPrisonComponent.createFenceObstacle(j, 7, 0);
								}
								else if(j == end)
								{
									newPrisonComponent.createFenceObstacle(j, 5, 0);
								}
								else
								{
									newPrisonComponent.createFenceObstacle(j, 0, 0);
								}
								
								// Marking the column open stops the final pass from placing a
								// second fence on it.
								slice[j] = true;
							}

							horizontalSpacing = 0;

							start = -1;
							break;
						case Room.Component.None:
							break;
						default:
							start = -1;
							break;
					}
				}
			}
		}

		for (int i = 0; i < slice.Length; i++)
		{
			if (!slice[i])
			{
				// Outer columns that are not room side walls get edge pieces, 7 on the left and 5
				// on the right.
				if (i == 0 && components[i] != Room.Component.Vertical_Left && components[i] != Room.Component.Vertical_Right)
				{
					newPrisonComponent.createFenceObstacle(i, 7, 0);
				}
				else if (i == slice.Length - 1 && components[i] != Room.Component.Vertical_Left && components[i] != Room.Component.Vertical_Right)
				{
					newPrisonComponent.createFenceObstacle(i, 5, 0);
				}
				else
				{
					switch (components[i])
					{
						case Room.Component.Corner_NE:
							newPrisonComponent.createFenceObstacle(i, 4, 0);
							break;
						case Room.Component.Corner_SE:
							newPrisonComponent.createFenceObstacle(i, 2, 0);
							break;
						case Room.Component.Corner_SW:
							newPrisonComponent.createFenceObstacle(i, 1, 0);
							break;
						case Room.Component.Corner_NW:
							newPrisonComponent.createFenceObstacle(i, 3, 0);
							break;
						case Room.Component.Vertical_Left:
							newPrisonComponent.createFenceObstacle(i, 0, -1);
							break;
						case Room.Component.Vertical_Right:
							newPrisonComponent.createFenceObstacle(i, 0, -1);
							break;
						case Room.Component.Horizontal:
							newPrisonComponent.createFenceObstacle(i, 0, 0);
							break;
						default:
							break;
					}
				}
			}
		}

		//Make the floor and fencing; allow spawning on both floors
		newPrisonComponent.makeExterior(false, true, true, false);

		//Populate the floor
		newPrisonComponent.Populate(0, 1, false, -1);



		remainingLength--;
		// Counts this slice toward the spacing needed before the next partition.
		horizontalSpacing++;

		return newPrisonComponent;
	}

	/// <summary>
	/// Builds a plain slice with no rooms or fencing. It leaves rooms and horizontalSpacing
	/// untouched but still uses up one remaining slice.
	/// </summary>
	public static Prison CreateBlank (int index)
	{
		var newPrisonObj = PrefabFactory.Instance.CreateSlice(5);
		var newPrisonComponent = newPrisonObj.GetComponent<Prison>();
		
		//Set Position
		newPrisonComponent.index = index;
		newPrisonComponent.transform.position += Vector3.forward * index;

		newPrisonComponent.Color();

		//Make the floor and fencing; allow spawning on both floors
		newPrisonComponent.makeExterior(false, true, true, false);

		//Populate the floor
		newPrisonComponent.Populate(0, 1, false, -1);
		newPrisonComponent.SetFullyTraversable();



		remainingLength--;

		return newPrisonComponent;
	}
}
