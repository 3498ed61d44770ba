/*
 * Lays out a row of nTiles tiles centred on this object, puts the left and right backgrounds at
 * the row's ends, and answers where the horizontal borders lie and whether an entity is past the
 * gameplay end point.
 */
using UnityEngine;

public class World : Service {

	[InjectService]
	Game game;

	public Transform leftBackground;
	public Transform rightBackground;

	public Transform leftBorderPoint;
	public Transform flockSpawnPoint;

	public Transform pidgeonStartPoint;
	public Transform pidgeonEndPoint;

	public Transform gameplayStartPoint;
	public Transform gameplayEndPoint;
	
	public Transform maxFlyHeightPoint;
	public Transform minFlyHeightPoint;

	public float tileWidth;
	public float backgroundWidth;
	public Transform tilePrefab;
	public int nTiles = 20;
	float leftTileOffset;

	public override void Create () {
		base.Create();
		// This is minus half the row's width; for example, tileWidth 2 and nTiles 20 give -20.
		leftTileOffset = -tileWidth*nTiles*0.5f;
		for(int i=0; i<nTiles; i++) {
			var t = Instantiate(tilePrefab);
			t.SetParentLocal(transform);
			// The half-tile term centres each tile in its slot, so in that example tile 0 sits at
			// -19 and tile 19 at 19.
			t.localPosition = new Vector3(leftTileOffset + 0.5f*tileWidth + tileWidth*i, 0, 0);
		}
		leftBackground.localPosition = new Vector3(leftTileOffset, 0, 0);
		rightBackground.localPosition = new Vector3(-leftTileOffset, 0, 0);
	}

	public float GetLeftBorder() {
		return leftTileOffset - backgroundWidth*0.5f;
	}

	public float GetRightBorder() {
		return -GetLeftBorder();
	}

	public bool IsLeftOfGameplay(Entity entity) {
		return false;
	}

	public bool IsInGameplayArea(Entity entity) {
		return !IsLeftOfGameplay(entity) && !IsRightOfGameplay(entity);
	}

	public bool IsRightOfGameplay(Entity entity) {
		return entity.transform.position.x > gameplayEndPoint.position.x;
	}

	public override void UpdateEntity (float dt)
	{
	}
}
