/*
 * Builds one 10-by-10-tile block of a chunk the first time it is activated. It reads tile types
 * from the parent ChunkManager's chunkData and creates ground sprites, decorations, obstacles,
 * walls, zombies and pickups. Begin is the entry point: the first call generates everything, marks
 * the block ready and renames it, and later calls only reactivate the object. Obstacles and walls
 * also set cells in the chunk's wall grid, which has two cells per tile on each axis. Tiles on a
 * chunk border look up the neighbouring chunk by name under GroundManager, and zombie and pickup
 * odds rise with distance from the starting block.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ground : MonoBehaviour
{
    public ChunkManager chunkManager;
    /// <summary>
    /// Block coordinates inside the chunk. Tile indices into chunkData are position * 10 plus the
    /// tile offset.
    /// </summary>
    public Vector2Int position;
    public bool hasBegan;
    public void Begin()
    {
        if (!hasBegan)
        {
            // v is the distance in blocks from block (5,5) of chunk (0,0). For example, chunk
            // (0,0), block (8,9) gives sqrt(3² + 4²) = 5, so each eligible tile spawns a zombie
            // with a 10% chance.
            float v = Mathf.Sqrt(Mathf.Pow(Mathf.Abs((chunkManager.position.x * 10 + position.x - 5)), 2) + Mathf.Pow(Mathf.Abs(chunkManager.position.y * 10 + position.y - 5), 2));
            // The starting block gets v = -100. This makes both the zombie chance (5 + v) and the
            // item chance (5 + v / 10) negative, so Random.Range(0, 100) never beats them and
            // nothing spawns there.
            if (chunkManager.position.x == 0 && chunkManager.position.y == 0 && position.x == 5 && position.y == 5)
            {
                v = -100;
            }
            // Capping v at 45 limits the zombie chance per tile to 50%.
            if (v > 45)
                v = 45;
            // Score rises by 100 only on the first Begin of each block.
            GameManager.singleton.score += 100;
            gameObject.SetActive(true);
            // Blocks are placed 10 units apart inside their chunk.
            transform.localPosition = new Vector3(position.x * 10, position.y * 10, 0);
            transform.localScale = Vector3.one;
            transform.localEulerAngles = Vector3.zero;
            // The outer y loop runs along the first chunkData axis, which is local x, and x runs
            // along the second axis, which is local y. To match, NewSprite receives (y, x) and
            // objects are placed at right * y + up * x.
            for (int y = 0; y < 10; y++)
            {
                // c is reset for each row. Once it is set at x == 4 in the last row, it stays set
                // for x 5 to 8 and keeps those tiles out of the wall grid.
                bool c = false;
                for (int x = 0; x < 10; x++)
                {
                    byte t = chunkManager.chunkData[position.x * 10 + y, position.y * 10 + x];

                    // A type 0 tile gets only a base sprite, drawn under everything else at order
                    // -1.
                    if (t == 0)
                    {
                        NewSprite(0, y, x, Vector2.zero, -1);
                    }
                    else if (t == 1)
                    {
                        NewSprite(1, y, x, Vector2.zero, -1);
                        // Overlay at order 0, chosen from sprites 2 to 4, because the integer
                        // Random.Range excludes the upper bound.
                        NewSprite(Random.Range(2, 5), y, x, Vector2.zero, 0);
                        // This loop runs at most once. r starts at 1, 2 or 3, and only 1 passes r
                        // < 2, after which r grows to at least 2. So a decal appears on about a
                        // third of tiles, offset in 1/32-unit steps of 0 to 27 across and 0 to 30
                        // up.
                        for (int r = Random.Range(1, 4); r < 2; r += Random.Range(1, 4))
                        {
                            NewSprite(Random.Range(14, 24), y, x, new Vector2(0.03125f * Random.Range(0, 28), 0.03125f * Random.Range(0, 31)), 1);
                        }
                        if (x == 1)
                        {
                            if (y % 2 == 0)
                            {
                                // For x == 1 on even rows, a sprite is added when the tile two
                                // steps further along the second axis is not type 1 and the tile
                                // two steps back is not type 1 either.
                                if (chunkManager.chunkData[position.x * 10 + y, position.y * 10 + x + 2] != 1)
                                {
                                    // In the chunk's first block on that axis, x - 2 is -1, so the
                                    // check moves to the previous chunk at index 100 - 1 = 99.
                                    if ((position.y * 10 + x - 2 < 0))
                                    {
                                        // The neighbouring chunk must exist under GroundManager
                                        // with exactly this name, because Transform.Find returns
                                        // null otherwise.
                                        if ((GroundManager.singleton.transform.Find("Chunk_" + chunkManager.position.x + "," + (chunkManager.position.y - 1))).GetComponent<ChunkManager>().chunkData[position.x * 10 + y, 100 + position.y * 10 + x - 2] != 1)
                                        {
                                            NewSprite(Random.Range(5, 14), y, x, new Vector2(0, 0.28125f), 1);
                                        }
                                    }
                                    else if (chunkManager.chunkData[position.x * 10 + y, position.y * 10 + x - 2] != 1)
                                    {
                                        NewSprite(Random.Range(5, 14), y, x, new Vector2(0, 0.28125f), 1);
                                    }
                                }
                            }
                        }
                        // In row 8, tiles at x = 3, 5, 7 and 9 get a sprite rotated by 90 degrees.
                        if (x >= 3 && y == 8 && x % 2 == 1)
                        {

                            NewSprite(Random.Range(5, 14), y, x, new Vector2(0.5625f, 0), 1, true);
                        }
                        // Columns 3 and 9 never get a random obstacle here.
                        switch (x)
                        {
                            case 3:
                            case 9:
                                break;
                            default:
                                // 6% chance of one of things[0] to things[8], which sets the
                                // tile's 2-by-2 wall cells. For example, block (1,2) with y = 3
                                // and x = 4 marks wall[26..27, 48..49]. The continue then skips
                                // the zombie roll for that tile.
                                if (Random.Range(0, 100) < 6)
                                {
                                    GameObject w1 = Instantiate(GameManager.singleton.things[Random.Range(0, 9)], transform);
                                    w1.transform.localPosition = Vector3.up * x + Vector3.right * y;
                                    chunkManager.wall[position.x * 20 + y * 2, position.y * 20 + x * 2] = true;
                                    chunkManager.wall[position.x * 20 + y * 2 + 1, position.y * 20 + x * 2] = true;
                                    chunkManager.wall[position.x * 20 + y * 2, position.y * 20 + x * 2 + 1] = true;
                                    chunkManager.wall[position.x * 20 + y * 2 + 1, position.y * 20 + x * 2 + 1] = true;
                                    continue;
                                }
                                break;
                        }
                        // Two fixed spots get things[9] with 50% odds. It marks four wall cells
                        // along the first axis, from y * 2 to y * 2 + 3, on one cell of the second
                        // axis, so it also covers the next tile's cells.
                        if ((x == 3 && y == 8) || (x == 9 && y == 7))
                        {
                            if (Random.Range(0, 100) < 50)
                            {
                                GameObject w1 = Instantiate(GameManager.singleton.things[9], transform);
                                w1.transform.localPosition = Vector3.up * x + Vector3.right * y;
                                chunkManager.wall[position.x * 20 + y * 2, position.y * 20 + x * 2] = true;
                                chunkManager.wall[position.x * 20 + y * 2 + 1, position.y * 20 + x * 2] = true;
                                chunkManager.wall[position.x * 20 + y * 2 + 2, position.y * 20 + x * 2] = true;
                                chunkManager.wall[position.x * 20 + y * 2 + 3, position.y * 20 + x * 2] = true;
                                continue;
                            }
                        }
                        // The zombie chance per tile is 5 + v percent, and the random offsets keep
                        // the zombie inside the tile.
                        if ((Random.Range(0, 100) < 5 + v))
                        {
                            GameObject z = Instantiate(GameManager.singleton.zombie, transform);
                            z.transform.localPosition = Vector3.up * (x + Random.Range(0f, 0.85f)) + Vector3.right * (y + Random.Range(0.15f, 0.85f));
                            z.GetComponent<Zombie>().New();
                        }
                    }
                    else if (t == 2)
                    {

                        // A type 2 tile gets a base sprite at order -1 and an overlay from 25 to
                        // 27 at order 0, plus sprite 37 on top in 1% of tiles.
                        NewSprite(24, y, x, Vector2.zero, -1);
                        NewSprite(Random.Range(25, 28), y, x, Vector2.zero, 0);

                        if (Random.Range(0, 100) < 1)
                        {
                            NewSprite(37, y, x, Vector2.zero, 2);
                        }
                        // Each of the four sides gets an edge sprite when the neighbour on that
                        // side is not type 2. At a chunk border, the neighbour is read from the
                        // adjacent chunk's last or first index (99 or 0).
                        if (position.y * 10 + x == 0)
                        {
                            if ((GroundManager.singleton.transform.Find("Chunk_" + chunkManager.position.x + "," + (chunkManager.position.y - 1))).GetComponent<ChunkManager>().chunkData[position.x * 10 + y, 99] != 2)
                            {
                                NewSprite(Random.Range(28, 31), y, x, Vector2.zero, 2);
                            }
                        }
                        else if (chunkManager.chunkData[position.x * 10 + y, position.y * 10 + x - 1] != 2)
                        {
                            NewSprite(Random.Range(28, 31), y, x, Vector2.zero, 2);
                        }
                        // Edge sprites for the far sides are offset by 31/32 of a tile so they sit
                        // on that edge.
                        if (position.y * 10 + x == 99)
                        {
                            if ((GroundManager.singleton.transform.Find("Chunk_" + chunkManager.position.x + "," + (chunkManager.position.y + 1))).GetComponent<ChunkManager>().chunkData[position.x * 10 + y, 0] != 2)
                            {
                                NewSprite(Random.Range(31, 34), y, x, Vector2.up * 0.96875f, 1);
                            }
                        }
                        else if (chunkManager.chunkData[position.x * 10 + y, position.y * 10 + x + 1] != 2)
                        {
                            NewSprite(Random.Range(31, 34), y, x, Vector2.up * 0.96875f, 1);
                        }
                        if (position.x * 10 + y == 99)
                        {
                            if ((GroundManager.singleton.transform.Find("Chunk_" + (chunkManager.position.x + 1) + "," + chunkManager.position.y)).GetComponent<ChunkManager>().chunkData[0, position.y * 10 + x] != 2)
                            {
                                NewSprite(Random.Range(34, 37), y, x, Vector2.right * 0.96875f, 1);
                            }
                        }
                        else if (chunkManager.chunkData[position.x * 10 + y + 1, position.y * 10 + x] != 2)
                        {
                            NewSprite(Random.Range(34, 37), y, x, Vector2.right * 0.96875f, 1);
                        }
                        if (position.x * 10 + y == 0)
                        {
                            if ((GroundManager.singleton.transform.Find("Chunk_" + (chunkManager.position.x - 1) + "," + chunkManager.position.y)).GetComponent<ChunkManager>().chunkData[99, position.y * 10 + x] != 2)
                            {
                                NewSprite(Random.Range(34, 37), y, x, Vector2.zero, 1);
                            }
                        }
                        else if (chunkManager.chunkData[position.x * 10 + y - 1, position.y * 10 + x] != 2)
                        {
                            NewSprite(Random.Range(34, 37), y, x, Vector2.zero, 1);
                        }
                        // In columns 4 to 8, a tile is solid only if both of its neighbours along
                        // the first axis are type 2, including across chunk borders.
                        if (x >= 4 && x <= 8)
                        {
                            bool isWall = true;
                            if (position.x * 10 + y == 99)
                            {
                                if ((GroundManager.singleton.transform.Find("Chunk_" + (chunkManager.position.x + 1) + "," + chunkManager.position.y)).GetComponent<ChunkManager>().chunkData[0, position.y * 10 + x] != 2)
                                {
                                    isWall = false;
                                }
                            }
                            else if (chunkManager.chunkData[position.x * 10 + y + 1, position.y * 10 + x] != 2)
                            {
                                isWall = false;
                            }
                            if (position.x * 10 + y == 0)
                            {
                                if ((GroundManager.singleton.transform.Find("Chunk_" + (chunkManager.position.x - 1) + "," + chunkManager.position.y)).GetComponent<ChunkManager>().chunkData[99, position.y * 10 + x] != 2)
                                {
                                    isWall = false;
                                }
                            }
                            else if (chunkManager.chunkData[position.x * 10 + y - 1, position.y * 10 + x] != 2)
                            {
                                isWall = false;
                            }
                            // This roll happens only at x == 4, the first column of the range, so
                            // the gap it opens covers the whole segment of that row.
                            if (y == 9 && Random.Range(0, 2) == 0 && x == 4)
                            {
                                c = true;
                                isWall = false;
                            }
                            // One Wall object is placed at column 4 for each solid row. w.x and
                            // w.y are global tile coordinates, chunk * 100 + block * 10 + tile.
                            // For example, chunk (1,0), block (2,3), y = 5, x = 4 gives (125, 34).
                            if (x == 4 & isWall)
                            {
                                Wall w = Instantiate(GameManager.singleton.wall, transform).GetComponent<Wall>();
                                w.transform.localPosition = Vector3.up * x + Vector3.right * y;
                                w.x = chunkManager.position.x * 100 + position.x * 10 + y;
                                w.y = chunkManager.position.y * 100 + position.y * 10 + x;
                            }
                            // Wall cells follow isWall, except in the row where the gap was
                            // opened.
                            if (isWall && !c)
                            {
                                chunkManager.wall[position.x * 20 + y * 2, position.y * 20 + x * 2] = true;
                                chunkManager.wall[position.x * 20 + y * 2 + 1, position.y * 20 + x * 2] = true;
                                chunkManager.wall[position.x * 20 + y * 2, position.y * 20 + x * 2 + 1] = true;
                                chunkManager.wall[position.x * 20 + y * 2 + 1, position.y * 20 + x * 2 + 1] = true;
                            }
                        }
                        else
                        {
                            // Outside columns 4 to 8, rows 1 to 5 of columns 0 to 3 are solid when
                            // that row's column-0 tile is type 2. At x == 0 that tile is this one,
                            // so column 0 always qualifies and gets the Wall object.
                            if (y >= 1 && y <= 5 && x <= 4 && chunkManager.chunkData[position.x * 10 + y, position.y * 10] == 2)
                            {
                                if (x == 0)
                                {
                                    Wall w = Instantiate(GameManager.singleton.wall, transform).GetComponent<Wall>();
                                    w.transform.localPosition = Vector3.up * x + Vector3.right * y;
                                    w.x = chunkManager.position.x * 100 + position.x * 10 + y;
                                    w.y = chunkManager.position.y * 100 + position.y * 10 + x;
                                }

                                chunkManager.wall[position.x * 20 + y * 2, position.y * 20 + x * 2] = true;
                                chunkManager.wall[position.x * 20 + y * 2 + 1, position.y * 20 + x * 2] = true;
                                chunkManager.wall[position.x * 20 + y * 2, position.y * 20 + x * 2 + 1] = true;
                                chunkManager.wall[position.x * 20 + y * 2 + 1, position.y * 20 + x * 2 + 1] = true;
                            }
                            else
                            {
                                // Other type 2 tiles roll for a zombie first. Only if that roll
                                // fails does a separate roll of 5 + v / 10 percent place a pickup.
                                if ((Random.Range(0, 100) < 5 + v))
                                {
                                    GameObject z = Instantiate(GameManager.singleton.zombie, transform);
                                    z.transform.localPosition = Vector3.up * (x + Random.Range(0f, 0.85f)) + Vector3.right * (y + Random.Range(0.15f, 0.85f));
                                    z.GetComponent<Zombie>().New();
                                }
                                else if ((Random.Range(0, 100) < 5 + v / 10f))
                                {
                                    // Weighted pick: each gun slot the player can use adds its
                                    // item code twice, and codes 1 and 2 are always added once.
                                    // For example, with only slot 2 usable the list is {9, 9, 1,
                                    // 2}, so 9 is picked half the time.
                                    List<int> items = new List<int>();
                                    if (GameManager.singleton.player[0].gun.ableToUse[1])
                                    {
                                        items.Add(8);
                                        items.Add(8);
                                    }
                                    if (GameManager.singleton.player[0].gun.ableToUse[2])
                                    {
                                        items.Add(9);
                                        items.Add(9);
                                    }
                                    if (GameManager.singleton.player[0].gun.ableToUse[3])
                                    {
                                        items.Add(10);
                                        items.Add(10);
                                    }
                                    items.Add(1);
                                    items.Add(2);
                                    if (items.Count > 0)
                                    {
                                        Item it = Instantiate(GameManager.singleton.item, transform).GetComponent<Item>();
                                        // Pickups sit near the tile centre with up to 0.25 units
                                        // of jitter on each axis.
                                        it.transform.localPosition = Vector3.up * (x + 0.5f + Random.Range(-0.25f, 0.25f)) + Vector3.right * (y + 0.5f + Random.Range(-0.25f, 0.25f));
                                        it.itemType = items[Random.Range(0, items.Count)];
                                    }
                                }

                            }
                        }

                    }
                }
            }
            // Marking the block as begun sends later calls into the reactivate-only branch below.
            hasBegan = true;
            this.name = "Block_Ready_" + position.x + "," + position.y;
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Creates one sprite object under this block at (x, y) plus the offset, in tile units. It is
    /// drawn on a fixed sorting layer with the given order, using groundSprite[id] and the shared
    /// default material.
    /// </summary>
    private void NewSprite(int id, int x, int y, Vector2 blockPosition, int layer)
    {
        SpriteRenderer sr = new GameObject().AddComponent<SpriteRenderer>();
        // Rotation, scale and position are set after parenting because SetParent keeps the world
        // transform by default.
        sr.transform.SetParent(transform);
        sr.transform.localEulerAngles = Vector3.zero;
        sr.transform.localScale = Vector3.one;
        sr.transform.localPosition = new Vector2(x, y) + blockPosition;
        sr.sortingLayerID = 1955483709;
        sr.sortingOrder = layer;
        sr.sprite = GroundManager.singleton.groundSprite[id];
        sr.name = "GroundSprite";
        sr.material = GameManager.singleton.defaltMaterial;
    }
    /// <summary>
    /// Same as the overload above, except that when turn is set it rotates the sprite 90 degrees
    /// around z, about the sprite's own pivot.
    /// </summary>
    private void NewSprite(int id, int x, int y, Vector2 blockPosition, int layer, bool turn)
    {
        SpriteRenderer sr = new GameObject().AddComponent<SpriteRenderer>();
        sr.transform.SetParent(transform);
        sr.transform.localScale = Vector3.one;
        sr.transform.localPosition = new Vector2(x, y) + blockPosition;
        sr.sortingLayerID = 1955483709;
        sr.sortingOrder = layer;
        sr.sprite = GroundManager.singleton.groundSprite[id];
        sr.name = "GroundSprite";
        sr.material = GameManager.singleton.defaltMaterial;
        if (turn)
            sr.transform.localEulerAngles = Vector3.forward * 90;
        else
            sr.transform.localEulerAngles = Vector3.zero;
    }
}
