/*
 * Builds a 100 by 100 cave map with a cellular automaton, where true means solid. generateMap
 * seeds random noise with a solid border, runs doSimulationStep five times, strips thin solid
 * cells with removeSolo, and keeps the result in the map field. cell and overlay read that stored
 * field, so generateMap must run before either is called.
 */
using System;
using UnityEngine;

public class MapManager
{
    private static MapManager instance = null;
    public static MapManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MapManager();
            }
            return instance;
        }
    }

    public const int width = 100;
    public const int height = 100;

    private bool[,] map;
    private float chanceToStartAlive = 0.3f;
    private int birthLimit = 4;
    private int deathLimit = 3;
    private int numberOfSteps = 5;

    public bool[,] initialiseMap(bool[,] map)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Every border cell starts solid. countAliveNeighbours counts off-map cells as
                // solid, so an edge cell sees 3 off-map plus 2 solid edge neighbours, 5 in all,
                // and the border stays solid through every step.
                if (x == 0 || y == 0 || x == width - 1 || y == height - 1 || UnityEngine.Random.value < chanceToStartAlive)
                {
                    map[x, y] = true;
                }
            }
        }

        // draw centered plus sign
        map[50, 50] = false;
        map[50, 49] = false;
        map[50, 51] = false;
        map[51, 50] = false;
        map[49, 50] = false;
        return map;
    }

    public bool[,] generateMap()
    {
        bool[,] map = new bool[width, height];
        // gera a random noise grid
        map = initialiseMap(map);
        // cria cave procedimental passando as iterações
        for (int i = 0; i < numberOfSteps; i++)
        {
            map = doSimulationStep(map);
        }
        // removeSolo edits the grid in place and runs once, after smoothing, so the rules never
        // fill its gaps back in.
        removeSolo(map);
        this.map = map;
        return map;
    }

    /// <summary>
    /// Counts the solid cells among the eight around (x, y), counting off-map positions as solid.
    /// The result is 0 to 8, and a corner cell always gets at least 5 from its off-map neighbours.
    /// </summary>
    public int countAliveNeighbours(bool[,] map, int x, int y)
    {
        int count = 0;
        for (int i = -1; i < 2; i++)
        {
            for (int j = -1; j < 2; j++)
            {
                int neighbour_x = x + i;
                int neighbour_y = y + j;
                //If we're looking at the middle point
                if (i == 0 && j == 0)
                {
                    //Do nothing, we don't want to add ourselves in!
                }
                //In case the index we're looking at it off the edge of the map
                else if (neighbour_x < 0 || neighbour_y < 0 || neighbour_x >= width || neighbour_y >= height)
                {
                    count = count + 1;
                }
                //Otherwise, a normal check of the neighbour
                else if (map[neighbour_x, neighbour_y])
                {
                    count = count + 1;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Each cell is read from oldMap and written to a fresh grid. For example, a solid cell with 2
    /// solid neighbours becomes empty while one with 3 stays, and an empty cell needs 5 or more to
    /// turn solid.
    /// </summary>
    public bool[,] doSimulationStep(bool[,] oldMap)
    {
        bool[,] newMap = new bool[width, height];
        //Loop over each row and column of the map
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int nbs = countAliveNeighbours(oldMap, x, y);
                //The new value is based on our simulation rules
                //First, if a cell is alive but has too few neighbours, kill it.
                if (oldMap[x, y])
                {
                    if (nbs < deathLimit)
                    {
                        newMap[x, y] = false;
                    }
                    else
                    {
                        newMap[x, y] = true;
                    }
                } //Otherwise, if the cell is dead now, check if it has the right number of neighbours to be 'born'
                else
                {
                    if (nbs > birthLimit)
                    {
                        newMap[x, y] = true;
                    }
                    else
                    {
                        newMap[x, y] = false;
                    }
                }
            }
        }

        // The centre and its four direct neighbours are cleared after every step, since the rules
        // could otherwise fill in the space that initialiseMap cleared.
        newMap[50, 50] = false;
        newMap[50, 49] = false;
        newMap[50, 51] = false;
        newMap[51, 50] = false;
        newMap[49, 50] = false;

        return newMap;
    }

    public void placeTreasure(bool[,] world) {
        int birthLimit = 5;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if(world[x, y] == false)
                {
                    int nbs = countAliveNeighbours(world, x, y);
                    if (nbs >= birthLimit)
                    {
                    }
                }
            }
        }
    }

    // remove solo isolado
    public void removeSolo(bool[,] world)
    {
        for (int x = 1; x < width-1; x++)
        {
            for (int y = 1; y < height-1; y++)
            {
                if (world[x, y] == true)
                {
                    // A solid cell with empty cells both left and right, or both above and below,
                    // is a one-cell-thick strip and is cleared. Because the grid changes in place,
                    // a cell cleared here counts as empty for cells scanned later in the same
                    // pass.
                    if (world[x - 1, y] == false && world[x + 1, y] == false ||
                        world[x, y - 1] == false && world[x, y + 1] == false)
                    {
                        world[x, y] = false;
                    }
                }
            }
        }
    }

    public bool cell(int x, int y)
    {
        if (x < 0 || x >= width || y < 0 || y >= height)
            return true;
        return map[x, y];
    }

    /// <summary>
    /// Picks a tile index for a solid cell from its eight neighbours. It returns 0 for empty cells,
    /// fully enclosed cells and patterns no rule matches, and 1 to 12 otherwise.
    /// </summary>
    public int overlay(int x, int y)
    {
        // is space Empty
        if (!cell(x, y))
            return 0;
        int result = 0;
        // The y+1 row from x-1 to x+1 sets bits 1, 2 and 4, left and right set 8 and 16, and the
        // y-1 row sets 32, 64 and 128.
        if (cell(x - 1, y + 1)) result |= 1;
        if (cell(x, y + 1)) result |= 2;
        if (cell(x + 1, y + 1)) result |= 4;
        if (cell(x - 1, y)) result |= 8;
        if (cell(x + 1, y)) result |= 16;
        if (cell(x - 1, y - 1)) result |= 32;
        if (cell(x, y - 1)) result |= 64;
        if (cell(x + 1, y - 1)) result |= 128;

        if (result == 255)
        {
            result = 0;
        }
        else
        {
            // Rules are tried in order and the first match wins. 251, 254, 127 and 223 are 255
            // missing one diagonal bit, so after the 255 case they mean exactly that diagonal is
            // empty. 248 needs both sides plus the whole y-1 row, and 31 both sides plus the whole
            // y+1 row. 214 needs the x+1 column plus above and below, and 107 the x-1 column plus
            // above and below. The last four need two orthogonal neighbours and the corner between
            // them.
            if (check(result, 251))
            {
                result = 5;
            }
            else if(check(result, 254))
            {
                result = 6;
            }
            else if(check(result, 127))
            {
                result = 7;
            }
            else if(check(result, 223))
            {
                result = 8;
            }
            else if(check(result, 248))
            {
                result = 1;
            }
            else if(check(result, 31))
            {
                result = 2;

            }
            else if(check(result, 214))
            {
                result = 3;
            }
            else if(check(result, 107))
            {
                result = 4;
            }
            else if ((result & 208) == 208)
            {
                result = 9;
            }
            else if ((result & 104) == 104)
            {
                result = 10;
            }
            else if ((result & 22) == 22)
            {
                result = 11;
            }
            else if ((result & 11) == 11)
            {
                result = 12;
            }
            else
            {
                // A mask that fits none of the tiles gets no overlay.
                result = 0;
            }
        }

        return result;
    }

    /// <summary>
    /// True when every bit of b is also set in a, whatever a's other bits are.
    /// </summary>
    bool check(int a, int b)
    {
        return (a & b) == b;
    }
}
