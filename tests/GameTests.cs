/*
 * Checks the game through the stub engine. Every test builds the scene anew and drives it with
 * Engine.Step in 0.02 s frames. It then reads the outcome from components found by FindAll, from
 * panel transitions and from Rigidbody velocities. The helpers turn seconds into steps, wait out
 * the 0.1 s start delay and pick out a player's tracks by color.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

//Engine is static: one class, so that xunit runs the tests one by one
public class GameTests {

	/// <summary>
	/// xunit makes a new instance for each test, so this initializer gives each test a fresh scene
	/// with Time.time at zero.
	/// </summary>
	GameEngine gameEngine = Example.buildScene();
	PlayerScript player1 { get { return gameEngine.players[0]; } }
	PlayerScript player2 { get { return gameEngine.players[1]; } }
	ObstacleCircle obstacle { get { return gameEngine.obstacles[0]; } }

	void run(float seconds) {
		// The 0.001 margin absorbs float rounding in Time.time. For example, run(0.1) from zero
		// stops after five steps, at 0.1 against an end of 0.099, not one step later.
		for (float end = Time.time + seconds - 0.001f; Time.time < end;) {
			Engine.Step();
		}
	}

	//runs until the game has started
	void start() {
		// This takes six steps. The sixth runs at time 0.1, when the start coroutine's wait ends
		// and the circles and first special appear.
		run(0.11f);
	}

	TrackElement[] tracksOf(PlayerScript player) {
		return Engine.FindAll<TrackElement>().Where(track => player.colors.Contains(track.GetComponent<UIButton>().Color)).ToArray();
	}

	static UIPanel panel(Component owner) {
		return owner.GetComponent<UIPanel>();
	}

	static bool dismissed(UIPanel panel) {
		return panel.played == panel.Transitions.list[2];
	}

	[Fact]
	public void gameStartsWithCirclesAndSpecial() {
		start();
		Assert.Equal(5, Engine.FindAll<CircleScript>().Count(circle => panel(circle).shown));
		Assert.Contains(Engine.FindAll<SpecialScript>(), special => panel(special).shown);
	}

	[Fact]
	public void heldButtonTurnsThePlayerOneWayAndReleasedTheOther() {
		float angle = player1.transform.rotation.angle;
		Vector3 place = player1.transform.position;
		player1.playerButton.controlState = UIButton.CONTROL_STATE.ACTIVE;
		Engine.Step();
		// One held step turns the player by 4 degrees, and the released step turns it back by 4.
		// Together the two steps cover about 0.4 units.
		Assert.Equal(angle + 4f, player1.transform.rotation.angle, 3);
		player1.playerButton.controlState = UIButton.CONTROL_STATE.NORMAL;
		Engine.Step();
		Assert.Equal(angle, player1.transform.rotation.angle, 3);
		Assert.Equal(0.4f, Vector3.Distance(place, player1.transform.position), 2);
	}

	[Fact]
	public void trailIsTracksInTurnsThatFadeAtTheEndOfTheirLifetime() {
		start();
		TrackElement first = tracksOf(player1).Single();
		Assert.False(first.collid.enabled);
		run(0.1f);
		TrackElement second = tracksOf(player1).Single(track => track != first);
		Assert.Equal(player1.colors[1], first.GetComponent<UIButton>().Color);
		Assert.Equal(player1.colors[0], second.GetComponent<UIButton>().Color);
		run(0.5f);
		Assert.True(first.collid.enabled && player1.isAlive());
		Assert.True(first.elementPanel.shown);
		run(0.25f);
		Assert.True(dismissed(first.elementPanel));
		Assert.Contains(first, tracksOf(player1));
		run(0.2f);
		Assert.DoesNotContain(first, tracksOf(player1));
	}

	[Fact]
	public void playerCrossingAnEdgeComesBackAtTheOpposite() {
		player1.transform.position = new Vector3 (17f, 0f, 0f);
		Engine.Step();
		Assert.Equal(-16.4f, player1.transform.position.x, 1);
	}

	[Fact]
	public void crashThrowsThePlayerAndTheLastCrashEndsTheGame() {
		start();
		run(0.5f);
		// Putting player 1 on a live track of player 2 makes their colliders overlap, so the next
		// Step reports the crash.
		player1.transform.position = tracksOf(player2).First(track => track.collid.enabled).transform.position;
		Engine.Step();
		Assert.False(player1.isAlive());
		Assert.True(dismissed(player1.playerPanel));
		Assert.All(tracksOf(player1), track => Assert.True(dismissed(track.elementPanel) && track.rigidbody.velocity.x != 0f));
		Assert.True(obstacle.isWorking());

		player2.transform.position = obstacle.transform.position;
		Engine.Step();
		Assert.False(obstacle.isWorking());
		Assert.All(Engine.FindAll<SpecialScript>(), special => Assert.True(dismissed(panel(special))));
		Assert.All(Engine.FindAll<CircleScript>(), circle => Assert.True(dismissed(panel(circle))));
		run(2f);
		Assert.Empty(Engine.FindAll<PlayerScript>());
	}

	[Fact]
	public void eatenSpecialLengthensTheTrailOnceAndIsReplaced() {
		start();
		SpecialScript special = Engine.FindAll<SpecialScript>()[0], next;
		special.transform.position = player1.transform.position;
		Engine.Step();
		Assert.True(dismissed(panel(special)));
		// FindAll follows the order in which objects entered the scene. The replacement therefore
		// comes after the eaten special, which stays until its 1 s destroy delay ends.
		next = Engine.FindAll<SpecialScript>()[1];
		Assert.True(panel(next).shown);
		// The replacement is moved off the field so that only the eaten special meets player 2.
		// The expected count of two means this second contact spawns no further special.
		next.transform.position = new Vector3 (0f, 50f, 0f);
		special.transform.position = player2.transform.position;
		Engine.Step();
		Assert.Equal(2, Engine.FindAll<SpecialScript>().Length);
		run(1.1f);
		Assert.DoesNotContain(special, Engine.FindAll<SpecialScript>());
		Assert.All(tracksOf(player1), track => Assert.Equal(1.5f, track.elementPanel.Transitions.list[0].animParams[0].duration));
	}

	[Fact]
	public void obstacleGoesToMaxLocationAndBack() {
		start();
		//players off the field, so that none crashes into it
		foreach (PlayerScript player in gameEngine.players) {
			// Destroyed players leave the scene at the end of the step, and their heads go with
			// them, so no collider meets the obstacle.
			UnityEngine.Object.Destroy(player.gameObject);
		}
		foreach (float y in new float[] {8f, -8f, 8f}) {
			run(10f);
			Assert.Equal(y, obstacle.transform.position.y, 0);
		}
	}

	[Fact]
	public void circlesTurnAboutTheCentreEachByItsOwnSpeed() {
		start();
		CircleScript[] circles = Engine.FindAll<CircleScript>();
		Vector3[] places = circles.Select(circle => circle.transform.position).ToArray();
		run(2f);
		for (int i = 0; i < circles.Length; i++) {
			Vector3 a = places[i], b = circles[i].transform.position;
			// Atan2 of the cross and dot products gives the signed angle in degrees from the start
			// position to the end position about the origin, which is the centre with these
			// borders. Over 2 s this angle must equal twice rotateSpeed.
			Assert.Equal(circles[i].rotateSpeed * 2f, Math.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y) * 180 / Math.PI, 0.01);
			Assert.InRange(circles[i].GetComponent<UIButton>().width, 5f, 21f);
		}
	}

	[Fact]
	public void crashedPlayerIgnoresLaterCollisionsSteeringAndEdges() {
		start();
		player1.transform.position = player2.transform.position;
		Engine.Step();
		Assert.False(player1.isAlive() || player2.isAlive());
		Vector3 velocity = player1.rigidbody.velocity;
		float angle = player1.transform.rotation.angle;
		player1.playerButton.controlState = UIButton.CONTROL_STATE.ACTIVE;
		player1.transform.position = new Vector3 (17f, 0f, 0f);
		Engine.Step();
		// The player is still beyond the right border at 16, so a crashed player is not wrapped.
		Assert.True(player1.transform.position.x > 16f);
		player1.transform.position = obstacle.transform.position;
		Engine.Step();
		Assert.Equal(velocity, player1.rigidbody.velocity);
		Assert.Equal(angle, player1.transform.rotation.angle);
	}
}
