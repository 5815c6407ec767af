using UnityEngine;

public class SpawnDestroyScript : MonoBehaviour {

	private GameSettingsScript settings;
	private GameObject[] platforms;
	private int platformCount;
	private GameObject[] powerups;
	private int powerupCount;
	private float platformRangeY;
	private float platformRangeX;
	private int i;
	private int j;
	private int maxEntryCount;
	private int maxPrefabCount;
	private int maxPowerupCount;
	private float startPosY;
	private float powerupOffsetY;
	private float startPosZ;
	private Quaternion rotation = Quaternion.identity;
	private Quaternion rotationPowerup = Quaternion.identity;
	public Transform scoreArrow;
	private float additionalY;
	private float additionalYIncrease;
	private bool lastPlatformWasSpecial;
	private bool previousSpawnedPickup;
	private int powerupSpawnRate;
		
	void Awake()
	{
		settings = (GameSettingsScript)GameObject.Find ("GameSettings").GetComponent(typeof(GameSettingsScript));
		platforms = settings.platforms;
		platformCount = settings.platformCount;
		powerups = settings.powerups;
		platformRangeY = settings.platformRangeY;
		platformRangeX = settings.platformRangeX;
		startPosY = settings.startPosY;
		startPosZ = settings.startPosZ;
		powerupOffsetY = settings.powerupOffsetY;
		maxEntryCount = settings.maxEntryCount;
		maxPrefabCount = settings.maxPrefabCount;
		additionalYIncrease = settings.verticalPlatformRange + settings.addedVerticalSpawnRange;
		powerupSpawnRate = settings.powerupSpawnPercentage;
		lastPlatformWasSpecial = false;
	}
		
	// Use this for initialization
	void Start () 
	{
		rotation.eulerAngles = new Vector3(270,0,0);
		rotationPowerup.eulerAngles = Vector3.zero;
	
		for(int n = 0; n < platformCount; n++)
			SpawnPlatform();	
	}

