/*
 * A pickup that is consumed once, when a living player's head enters its trigger. It notifies that
 * player and dismisses its panel. showSpecial must run first to fetch the panel.
 */
using UnityEngine;

public class SpecialScript : MonoBehaviour {
	
	protected GameEngine gameEngine;
	protected bool consumed = false;
	
	UIPanel pan;
	
	public void showSpecial() {
		pan = GetComponent<UIPanel>();
		pan.BringIn();
	}
	
	public void hide() {
		pan.Dismiss();
	}
	
	void OnTriggerEnter(Collider collid) {
		
		if (!consumed && collid.gameObject.layer == GameEngine.HEAD_LAYER) {
			
			PlayerScript player = collid.transform.parent.GetComponent<PlayerScript>();
			
			if (player.isAlive()) {
				
				player.consumeSpecial(this);
				consumed = true;
				
				//hide
				pan.Dismiss();
			}
		}
	}
}
