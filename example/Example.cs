//plays the part of Unity's scene and player
using System;
using UnityEngine;

public class Example {

	/// <summary>
	/// Builds in code the scene that Unity would load. Engine.Clear empties the world first, so
	/// each call, and so each test, starts from a fresh scene with its clock at zero. The borders
	/// put the field at x from -16 to 16 and y from -10 to 10.
	/// </summary>
	public static GameEngine buildScene() {
		Engine.Clear();
		GameEngine gameEngine = new GameObject ("game engine").AddComponent<GameEngine>();
		gameEngine.left = new Vector3 (-16f, 0f, 0f);
		gameEngine.right = new Vector3 (16f, 0f, 0f);
		gameEngine.top = new Vector3 (0f, 10f, 0f);
		gameEngine.bottom = new Vector3 (0f, -10f, 0f);

		// The three prefabs are recipes, not scene objects: only the copies made by Instantiate
		// take part in the game.
		GameObject trackPrefab = new GameObject ("track", track => {
			TrackElement element = track.AddComponent<TrackElement>();
			element.elementPanel = track.AddComponent<UIPanel>();
			track.AddComponent<UIButton>();
			track.AddComponent<Rigidbody>();
			element.collid = addCollider(track, GameEngine.TRACK_LAYER, 0.2f);
		});
		gameEngine.circlePrefab = new GameObject ("circle", circle => {
			circle.AddComponent<CircleScript>();
			circle.AddComponent<UIPanel>();
			circle.AddComponent<UIButton>();
		});
		gameEngine.specialPrefab = new GameObject ("special", special => {
			special.AddComponent<SpecialScript>();
			special.AddComponent<UIPanel>();
			addCollider(special, 0, 0.5f).isTrigger = true;
		});

		gameEngine.players = new PlayerScript[2];
		for (int i = 0; i < 2; i++) {
			GameObject body = new GameObject ("player " + (i + 1));
			// Player 1 starts at x = -10 and player 2 at x = 10, each 6 units in from its nearer
			// side border.
			body.transform.position = new Vector3 (20f * i - 10f, 0f, 0f);
			body.AddComponent<Rigidbody>();
			PlayerScript player = body.AddComponent<PlayerScript>();
			player.playerPanel = body.AddComponent<UIPanel>();
			player.playerButton = body.AddComponent<UIButton>();
			// The green part is i, so player 1 gets red and blue and player 2 gets yellow and
			// cyan. The tests tell the players' tracks apart by these colors.
			player.colors = new Color[] {new Color (1f, i, 0f, 1f), new Color (0f, i, 1f, 1f)};
			player.trackPrefab = trackPrefab;
			// The head has a collider but no Rigidbody. The physics finds the body's Rigidbody
			// through the head's parent, so the head's collisions reach the body's scripts.
			GameObject head = new GameObject ("head");
			head.transform.parent = body.transform;
			addCollider(head, GameEngine.HEAD_LAYER, 0.3f);
			gameEngine.players[i] = player;
		}

		GameObject obstacle = new GameObject ("obstacle");
		addCollider(obstacle, GameEngine.OBSTACLE_LAYER, 1f);
		obstacle.AddComponent<UIPanel>();
		ObstacleCircle obstacleCircle = obstacle.AddComponent<ObstacleCircle>();
		obstacleCircle.minLocation = new GameObject ("min location").transform;
		obstacleCircle.minLocation.position = new Vector3 (13f, -8f, 0f);
		obstacleCircle.maxLocation = new GameObject ("max location").transform;
		obstacleCircle.maxLocation.position = new Vector3 (13f, 8f, 0f);
		gameEngine.obstacles = new ObstacleCircle[] {obstacleCircle};
		return gameEngine;
	}

	static Collider addCollider(GameObject owner, int layer, float radius) {
		owner.layer = layer;
		Collider collid = owner.AddComponent<Collider>();
		collid.radius = radius;
		return collid;
	}

	public static void Main() {
		PlayerScript[] players = buildScene().players;
		// Each step is 0.02 s, so 50 frames make one second. The loop ends only when neither
		// player is alive.
		for (int frame = 1; players[0].isAlive() || players[1].isAlive(); frame++) {
			//a finger holds player 1's button down in every other second
			players[0].playerButton.controlState = frame / 50 % 2 == 1 ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL;
			Engine.Step();
			if (frame % 50 == 0) {
				foreach (PlayerScript player in players) {
					Console.WriteLine("{0}s {1} at ({2:F1}, {3:F1}) {4}", frame / 50, player.gameObject.name, player.transform.position.x, player.transform.position.y, player.isAlive() ? "alive" : "crashed");
				}
			}
		}
		Console.WriteLine("game over after {0:F2}s", Time.time);
	}
}
