using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class PlayerScript : MonoBehaviour {

	public GameObject trackPrefab;

	protected float lastCreateTime;

	protected List<TrackElement> trackElements;
	
	protected TrackElement prevTrack;
	
	protected Vector3 currentForce = new Vector3 (0f, 1f, 0f);
	//delta for track creation
	protected Vector3 trackCreationDelta = new Vector3 (0f, 0f, 0.001f);
	
	protected float  rotationFlag = -1f;
	
	protected float  rotationSpeed = 4f;
	protected float  forceStrength = 500f;
	
	//time betweet tracks creation
	protected float createNextTimeout = 0.1f;
	
	//lifetime of a track
	protected float lifetime = 1f;
	//how much add to track lifetime
	protected float increaseLifetime = 0.5f;
	
	protected bool alive = true;
	
	protected GameEngine gameEngine;

	public UIPanel playerPanel;
	public UIButton playerButton;
	
	public Color[] colors;
	
	protected int currentIndex;
	
	private float throwStrength = 1000f;
	
	//extra space for player to teleport
	protected float teleportDelta = 0.5f;
	//delta between nesetart position after teleport
	protected float placeDelta = 0.4f;
	
	// Use this for initialization
	void Start () {
		trackElements = new List<TrackElement>();
		
		currentIndex = 1;
	}

	void FixedUpdate () {
		if (shouldCreateTracks()) {
			handleCreateTrack();	
		}
	}
	
	public void setGameEngine(GameEngine gameE) {
		gameEngine = gameE;
	}
	
	protected bool shouldCreateTracks () {
		return alive;
	}
	
	protected void handleCreateTrack () {
		//first, manage track creation in time intervals
		float now = Time.time;
		float passed = now - lastCreateTime;
		
		if (passed >= createNextTimeout) {
			//create track
			lastCreateTime = Time.time;
			createNewTrack();
		}
	}

	protected void createNewTrack() {
		//create track at current position
		GameObject trackGameObject = (GameObject)Instantiate (trackPrefab, transform.position + trackCreationDelta, transform.rotation );
		TrackElement newTrack = trackGameObject.GetComponent<TrackElement>();

		trackElements.Add (newTrack);
		
		prevTrack = newTrack;
		
		newTrack.setPlayerAndLifetime(this, lifetime, colors[currentIndex]);
		
		currentIndex = (currentIndex + 1) % colors.Length;
	}
	
	public bool isAlive() {
		return alive;
	}
	
	void OnCollisionEnter(Collision collid) {
		if (alive) {
			if (collid.gameObject.layer == GameEngine.OBSTACLE_LAYER || collid.gameObject.layer == GameEngine.HEAD_LAYER || collid.gameObject.layer == GameEngine.TRACK_LAYER) {
				alive = false;
			
				gameEngine.handlePlayerCrashed(this);
			}
		}
	}
	
	protected void handleLonger() {
		lifetime += increaseLifetime;
	}
	
	public void consumeSpecial(SpecialScript special) {
		handleLonger();
		//notify ge
		gameEngine.consumeSpecial(this, special.gameObject);
		
	}
	
	public void destroyPlayer() {
		alive = false;
		//also apply random force to tracks
		
		foreach (TrackElement element in trackElements) {
			throwRigidbody(element.rigidbody);
			element.hide();
		}
		
		//hide panel also
		playerPanel.Dismiss();
		
		throwRigidbody(rigidbody);
		
		StartCoroutine (sheduledDestroyAll(2f));
	}
	
	protected void throwRigidbody(Rigidbody rg) {
		//random force with random direction
		Vector2 throwVector = Random.insideUnitCircle;
		
		throwVector.Normalize();
		throwVector *= throwStrength;
		
		Vector3 forceVector = new Vector3 (throwVector.x ,throwVector.y, 0f);
		
		rg.AddForce(forceVector);
	}
	
	private IEnumerator sheduledDestroyAll (float time) {
		yield return new WaitForSeconds(time);
		
		//destroy all track elements, colliders will be destroyed also
		foreach (TrackElement el in trackElements) {
			Destroy (el.gameObject);
		}
		
		//destroy head
		Destroy (gameObject);
	}
	
	public void removeTrack(TrackElement el) {
		trackElements.Remove(el);
	}
	
	protected void handleMove() {
		//apply rotation flag
		transform.Rotate(new Vector3 (0, 0, rotationFlag * rotationSpeed));
		//also move forward in local space
		rigidbody.velocity = new Vector3 ();
		
		rigidbody.AddRelativeForce(currentForce * forceStrength);
	}

	public void checkTeleport (Vector3 left, Vector3 right, Vector3 top, Vector3 bottom) {
		
		if (!isAlive()) {
			return;
		}
		
		if (transform.position.x > right.x + teleportDelta) {
			//came from right side
			transform.position = new Vector3 (left.x - placeDelta, transform.position.y, transform.position.z);
		} else if (transform.position.x < left.x - teleportDelta) {
			//came from left side
			transform.position = new Vector3 (right.x + placeDelta, transform.position.y, transform.position.z);
		} else if (transform.position.y < bottom.y - teleportDelta) {
			//came from from bottom
			transform.position = new Vector3 (transform.position.x, top.y + placeDelta, transform.position.z);
		} else if (transform.position.y > top.y + teleportDelta) {
			//came from top
			transform.position = new Vector3 (transform.position.x, bottom.y - placeDelta, transform.position.z);
		}
	}

	public void setTouched(bool flag) {
		if (alive) {
			if (flag) {
				rotationFlag = 1f;
			} else {
				rotationFlag = -1f;
			}
					
			handleMove();
		}
	}
}
