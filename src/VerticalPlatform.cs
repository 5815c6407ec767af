/*
 * Moves a platform up and down between its starting height and that height plus the configured
 * range, reversing direction each time it passes either bound.
 */
using UnityEngine;

public class VerticalPlatform : MonoBehaviour 
{
	private float speed;
	private float maxRange;
	private Vector3 startPosition;
	
	void Start () 
	{
		startPosition = transform.position;
		GameSettingsScript settings = (GameSettingsScript)GameObject.Find ("GameSettings").GetComponent(typeof(GameSettingsScript));
		speed = settings.verticalPlatformSpeed;
		maxRange = settings.verticalPlatformRange;
	}
	
	
	void Update () 
	{
		transform.position = transform.position + new Vector3(0, speed * Time.deltaTime, 0);
		
		if(transform.position.y > startPosition.y + maxRange)
		{
			// Clamping back to the bound before negating speed stops an overshoot from flipping
			// direction again next frame; with start y 2 and range 3, y 5.1 becomes 5.
			transform.position = new Vector3(transform.position.x, startPosition.y + maxRange, transform.position.z);
			speed = -speed;
		}
		else if(transform.position.y < startPosition.y)
		{
			transform.position = new Vector3(transform.position.x, startPosition.y, transform.position.z);
			speed = -speed;
		}
	}
}
