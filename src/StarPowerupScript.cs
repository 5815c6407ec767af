using UnityEngine;

public class StarPowerupScript : MonoBehaviour 
{
	private GameSettingsScript settings;
	private int starScore;
	public AudioClip soundStar;
	
	void Awake()
	{
		settings = (GameSettingsScript)GameObject.Find ("GameSettings").GetComponent(typeof(GameSettingsScript));
		starScore = settings.starScore;
		
		animation.Play("StarRotate");
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.name == "player_character")
		{
			// Played at the star, so it is heard from where it was picked up however high that is.
			AudioSource.PlayClipAtPoint(soundStar, transform.position); // Play sound
			
			animation.Play("StarPickedUp"); // Play animation
			// The parent collider goes immediately so the star cannot be collected twice during
			// the half-second pickup animation.
			Destroy(transform.parent.gameObject.GetComponent(typeof(Collider))); // Destroy parent collider
			Destroy(transform.parent.gameObject, 0.5f); // Destroy parent gameObject
			
			settings.AddScore(starScore); // Update score
		}
	}
}
