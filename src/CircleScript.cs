/*
 * Drives a decorative circle: init gives it a random size, spin, tint and place, and then Update
 * orbits it every frame around the given center on the Z axis. hide dismisses its panel and
 * destroys the object. hide needs init to have run first, because the panel is fetched there.
 */
using UnityEngine;

public class CircleScript : MonoBehaviour {

	public float rotateSpeed;
	
	protected float minSpeed = 0.5f;
	protected float maxSpeed = 1f;
	
	protected float maxRadius = 21f;
	protected float minRadius = 5f;
	
	protected float circleZ = 0.5f;
	protected float circleZDelta = 0.0001f; //random Z offset so circles don't share the same Z
	
	protected Vector3 rotationAxis = new Vector3 (0f, 0f, 1f);
	
	protected float maxAlpha = 0.05f;
	protected float minAlpha = 0.01f;
	
	protected float outsideModifier = 0.4f;
	private Vector3 topLeft;
	private Vector3 topRight;
	private Vector3 bottomLeft;
	private Vector3 bottomRight;
	private Vector3 rotateCenter;
	
	protected float radius;
	
	private UIPanel pan;
	
	protected GameEngine gameEngine;
	
	public void hide() {
		pan.Dismiss();
		// Destroy waits one second, so the object stays in place while the panel dismisses.
		Destroy (gameObject, 1f);
	}
	
	public void init (Vector3 rotationCenter, Vector3 left, Vector3 right, Vector3 top, Vector3 bottom, GameEngine gameE, bool startFromOutside) {
		 gameEngine = gameE;
		 // z falls between 0.5 and 0.5001.
		 float z = circleZ + Random.value * circleZDelta;
		 
		 topLeft = new Vector3 (left.x, top.y, z);
		 topRight = new Vector3 (right.x, top.y, z);
		 bottomLeft = new Vector3 (left.x, bottom.y, z);
		 bottomRight = new Vector3 (right.x, bottom.y, z);
		
		// radius is uniform in [5, 21].
		radius = minRadius + (maxRadius - minRadius) * Random.value;
		float modifier = outsideModifier * radius;
		 // With radius 10, the modifier is 4, so x spans left.x - 4 to right.x + 4 and y spans
		 // bottom.y - 4 to top.y + 4.
		 float x = bottomLeft.x - modifier + (bottomRight.x + 2  * modifier - bottomLeft.x) * Random.value;
		 float y = bottomLeft.y - modifier + (topLeft.y + 2  * modifier - bottomLeft.y) * Random.value;
		 Vector3 location = new Vector3 (x, y, z);
		 
		 if (!startFromOutside) { //if we are starting from inside of our rectange we must not go outside of it
		 	transform.position = location;
		 }
		
		 // The sign is -1 or 1, since Mathf.Sign returns 1 for zero, so circles turn either way.
		 float sign = Mathf.Sign(Random.value - 0.5f);
		 // The magnitude is 0.5 to 1 degree per second, because handleRotate multiplies it by
		 // deltaTime.
		 rotateSpeed = sign *(minSpeed + (maxSpeed - minSpeed) * Random.value);
		 
		 float alpha = minAlpha +(maxAlpha - minAlpha) * Random.value;
		 
		 UIButton button = GetComponent<UIButton>();
		 // Width and height are both set to radius.
		 button.SetSize (radius, radius);

		 rotateCenter = rotationCenter;
		 
		 pan = GetComponent<UIPanel>();
		 // The alpha goes into the first transition's parameters before BringIn plays it.
		 pan.Transitions.list[0].animParams[0].color2 = new Color (1f, 1f, 1f, alpha);
		 pan.BringIn();
	}

	protected void handleRotate() {
		transform.RotateAround(rotateCenter, rotationAxis, rotateSpeed * Time.deltaTime);
	}
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		handleRotate();
	}
}