	public void SpawnPlatform ()
	{
		// Spawn a platform on the given position with the given rotation
		int score = PlayerPrefs.GetInt("score0");
		// Height grows by platformRangeY per accepted platform, plus additionalY gained from
		// earlier vertical platforms; e.g. startPosY 0, range 2, i 3, additionalY 1.5 gives y 7.5.
		Vector3 platformPosition = new Vector3(Random.Range(-platformRangeX, platformRangeX), startPosY + i * platformRangeY + additionalY, startPosZ);
		// Random.Range with ints excludes the upper bound, so maxPrefabCount must not exceed
		// platforms.Length.
		GameObject tempPlatform = (GameObject)(Instantiate(platforms[Random.Range(0,maxPrefabCount)], platformPosition, rotation));
		
		bool allowSpawn = true;
		
		// Check if the last spawned platform "lastPlatformWasSpecial" and destroy the newly spawned one it where the same type.
		// This is checked to prevent a high density of special platforms
		if(lastPlatformWasSpecial == true)
		{
			// A rejected platform retries recursively without advancing i, so if every prefab up
			// to maxPrefabCount is special this recursion never ends.
			if(tempPlatform.GetComponent(typeof(VerticalPlatform)) != null || tempPlatform.GetComponent(typeof(HorizontalPlatform)))
			{
				Destroy(tempPlatform);
				// The retry runs before this call returns; allowSpawn keeps this call from
				// counting the destroyed platform.
				SpawnPlatform(); // Because we stop the execution we have to manually spawn the next platform.
				allowSpawn = false;
			}	
		}
		
		if(allowSpawn == true)
		{
			lastPlatformWasSpecial = false;
		
			// Check if this platform has the VerticalPlatform.cs script attached, if so, don't spawn a pickup here.
			// This is checked to prevent the pickup spawning in the wall when the platform moves vertically.
			// Also increase the vertical spawn range so the platforms aren't too close to each other.
			
			VerticalPlatform tempPlatformScript = (VerticalPlatform)tempPlatform.GetComponent(typeof(VerticalPlatform));
			if(tempPlatformScript != null)
			{
				lastPlatformWasSpecial = true;
				// Pushes every later platform up by the vertical travel plus margin, so a moving
				// platform cannot reach the next one.
				additionalY += additionalYIncrease;
			}
			
			if(tempPlatform.GetComponent(typeof(HorizontalPlatform)) != null)
			{
				lastPlatformWasSpecial = true;
			}
			
			// score0 holds a platform count; the arrow marks the platform whose 1-based index
			// equals it, and a score of 0 shows no arrow.
			if(i+1 == score && score != 0)
			{
				scoreArrow.position = new Vector3(2.8f, platformPosition.y, 0.3f);
			}

			
			// After a spawned pickup the next accepted platform skips the roll and clears the
			// flag, so pickups never appear on two platforms in a row.
			if(previousSpawnedPickup == false)
			{
				// Check if we are spawning platforms which move as the pickup might not spawn under the player.
				// Also make sure we are not spawning on the first platform.
				if(tempPlatform.GetComponent(typeof(HorizontalPlatform)) == null && i != 0 && Random.Range(0,100) < powerupSpawnRate)
				{
					// Prevent having a high density of powerups
					previousSpawnedPickup = true;
					
					GameObject tempSpawnObject = null;
					tempSpawnObject = (GameObject)(Instantiate(powerups[Random.Range(0,powerups.Length)]));
					
					float powerupPosX;
					
					// Determine at what side the powerup gets spawned
					if(Random.Range(0,100) < 50)
					{
						// Left
						powerupPosX = Random.Range(-platformRangeX, (platformPosition.x - tempPlatform.collider.bounds.extents.x - tempSpawnObject.collider.bounds.extents.x));
					}
					else
					{
						// Right
						powerupPosX = Random.Range((platformPosition.x + tempPlatform.collider.bounds.extents.x + tempSpawnObject.collider.bounds.extents.x), platformRangeX);
					}
					
					// Unlike platforms, this height omits startPosY and adds a random
					// 0..powerupOffsetY lift.
					Vector3 powerupPosition = new Vector3(powerupPosX, 
					                                      Random.Range(0,powerupOffsetY) + i * platformRangeY + additionalY,
					                                      startPosZ);
					
					// Set position and rotation of spawned powerups
					tempSpawnObject.transform.position = powerupPosition;
					tempSpawnObject.transform.rotation = rotationPowerup;
				}
			}
			else
			{
				previousSpawnedPickup = false;
			}
			
			// Advanced only for kept platforms, so i counts placed platforms and drives both
			// height and the score-arrow match.
			i++;	
		}
	}
	
	// Callback invoked by the collider of the object it is attached to. colliderInfo contains information about the collider we have hit with
	void OnTriggerEnter(Collider colliderInfo) 
	{
		// Check if the colliderInfo has the layer, if so, destroy it
		if(colliderInfo.gameObject.layer == LayerMask.NameToLayer("DestroyBin"))
		{
			// Destroy the gameObject we collided with and spawn a new platform
			Destroy(colliderInfo.gameObject);
			// Each platform removed keeps the total on screen constant by spawning one replacement
			// above.
			SpawnPlatform();
		}
		
		// Check if the colliderInfo has the layer, if so, destroy it
		if(colliderInfo.gameObject.layer == LayerMask.NameToLayer("DestroyBinPowerup"))
		{
			// Destroy the gameObject we collided with without spawning a new platform
			Destroy(colliderInfo.gameObject);
		}
		
		// Load Highscore screen if player passes through the finish
		if(colliderInfo.gameObject.layer == LayerMask.NameToLayer("Finish"))
		{
			// Checked after the other layers, so a finish object still loads the high-score scene
			// even when nothing was destroyed.
			Application.LoadLevel("Highscore");
        }
    }
}
