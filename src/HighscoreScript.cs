/*
 * Asks for the player's name on the on-screen keyboard after a game. It then merges the final
 * score into a descending table kept in PlayerPrefs and opens the leaderboard. The table is
 * maxEntryCount pairs under keys name0, score0, name1 and so on, which LeaderboardScript reads
 * back.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class HighscoreScript : MonoBehaviour
{
    private GameSettingsScript settings;
    
    private string stringToShow1;
    
    private string stringToShow2;
    
    [NonSerialized]
    public static int playerScore;
    
    private string playerName;
    
    private iPhoneKeyboard keyboard;
    
    private int maxEntryCount;
    
    private int maxNameLength;
    
    public Texture backgroundImage;
    
    private GUISkin style;
    
    public virtual void Awake()
    {
        settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
        maxEntryCount = settings.maxEntryCount;
        maxNameLength = settings.maxNameLength;
        style = settings.style;
        playerScore = settings.playerScore;
        playerName = settings.playerName;
    }
    
    public virtual void Start()
    {
        Screen.sleepTimeout = 0;
        playerName = settings.playerName;
        // The keyboard opens with the last name entered, which Update stores back in the settings
        // object.
        keyboard = iPhoneKeyboard.Open(playerName);
    }
    
    public virtual void Update()
    {
        if ((keyboard != null && keyboard.done))
        {
            playerName = keyboard.text;
            // An empty entry becomes Player, and longer names are cut to maxNameLength characters
            // before submitHighScore reads the field.
            if (playerName == string.Empty)
            {
                playerName = "Player";
            }
            
            if (playerName.Length > maxNameLength)
            {
                playerName = playerName.Substring(0, maxNameLength);
            }
            
            submitHighScore();
            settings.playerName = playerName;
            Application.LoadLevel("Leaderboard");
        }
    }
    
    public virtual void submitHighScore()
    {
        string[] names = new string[maxEntryCount];
        int[] scores = new int[maxEntryCount];
        int newPlayerScore = settings.playerScore;
        int i = 0;
        while (i < maxEntryCount)
        {
            // Missing keys read as an empty name and a score of 0, so unused slots rank below any
            // score.
            names[i] = PlayerPrefs.GetString(RuntimeServices.op_Addition("name", i));
            scores[i] = PlayerPrefs.GetInt(RuntimeServices.op_Addition("score", i));
            i++;
        }
        
        string[] tmpNames = new string[maxEntryCount + 1];
        int[] tmpScores = new int[maxEntryCount + 1];
        bool newPlayer = false;
        // Entries above the new score keep their slot. At the first entry at or below it, the new
        // score is inserted, and that entry and all later ones shift down one. With scores 50, 30,
        // 10 and a new 30: 50 stays, the new 30 takes slot 1, and the old 30 and the 10 move to
        // slots 2 and 3.
        for (int j = 0; j < maxEntryCount; j++)
        {
            if (scores[j] > newPlayerScore)
            {
                tmpNames[j] = names[j];
                tmpScores[j] = scores[j];
            }
            else
            {
                if ((scores[j] <= newPlayerScore && !newPlayer))
                {
                    tmpNames[j] = playerName;
                    tmpScores[j] = newPlayerScore;
                    newPlayer = true;
                }
                
                tmpNames[j + 1] = names[j];
                tmpScores[j + 1] = scores[j];
            }
        }
        
        // Only the first maxEntryCount slots are written back, so the lowest entry drops off when
        // the table is full.
        for (i = 0; i < maxEntryCount; ++i)
        {
            names[i] = tmpNames[i];
            scores[i] = tmpScores[i];
            PlayerPrefs.SetString(RuntimeServices.op_Addition("name", i), names[i]);
            PlayerPrefs.SetInt(RuntimeServices.op_Addition("score", i), scores[i]);
        }
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = style;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundImage);
    }
}
