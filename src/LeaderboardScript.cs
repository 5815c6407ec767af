/*
 * Shows the stored high score table with a menu button. Start reads the name and score pairs that
 * HighscoreScript saved, multiplies each score for display and joins the nonzero ones into one
 * text block. OnGUI draws that block, or a placeholder when there is none.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LeaderboardScript : MonoBehaviour
{
    private GameSettingsScript settings;
    
    private string nameToString;
    
    private string scoreToString;
    
    private int maxEntryCount;
    
    private int scoreMultiplier;
    
    private GUISkin style;
    
    private float nativeHorizontal;
    
    private float nativeVertical;
    
    private float guiRatio;
    
    private float actualHorizontal;
    
    private Vector3 GUIsF;
    
    public Texture backgroundImage;
    
    public Texture btnMenu;
    
    public Texture btnReset;
    
    public virtual void Awake()
    {
        settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
        maxEntryCount = settings.maxEntryCount;
        scoreMultiplier = settings.scoreMultiplier;
        style = settings.style;
        nativeHorizontal = settings.nativeHorizontal;
        nativeVertical = settings.nativeVertical;
        actualHorizontal = Screen.width;
        guiRatio = (actualHorizontal / nativeVertical);
        GUIsF = new Vector3(guiRatio, guiRatio, 1f);
    }
    
    public virtual void Start()
    {
        Screen.sleepTimeout = 0;
        string[] names = new string[maxEntryCount];
        int[] scores = new int[maxEntryCount];
        int i = 0;
        while (i < maxEntryCount)
        {
            names[i] = PlayerPrefs.GetString(RuntimeServices.op_Addition("name", i));
            // Stored scores are raw points; with a multiplier of 100, a stored 7 is shown as 700.
            scores[i] = PlayerPrefs.GetInt(RuntimeServices.op_Addition("score", i)) * scoreMultiplier;
            i++;
        }
        
        for (i = 0; i < maxEntryCount; i++)
        {
            // Zero entries are skipped, which hides empty slots. Each line keeps its slot number,
            // so the first slot is ranked 1.
            if (scores[i] != 0)
            {
                this.nameToString = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(nameToString, (i + 1).ToString()), ". \t\t"), names[i].ToString()), "\t\t\t\t"), scoreToString), scores[i].ToString()), "\n");
            }
        }
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = style;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundImage);
        // The matrix moves the origin to the screen centre minus 140 scaled units and scales the
        // fixed rectangles below by the GUI ratio.
        GUI.matrix = Matrix4x4.TRS(new Vector3((Screen.width / 2) - (140 * GUIsF.x), GUIsF.y, 0), Quaternion.identity, GUIsF);
        // nameToString stays null until a nonzero score is appended, so an empty table shows the
        // placeholder text.
        if (nameToString != null)
        {
            GUI.Box(new Rect(-55, 190, 400, 370), nameToString);
        }
        else
        {
            GUI.Box(new Rect(-55, 190, 400, 370), "No Highscores");
        }
        
        if (GUI.Button(new Rect(-20, 760, 350, 100), btnMenu))
        {
            Application.LoadLevel("Menu");
        }
    }
}
