/*
 * Builds one 100 by 100 unit map chunk and shows only the parts near the camera. Start fills a 100
 * by 100 byte grid in 10 by 10 blocks, allocates a wall grid, and creates a 10 by 10 array of
 * inactive Ground objects, each covering 10 units. LateUpdate calls ShowMap on each unpaused
 * frame. ShowMap finds the Grounds inside an area 1.5 times the camera's half extents, deactivates
 * those that left it and calls Begin on those newly inside. OnDisable hides every shown Ground.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunkManager : MonoBehaviour
{
    public Ground[,] grounds;
    /// <summary>
    /// Cell values 1 or 2, indexed [x, y], 100 by 100.
    /// </summary>
    public byte[,] chunkData;
    public bool[,] wall;
    /// <summary>
    /// Chunk coordinate; the chunk is placed at 100 times this in local space.
    /// </summary>
    public Vector2Int position;
    /// <summary>
    /// Grounds shown by the last ShowMap; reused as the list to hide on the next call.
    /// </summary>
    private List<Ground> enableGround = new List<Ground>();
    private List<Ground> disenableGround = new List<Ground>();
    private float outerScreenLoad;
    private Vector2 screenSize;
    private Vector2Int chunkSize;
    void Start()
    {
        name = "Chunk_" + position.x.ToString() + "," + position.y.ToString();
        screenSize.y = GameManager.singleton.cam.orthographicSize;
        // orthographicSize is half the view height, so this is half the view width: 5 at 1920 by
        // 1080 gives about 8.89.
        screenSize.x = screenSize.y / Screen.height * Screen.width;
        transform.localPosition = new Vector3(position.x * 100, position.y * 100, 0);
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
        chunkSize = Vector2Int.one * 10;
        outerScreenLoad = 1.5f;
        chunkData = new byte[chunkSize.x * 10, chunkSize.y * 10];
        for (int i = 0; i < chunkSize.x * 10; i++)
        {
            for (int j = 0; j < chunkSize.y * 10; j++)
            {
                // Rows 0-2 of each block start as 1; in 20% of blocks cell (0,0) rolls 2, which
                // spreads up column 0 and right along rows 0-2 to column 6, giving a 7 by 3 patch
                // of 2.
                if (j % 10 < 3)
                {
                    chunkData[i, j] = 1;
                    if (i % 10 < 7)
                    {
                        if (j % 10 == 0 && i % 10 == 0 && Random.Range(0, 100) < 20)
                        {
                            chunkData[i, j] = 2;
                        }
                        else if (i % 10 == 0 && j % 10 > 0)
                        {
                            if (chunkData[i, j - 1] == 2)
                            {
                                chunkData[i, j] = 2;
                            }
                        }
                        else if (i % 10 > 0 && chunkData[i - 1, j] == 2)
                        {
                            chunkData[i, j] = 2;
                        }
                    }
                }
                else
                {
                    // Rows 3-9 start as 2; column 7 row 3 becomes 1 with 40% odds, then that
                    // copies up column 7 and right into columns 8 and 9, giving a 3 by 7 strip of
                    // 1.
                    chunkData[i, j] = 2;
                    if (j % 10 == 3 && i % 10 == 7)
                    {
                        if (Random.Range(0, 100) < 40 && chunkData[i, j - 1] == 1)
                        {
                            chunkData[i, j] = 1;
                        }
                    }
                    else if (j % 10 >= 3 && i % 10 == 7)
                    {
                        if (chunkData[i, j - 1] == 1)
                        {
                            chunkData[i, j] = 1;
                        }
                    }
                    else if (j % 10 >= 3 && i % 10 > 7 && chunkData[i - 1, j] == 1)
                    {
                        chunkData[i, j] = 1;
                    }
                }
            }
        }
        // Twice chunkData's resolution in each axis; left all false here.
        wall = new bool[chunkSize.x * 20, chunkSize.y * 20];
        grounds = new Ground[chunkSize.x, chunkSize.y];
        for (int i = 0; i < chunkSize.x; i++)
        {
            for (int j = 0; j < chunkSize.y; j++)
            {
                // Each Ground gets its own new GameObject, parented to this chunk and inactive
                // until ShowMap calls Begin.
                grounds[i, j] = new GameObject().AddComponent<Ground>();
                grounds[i, j].transform.SetParent(transform);
                grounds[i, j].position.x = i;
                grounds[i, j].position.y = j;
                grounds[i, j].chunkManager = this;
                grounds[i, j].name = "Block_NotReady_" + i.ToString() + "," + j.ToString();
                grounds[i, j].gameObject.SetActive(false);
            }
        }
    }

    void LateUpdate()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        ShowMap();
    }
    private void ShowMap()
    {
        // A and B bound the Ground indices to show: camera position minus chunk origin, widened by
        // 1.5 half-screens, divided by 10 units per Ground. With the camera at (150, 50), chunk
        // (1, 0) and half extents 8.89 by 5, x gives 3 to 7 and y 4 to 6, so Grounds 3-6 by 4-5
        // show.
        Vector2Int A = new Vector2Int(
            Mathf.FloorToInt((GameManager.singleton.cam.transform.position.x - screenSize.x * outerScreenLoad - position.x * 100) / 10)
            , Mathf.FloorToInt((GameManager.singleton.cam.transform.position.y - screenSize.y * outerScreenLoad - position.y * 100) / 10)
            );
        Vector2Int B = new Vector2Int(
            Mathf.CeilToInt((GameManager.singleton.cam.transform.position.x + screenSize.x * outerScreenLoad - position.x * 100) / 10)
            , Mathf.CeilToInt((GameManager.singleton.cam.transform.position.y + screenSize.y * outerScreenLoad - position.y * 100) / 10)
            );
        // Last frame's shown Grounds become the hide list; those still in range are taken off it
        // below, so only Grounds that left the area are deactivated.
        disenableGround = enableGround;
        enableGround = new List<Ground>();
        for (int i = A.x; i < B.x; i++)
        {
            for (int j = A.y; j < B.y; j++)
            {
                // Indices outside 0-9 belong to neighbouring chunks and are skipped.
                if (i >= 0 && j >= 0 && i < chunkSize.x && j < chunkSize.y)
                {
                    enableGround.Add(grounds[i, j]);
                    if (disenableGround.Contains(grounds[i, j]))
                    {
                        disenableGround.Remove(grounds[i, j]);
                    }
                }
            }
        }
        foreach (Ground g in disenableGround)
        {
            g.gameObject.SetActive(false);
        }
        foreach (Ground g in enableGround)
        {
            // Begin is called only for inactive Grounds, so ones already shown are not restarted
            // each frame.
            if (!g.gameObject.activeSelf)
            {
                g.Begin();
            }
        }
    }

    public void OnDisable()
    {
        // Emptying enableGround means that after re-enabling, every Ground in range is inactive
        // and gets Begin again.
        disenableGround = enableGround;
        enableGround = new List<Ground>();
        foreach (Ground g in disenableGround)
        {
            g.gameObject.SetActive(false);
        }
    }
}
