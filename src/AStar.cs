using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Path search over the half-unit wall grid that Ground.Begin fills; cell (x, y) is
/// (floor(worldX * 2), floor(worldY * 2)), so each 100-unit chunk holds 200x200 cells.
/// </summary>
public static class AStar
{
    public static bool IsWall(int x, int y)
    {
        int chunkX = Mathf.FloorToInt(x / 200f);
        int chunkY = Mathf.FloorToInt(y / 200f);
        ChunkManager cm = GroundManager.singleton.FindChunk(chunkX, chunkY);
        // FindChunk answers the centre chunk for a chunk that is not loaded, and a chunk has no
        // grid before its Start runs; both count as open ground.
        if (cm.position.x != chunkX || cm.position.y != chunkY || cm.wall == null)
        {
            return false;
        }
        return cm.wall[x - chunkX * 200, y - chunkY * 200];
    }

    public static void SetWall(int x, int y, bool wall)
    {
        int chunkX = Mathf.FloorToInt(x / 200f);
        int chunkY = Mathf.FloorToInt(y / 200f);
        ChunkManager cm = GroundManager.singleton.FindChunk(chunkX, chunkY);
        if (cm.position.x != chunkX || cm.position.y != chunkY || cm.wall == null)
        {
            return;
        }
        cm.wall[x - chunkX * 200, y - chunkY * 200] = wall;
    }

    /// <summary>
    /// Returns the world centre of the first cell on a path of at most limit steps from the cell
    /// of from to the cell of to, to itself when both are in the same cell, and Vector2.zero when
    /// there is no such path.
    /// </summary>
    public static Vector2 Find(Vector2 from, Vector2 to, int limit)
    {
        Vector2Int start = new Vector2Int(Mathf.FloorToInt(from.x * 2), Mathf.FloorToInt(from.y * 2));
        Vector2Int end = new Vector2Int(Mathf.FloorToInt(to.x * 2), Mathf.FloorToInt(to.y * 2));
        if (start == end)
        {
            return to;
        }
        // A goal more than limit cells away on either axis cannot be reached in limit steps.
        if (Mathf.Abs(end.x - start.x) > limit || Mathf.Abs(end.y - start.y) > limit)
        {
            return Vector2.zero;
        }
        // Cells within limit steps of the start form a square of side 2 * limit + 1, and each
        // cell keeps its data at index (x - start.x + limit) * side + (y - start.y + limit).
        int side = limit * 2 + 1;
        int[] cost = new int[side * side];
        int[] steps = new int[side * side];
        // Parent cell index plus one, so 0 means the cell has not been reached yet.
        int[] parent = new int[side * side];
        bool[] closed = new bool[side * side];
        // A step costs 10 straight and 14 diagonal, so f = cost + H is a whole number: at most
        // 14 * limit for the cost and 28 * limit for H. The open list keeps one bucket per f.
        List<int>[] open = new List<int>[limit * 42 + 1];
        int startIndex = limit * side + limit;
        int endIndex = (end.x - start.x + limit) * side + (end.y - start.y + limit);
        parent[startIndex] = startIndex + 1;
        int f = H(start.x, start.y, end);
        open[f] = new List<int>();
        open[f].Add(startIndex);
        // H never overestimates and never drops by more than a step costs, so f never goes down
        // and the lowest bucket only moves up.
        while (f < open.Length)
        {
            if (open[f] == null || open[f].Count == 0)
            {
                f++;
                continue;
            }
            int now = open[f][open[f].Count - 1];
            open[f].RemoveAt(open[f].Count - 1);
            // A cell may sit in the list more than once; only its cheapest entry counts.
            if (closed[now])
            {
                continue;
            }
            if (now == endIndex)
            {
                // Walks back to the cell right after the start.
                while (parent[now] - 1 != startIndex)
                {
                    now = parent[now] - 1;
                }
                return new Vector2((now / side + start.x - limit + 0.5f) / 2f, (now % side + start.y - limit + 0.5f) / 2f);
            }
            closed[now] = true;
            if (steps[now] >= limit)
            {
                continue;
            }
            int x = now / side + start.x - limit;
            int y = now % side + start.y - limit;
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    if (i == 0 && j == 0)
                    {
                        continue;
                    }
                    // Fewer than limit steps so far keeps the neighbour inside the square.
                    int next = now + i * side + j;
                    if (closed[next])
                    {
                        continue;
                    }
                    // The goal cell is entered even when marked, so a target standing on a wall
                    // cell can still be reached.
                    if (next != endIndex && IsWall(x + i, y + j))
                    {
                        continue;
                    }
                    // A diagonal step needs both side cells free, so it never cuts a wall corner.
                    if (i != 0 && j != 0 && (IsWall(x + i, y) || IsWall(x, y + j)))
                    {
                        continue;
                    }
                    int c = cost[now] + ((i != 0 && j != 0) ? 14 : 10);
                    if (parent[next] != 0 && cost[next] <= c)
                    {
                        continue;
                    }
                    cost[next] = c;
                    steps[next] = steps[now] + 1;
                    parent[next] = now + 1;
                    int nextF = c + H(x + i, y + j, end);
                    if (open[nextF] == null)
                    {
                        open[nextF] = new List<int>();
                    }
                    open[nextF].Add(next);
                }
            }
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Cost of the shortest open-ground walk between two cells, 10 per straight step and 14 per
    /// diagonal one.
    /// </summary>
    private static int H(int x, int y, Vector2Int b)
    {
        int dx = Mathf.Abs(x - b.x);
        int dy = Mathf.Abs(y - b.y);
        return 10 * Mathf.Max(dx, dy) + 4 * Mathf.Min(dx, dy);
    }
}
