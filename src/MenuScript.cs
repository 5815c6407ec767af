/*
 * Main menu screen. Awake finds the persistent GameSettings object, copies its skin and native
 * size, and builds a scale factor from screen width over native height. It keeps the previous
 * game's score in a static field and zeroes the shared score. OnGUI draws a full-screen background
 * and two scaled buttons that load the Game or Leaderboard scene.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MenuScript : MonoBehaviour
{
    private GameSettingsScript settings;
    
    public Texture backgroundImage;
    
    public Texture btnStartgame;
    
    public Texture btnHighscore;
    
    private GUISkin style;
    
    private float nativeHorizontal;
    
    private float nativeVertical;
    
    private float guiRatio;
    
    private float actualHorizontal;
    
    private Vector3 GUIsF;
    
    /// <summary>
    /// Static, so the score copied in Awake stays readable from the class after the menu scene is
    /// left.
    /// </summary>
    [NonSerialized]
    public static int playerScore;
    
    public virtual void Awake()
    {
        // An object named "GameSettings" with a GameSettingsScript must exist in the scene, or
        // this lookup throws and Awake stops.
        settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
        style = settings.style;
        nativeVertical = settings.nativeVertical;
        nativeHorizontal = settings.nativeHorizontal;
        // Reads the last score before resetting it to 0 for the next game.
        playerScore = settings.playerScore;
        actualHorizontal = Screen.width;
        // For example, a 320-pixel-wide screen gives 320 / 960 = 1/3, so every native unit is
        // drawn one third as large.
        guiRatio = (actualHorizontal / nativeVertical);
        GUIsF = new Vector3(guiRatio, guiRatio, 1f);
        // Forces portrait, which the native 640x960 layout assumes.
        Screen.orientation = ScreenOrientation.Portrait;
        settings.playerScore = 0;
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = style;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundImage);
        // Button rects are in native units and scaled through this matrix.
        GUI.matrix = Matrix4x4.TRS(new Vector3((Screen.width / 2) - (140 * GUIsF.x), GUIsF.y, 0), Quaternion.identity, GUIsF);
        if (GUI.Button(new Rect(-20, 320, 350, 100), btnStartgame))
        {
            Application.LoadLevel("Game");
        }
        
        if (GUI.Button(new Rect(-20, 470, 350, 100), btnHighscore))
        {
            // GameSettings survives this scene change through DontDestroyOnLoad, so the score
            // reset above carries into the next scene.
            Application.LoadLevel("Leaderboard");
        }
    }
}
