/*
 * Follows the player upward and draws the in-game header with the score and the menu and pause
 * buttons. Awake pulls tuning values from the persistent GameSettings object and zeroes its
 * playerScore, so each game starts at zero. Update copies that score into a static field that
 * OnGUI reads. PlayerScript writes smoothTime during a rocket boost.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CameraScript : MonoBehaviour
{
    private GameSettingsScript settings;
    
    [NonSerialized]
    public static int playerScore;
    
    private int playerScoreInit;
    
    public System.Object smoothTime;
    
    private Transform thisTransform;
    
    private int scoreMultiplier;
    
    private Vector2 velocity;
    
    public Transform target;
    
    private GUISkin style;
    
    private float nativeHorizontal;
    
    private float nativeVertical;
    
    private float guiRatio;
    
    private float actualHorizontal;
    
    private Vector3 GUIsF;
    
    public Texture backgroundImage;
    
    public Texture btnMenu;
    
    public Texture btnPause;
    
    public virtual void Awake()
    {
        settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
        smoothTime = settings.smoothTime;
        style = settings.style;
        scoreMultiplier = settings.scoreMultiplier;
        nativeVertical = settings.nativeVertical;
        nativeHorizontal = settings.nativeHorizontal;
        settings.playerScore = 0;
        actualHorizontal = Screen.width;
        // Scale used for both GUI axes: screen width over nativeVertical, e.g. 480 / 960 = 0.5.
        guiRatio = (actualHorizontal / nativeVertical);
        GUIsF = new Vector3(guiRatio, guiRatio, 1f);
    }
    
    public virtual void Start()
    {
        thisTransform = transform;
        Screen.sleepTimeout = 0;
    }
    
    public virtual void Update()
    {
        playerScore = settings.playerScore;
        // Returning while the target is at or below the camera means the camera only ever moves up
        // and stays put when the player falls.
        if (target.position.y <= thisTransform.position.y)
        {
            return;
        }
        
        float posY = Mathf.SmoothDamp(thisTransform.position.y, target.position.y, ref velocity.y, RuntimeServices.UnboxSingle(smoothTime));
        var position = thisTransform.position;
        position.y = posY;
        thisTransform.position = position;
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = style;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, 110), backgroundImage);
        GUI.matrix = Matrix4x4.TRS(new Vector3((Screen.width / 2) - (140 * GUIsF.x), GUIsF.y, 0), Quaternion.identity, GUIsF);
        // Scores are stored as raw points and multiplied only for display, so 3 points with
        // multiplier 100 read 300.
        GUI.Label(new Rect(-60, 18, 150, 150), RuntimeServices.op_Addition(string.Empty, playerScore * scoreMultiplier));
        if (GUI.Button(new Rect(255, 18, 120, 70), btnMenu))
        {
            Application.LoadLevel("Menu");
        }
        
        if (GUI.Button(new Rect(370, 18, 90, 70), btnPause))
        {
            // Any time scale other than 1 is set back to 1, so the button toggles between paused
            // and normal speed.
            if (Time.timeScale == 1)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }
}
