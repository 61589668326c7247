/*
 * Dresses one wall tile at (x, y) with a random base sprite and random child decorations from
 * GameManager's walls array. Sorting puts higher rows behind lower ones. Lights and some
 * decorations are placed only where the pathfinding grid is free. Update then fades the base
 * sprite by the wall's height relative to the camera.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	private int layer;
	public int x;
	public int y;

	private void Start()
	{
		// Sorting order falls by 32 per row: y 2 gives layer -67, the base at -68 and children at
		// layer plus their offset.
		layer = y * -32 - 3;
		// Every tenth row uses the alternate sprites 6..11, removes this component and returns, so
		// those rows get no overlays and no fade.
		if (y % 10 == 0)
		{
			spriteRenderer.sprite = GameManager.singleton.walls[Random.Range(6, 12)];
			spriteRenderer.sortingOrder = layer - 1;
			Destroy(this);
			return;
		}
		else
		{
			spriteRenderer.sprite = GameManager.singleton.walls[Random.Range(0, 6)];
			spriteRenderer.sortingOrder = layer - 1;
		}

		NewSprite(Random.Range(12, 17), 0, 0, 0);

		// Odd columns may get a sprite from 43..46. Failing that, columns divisible by 4 with a
		// free grid cell at (2x, 2y-1) may get a light, which ends all decoration.
		if (Random.Range(0, 4) == 0 && x % 2 == 1)
		{
			NewSprite(Random.Range(43, 47), 9, 40, 3);
		}
		else if (Random.Range(0, 5) == 0 && x % 4 == 0 && !AStar.IsWall(x*2, y * 2 - 1))
		{
			Instantiate(GameManager.singleton.lit, transform).transform.localPosition = new Vector2(0.03125f * 11, 0.03125f * 40);
			return;
		}

		// Even columns with that free cell may get a sprite from 39..42 plus either a light or
		// sprite 47, which also ends decoration.
		if (Random.Range(0, 5) == 0 && x % 2 == 0 && !AStar.IsWall(x * 2, y * 2 - 1))
		{
			NewSprite(Random.Range(39, 43), 2, -6, 3);
			if (Random.Range(0, 2) == 0)
			{
				Instantiate(GameManager.singleton.lit, transform).transform.localPosition = new Vector2(0.03125f * 11, 0.03125f * 40);
			}
			else
			{
				NewSprite(47, 11, 40, 3);
			}
			return;
		}

		// Otherwise up to five independent 1-in-10 extras are added.
		if (Random.Range(0, 10) == 0)
		{
			NewSprite(Random.Range(17, 23), 0, 0, 3);
		}

		if (Random.Range(0, 10) == 0)
		{
			NewSprite(Random.Range(23, 31), Random.Range(0, 11), 20 + Random.Range(0, 16), 1);
		}
		if (Random.Range(0, 10) == 0)
		{
			NewSprite(Random.Range(23, 31), Random.Range(0, 11), 20 + Random.Range(0, 16), 1);
		}
		if (Random.Range(0, 10) == 0)
		{
			NewSprite(Random.Range(31, 39), Random.Range(0, 16), 16 + Random.Range(0, 20), 1);
		}
		if (Random.Range(0, 10) == 0)
		{
			NewSprite(Random.Range(31, 39), Random.Range(0, 16), 16 + Random.Range(0, 20), 1);
		}
	}

	private void NewSprite(int id, int x, int y, int l)
	{
		SpriteRenderer spriteRenderer = new GameObject().AddComponent<SpriteRenderer>();

		spriteRenderer.transform.SetParent(transform);
		spriteRenderer.transform.localEulerAngles = Vector3.zero;
		spriteRenderer.transform.localScale = Vector3.one;
		// Offsets are in 1/32-unit steps, so x 9 and y 40 sit 0.28 and 1.25 units from the tile
		// origin.
		spriteRenderer.transform.localPosition = new Vector2(x * 0.03125f, y * 0.03125f);
		spriteRenderer.sortingLayerID = 1040760455;
		spriteRenderer.sortingOrder = layer + l;

		spriteRenderer.sprite = GameManager.singleton.walls[id];
		spriteRenderer.name = "WallSprite";
		spriteRenderer.material = GameManager.singleton.defaltMaterial;
	}

	private void Update()
	{
		// Alpha is y − camera y + 5.5, clamped to 0.2..1. With the camera at y 10, a wall at 5
		// gets 0.5, walls at 4.5 or above are opaque and walls at 4.7 or below stay at 0.2.
		float j = -GameManager.singleton.cam.transform.position.y + y + 5.5f;

		if (j < 0.2f)
		{
			j = 0.2f;
		}
		if (j > 1f)
		{
			j = 1f;
		}
		spriteRenderer.color = new Color(1f, 1f, 1f, j);
	}
}
