/*
 * Holds the game's tuning values, the running score and the player name in one object that
 * survives scene loads. Other scripts find it by the name GameSettings, copy its values in their
 * Awake or Start, and call AddScore. The score and name kept here carry the result from the game
 * scene to the highscore and leaderboard scenes.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GameSettingsScript : MonoBehaviour
{
    public GameObject[] platforms;
    
    public int maxPrefabCount = 4;
    
    public int platformCount = 8;
    
    public float startPosY = 1.9f;
    
    public float startPosZ;
    
    public float platformRangeY = 1.8f;
    
    public float platformRangeX = 2;
    
    public float levelWidth = 3;
    
    public int jumpHeight = 1200;
    
    public int moveSpeed = 10;
    
    public int playerScore;
    
    public string playerName;
    
    public int scoreMultiplier = 100;
    
    public bool simulateAccelerometer;
    
    public int starScore = 5;
    
    public int rocketScore = 5;
    
    public float rocketLength = 2;
    
    public float rocketStrength = 5;
    
    public float powerupOffsetY = 2.9f;
    
    public GameObject[] powerups;
    
    public int powerupSpawnPercentage = 10;
    
    public float nativeHorizontal = 640;
    
    public float nativeVertical = 960;
    
    public int maxEntryCount = 10;
    
    public int maxNameLength = 10;
    
    public GUISkin style;
    
    public float smoothTime = 0.5f;
    
    public int fadeSkyAtScore = 20;
    
    public float horizontalPlatformSpeed = 3;
    
    public float horizontalPlatformRange = 5;
    
    public float verticalPlatformSpeed = 1;
    
    public float verticalPlatformRange = 1.5f;
    
    public float addedVerticalSpawnRange;
    
    public virtual void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);
    }
    
    /// <summary>
    /// Adds to the raw score; the multiplication by scoreMultiplier happens only where the score is
    /// shown.
    /// </summary>
    public virtual void AddScore(int additive)
    {
        playerScore = playerScore + additive;
    }
}
