/// <summary>
/// The paddle types. Paddle compares them with the enemyType that GameManager gives its spawners,
/// so they are GameManager's side constants.
/// </summary>
public enum ENEMY_TYPE {
	NORTH = GameManager.NORTH,
	SOUTH = GameManager.SOUTH,
	EAST = GameManager.EAST,
	WEST = GameManager.WEST
}
