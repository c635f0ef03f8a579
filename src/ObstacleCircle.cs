/*
 * Moves an obstacle back and forth between minLocation and maxLocation while working is true, and
 * shows or hides its panel. Start fetches the panel and clears working. init then places the
 * obstacle at minLocation heading toward maxLocation.
 */
using UnityEngine;

public class ObstacleCircle : MonoBehaviour {
	
	public Transform minLocation;
	public Transform maxLocation;
	
	protected Vector3 currentDest;
	protected Vector3 startPosition;
	
	protected bool working;
	
	private bool movingUp;
	protected float destSpeed = 0.1f;
	protected float moveTime;
	
	private UIPanel currentPanel;
	
	public UIPanel getPanel() {
		return currentPanel;
	}
	
	/// <summary>
	/// init calls show or hide, which use currentPanel, so Start must run first.
	/// </summary>
	public void init(bool available) {
		working = available;
		
		transform.position = minLocation.position;
		startPosition = transform.position;
		currentDest = maxLocation.position;
		
		movingUp = true;
		
		moveTime = 0;
		
		if (working) {
			show();
		} else {
			hide();
		}
	}
	
	public bool isWorking() {
		return working;
	}
	
	public void show() {
		currentPanel.BringIn();
	}
	
	public void hide() {
		currentPanel.Dismiss();
	}
	
	// Use this for initialization
	void Start () {
		currentPanel = GetComponent<UIPanel>();
		working = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (isWorking()) {
			// At 0.1 per second, each leg takes ten seconds.
			moveTime += Time.deltaTime * destSpeed;
			transform.position = Vector3.Lerp (startPosition, currentDest, moveTime);
			
			// Once a leg ends, the endpoints swap and moveTime restarts at zero.
			if (moveTime >=1 ) {
				
				if (movingUp) {
					startPosition = maxLocation.position;
					currentDest = minLocation.position;
				} else {
					currentDest = maxLocation.position;
					startPosition = minLocation.position;
				}
				movingUp = !movingUp;
				
				moveTime = 0f;
			}
			
		}
	}
}
