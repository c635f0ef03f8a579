/*
 * Runs one round of the game. Start hands this engine to each player, and 0.1 s later a coroutine
 * starts the obstacles, spawns the circles at the centre of the borders and shows the first
 * special. Each physics step turns every player's button state into steering and passes the
 * borders to the player for wrapping at the edges. A crash destroys that player, and only the last
 * crash ends the round by hiding the circles, stopping the obstacles and hiding the current
 * special. An eaten special is replaced at once.
 */
using UnityEngine;
using System.Collections;

public class GameEngine : MonoBehaviour {

	public const int OBSTACLE_LAYER = 8;
	public const int HEAD_LAYER = 9;
	public const int TRACK_LAYER = 10;

	public PlayerScript[] players;
	public ObstacleCircle[] obstacles;

	public GameObject circlePrefab;
	public GameObject specialPrefab;

	//screen borders
	public Vector3 left;
	public Vector3 right;
	public Vector3 top;
	public Vector3 bottom;

	protected CircleScript[] circles = new CircleScript[5];
	/// <summary>
	/// Only the latest special is kept, so the game-over step hides just that one.
	/// </summary>
	protected SpecialScript currentSpecial;

	void Start () {
		foreach (PlayerScript player in players) {
			player.setGameEngine(this);
		}
		//obstacles must run their Start before the game starts
		StartCoroutine (scheduledStartGame(0.1f));
	}

	private IEnumerator scheduledStartGame (float time) {
		yield return new WaitForSeconds(time);

		foreach (ObstacleCircle obstacle in obstacles) {
			obstacle.init(true);
		}

		Vector3 center = new Vector3 ((left.x + right.x) / 2f, (top.y + bottom.y) / 2f, 0f);
		for (int i = 0; i < circles.Length; i++) {
			circles[i] = ((GameObject)Instantiate (circlePrefab)).GetComponent<CircleScript>();
			circles[i].init(center, left, right, top, bottom, this, false);
		}

		showNewSpecial();
	}

	protected void showNewSpecial() {
		//random place on the screen
		Vector3 location = new Vector3 (left.x + (right.x - left.x) * Random.value, bottom.y + (top.y - bottom.y) * Random.value, 0f);
		currentSpecial = ((GameObject)Instantiate (specialPrefab, location, Quaternion.identity)).GetComponent<SpecialScript>();
		currentSpecial.showSpecial();
	}

	void FixedUpdate () {
		foreach (PlayerScript player in players) {
			player.setTouched(player.playerButton.controlState == UIButton.CONTROL_STATE.ACTIVE);
			player.checkTeleport(left, right, top, bottom);
		}
	}

	public void handlePlayerCrashed(PlayerScript player) {
		player.destroyPlayer();

		foreach (PlayerScript other in players) {
			if (other.isAlive()) {
				return;
			}
		}

		//game over
		foreach (CircleScript circle in circles) {
			circle.hide();
		}
		foreach (ObstacleCircle obstacle in obstacles) {
			obstacle.init(false);
		}
		currentSpecial.hide();
	}

	public void consumeSpecial(PlayerScript player, GameObject special) {
		//once its panel is dismissed
		Destroy (special, 1f);
		showNewSpecial();
	}
}
