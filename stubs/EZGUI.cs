//stand-in for EZ GUI, the Unity asset of the game's panels and buttons, with only what is called here
using UnityEngine;

public class EZAnimParams {
	public Color color2;
	public float duration;
}

public class EZTransition {
	public EZAnimParams[] animParams = { new EZAnimParams () };
}

public class EZTransitionList {
	public EZTransition[] list = { new EZTransition (), new EZTransition (), new EZTransition (), new EZTransition () };
}

public class UIPanel : MonoBehaviour {
	public EZTransitionList Transitions = new EZTransitionList ();
	public EZTransition played;

	//shown while the last transition that it played brought it in
	public bool shown { get { return played == Transitions.list[0]; } }

	public void BringIn () { played = Transitions.list[0]; }

	public void Dismiss () { played = Transitions.list[2]; }
}

public class UIButton : MonoBehaviour {
	public enum CONTROL_STATE { NORMAL, ACTIVE }

	//ACTIVE while a finger holds the button
	public CONTROL_STATE controlState;
	public Color Color;
	public float width, height;

	public void SetSize (float width, float height) {
		this.width = width;
		this.height = height;
	}
}
