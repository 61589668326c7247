/*
 * Keeps a 3 by 3 block of ChunkManager children centred on the chunk the camera is over, with each
 * chunk spanning 100 world units per axis. Awake builds the block around chunk (0,0). On each
 * unpaused frame Update works out the camera's chunk; when it changes, ActiveChunk reuses any
 * child it finds by name and creates the rest, and the old chunks that were not reused are
 * destroyed. FindChunk relies on the same slot layout of nowEnableChunks.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundManager : MonoBehaviour
{
    public static GroundManager singleton;
    /// <summary>
    /// Chunk coordinates of the centre slot nowEnableChunks[1,1]; Update and FindChunk both read
    /// slots relative to it.
    /// </summary>
    public Vector2Int nowPos;

    public List<Sprite> groundSprite;
    /// <summary>
    /// Chunks of the current block. On a move this list becomes disenableChunk, and whatever
    /// ActiveChunk does not claim back from it is destroyed.
    /// </summary>
    private List<ChunkManager> enableChunk = new List<ChunkManager>();
    private List<ChunkManager> disenableChunk = new List<ChunkManager>();
    /// <summary>
    /// Indexed [x - nowPos.x + 1, y - nowPos.y + 1], so [0,0] holds the (-1,-1) neighbour and [1,1]
    /// the camera's chunk.
    /// </summary>
    public ChunkManager[,] nowEnableChunks;
    /// <summary>
    /// The first instance claims the singleton; a later one removes this component and builds no
    /// chunks.
    /// </summary>
    private void Awake()
    {
        if(singleton == null)
        {
            singleton = this;
        }
        else
        {
            Destroy(this);
            return;
        }
        // Starts at chunk (0,0) and puts each chunk in the slot at its offset plus one, e.g.
        // position (-1,1) goes to [0,2].
        nowPos = Vector2Int.zero;
        nowEnableChunks = new ChunkManager[3, 3];
        ChunkManager cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(-1, -1);
        enableChunk.Add(cm);
        nowEnableChunks[0, 0] = cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(-1, 0);
        enableChunk.Add(cm);
        nowEnableChunks[0, 1] = cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(-1, 1);
        enableChunk.Add(cm);
        nowEnableChunks[0, 2] = cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(0, -1);
        enableChunk.Add(cm);
        nowEnableChunks[1, 0] = cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(0, 0);
        enableChunk.Add(cm);
        nowEnableChunks[1, 1] = cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(0, 1);
        enableChunk.Add(cm);
        nowEnableChunks[1, 2] = cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(1, -1);
        enableChunk.Add(cm);
        nowEnableChunks[2, 0] = cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(1, 0);
        enableChunk.Add(cm);
        nowEnableChunks[2, 1] = cm;

        cm = new GameObject().AddComponent<ChunkManager>();
        cm.transform.SetParent(this.transform);
        cm.position = new Vector2Int(1, 1);
        enableChunk.Add(cm);
        nowEnableChunks[2, 2] = cm;
    }
    void Update()
    {
        if (GameManager.singleton.isPaused) return;
        // The float is cast before dividing, and integer division truncates toward zero, so
        // negatives are shifted down by one below: x = 250 gives chunk 2, while x = -50 gives 0
        // and then -1.
        int chunkX = (int)GameManager.singleton.cam.transform.position.x / 100;
        int chunkY = (int)GameManager.singleton.cam.transform.position.y / 100;
        if (GameManager.singleton.cam.transform.position.x < 0)
            chunkX -= 1;
        if (GameManager.singleton.cam.transform.position.y < 0)
            chunkY -= 1;

        if ((chunkX != nowPos.x) || (chunkY != nowPos.y))
        {
            nowPos.x = chunkX;
            nowPos.y = chunkY;
            // The old list is handed over whole and a fresh one is started. ActiveChunk moves each
            // chunk it reuses from the old list to the new one, so only chunks outside the new
            // block are left to destroy.
            disenableChunk = enableChunk;
            enableChunk = new List<ChunkManager>();

            nowEnableChunks[0, 0] = ActiveChunk(chunkX - 1, chunkY - 1);
            nowEnableChunks[0, 1] = ActiveChunk(chunkX - 1, chunkY);
            nowEnableChunks[0, 2] = ActiveChunk(chunkX - 1, chunkY + 1);
            nowEnableChunks[1, 0] = ActiveChunk(chunkX, chunkY - 1);
            nowEnableChunks[1, 1] = ActiveChunk(chunkX, chunkY);
            nowEnableChunks[1, 2] = ActiveChunk(chunkX, chunkY + 1);
            nowEnableChunks[2, 0] = ActiveChunk(chunkX + 1, chunkY - 1);
            nowEnableChunks[2, 1] = ActiveChunk(chunkX + 1, chunkY);
            nowEnableChunks[2, 2] = ActiveChunk(chunkX + 1, chunkY + 1);

            // Runs only after all nine slots are filled, so reused chunks are already out of this
            // list.
            foreach(ChunkManager dc in disenableChunk)
            {
                Destroy(dc.gameObject);
            }
        }
    }
    public ChunkManager FindChunk(int x,int y)
    {
        // Outside the block, e.g. (nowPos.x + 2, nowPos.y), the centre chunk is returned instead
        // of null. Inside it, nowPos (2,3) and (1,4) give slot [0,2].
        if ((x >= nowPos.x - 1) && (x <= nowPos.x + 1) && (y >= nowPos.y - 1) && (y <= nowPos.y + 1))
        {
            return nowEnableChunks[1 + x - nowPos.x, 1 + y - nowPos.y];
        }
        else
        {
            return nowEnableChunks[1, 1];
        }
    }
    private ChunkManager ActiveChunk(int x, int y)
    {
        Transform finded;
        // Looks for a child named Chunk_x,y. A hit is re-enabled and kept; a miss gets a new chunk
        // under this object with its position set.
        finded = transform.Find("Chunk_" + x.ToString() + "," + y.ToString());
        if(finded != null)
        {
            ChunkManager cm;
            cm = finded.GetComponent<ChunkManager>();
            cm.enabled = true;
            enableChunk.Add(cm);
            if(disenableChunk.Contains(cm))
            {
                disenableChunk.Remove(cm);
            }
            return cm;
        }
        else
        {
            ChunkManager cm;
            cm = new GameObject().AddComponent<ChunkManager>();
            cm.transform.SetParent(this.transform);
            cm.position = new Vector2Int(x,y);
            enableChunk.Add(cm);
            if (disenableChunk.Contains(cm))
            {
                disenableChunk.Remove(cm);
            }
            return cm;
        }
    }
}
