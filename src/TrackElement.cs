using UnityEngine;
using System.Collections;


public class TrackElement : MonoBehaviour {

	private PlayerScript ownedPlayer;

	public UIPanel elementPanel;
	
	public Collider collid;
	
	protected float dismissTime = 0.2f;
	
	//distance between track and owner, must be greater than prefab diameter
	protected float turnCollidDist = 1f;
	
	private bool alive = true;

	public void hide() {
		elementPanel.Transitions.list[2].animParams[0].duration = 1f;
		elementPanel.Dismiss();
		alive = false;
	}
	
	public void setPlayerAndLifetime (PlayerScript player, float lifeTime, Color clr) {
		ownedPlayer = player;

		UIButton button = GetComponent<UIButton>();
		button.Color = clr;
		
		//disable collider
		collid.enabled = false;

		elementPanel.Transitions.list[0].animParams[0].duration = lifeTime;
		//change panel duration
		
		elementPanel.BringIn();
		StartCoroutine (scheduledPanelShowHide(elementPanel, false, lifeTime - dismissTime));
		
		StartCoroutine (scheduledElementRemove(lifeTime));
	}
	
	protected void checkTurnCollid() {
		if (!collid.enabled && Vector3.Distance(ownedPlayer.transform.position, transform.position) > turnCollidDist) {
			collid.enabled = true;
		}
	}
	
	private IEnumerator scheduledPanelShowHide(UIPanel pan, bool show, float time) {
		yield return new WaitForSeconds(time);
		if (alive) {
			if (show) {
				pan.BringIn();	
			} else {
				pan.Dismiss();
			}
		} 
	}
	
	private IEnumerator scheduledElementRemove(float time) {
		yield return new WaitForSeconds(time);

		//inform player to destroy link in lists
		ownedPlayer.removeTrack(this);
		
		//destroy game element
		Destroy (gameObject);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		//check for turn on collid
		checkTurnCollid();
	}
}
