using UnityEngine;
using Platformer;

public class Platform : MonoBehaviour 
{
	public Level Level { get; set; }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Until Level is assigned the platform keeps whatever layer it started with.
		if (Level != null)
		{
			// The platform counts as below the player once its y is more than 0.56 under the
			// character, and it swaps layers at that threshold; the layer numbers have to match
			// the project's collision matrix.
			if (transform.position.y < Level.Player.Character.transform.position.y- 0.56F)
			{
				gameObject.layer = 18;
			}
			else
			{
				gameObject.layer = 17;
			}
		}
	}
}
