/*
 * Plays the BlendTexture animation once, on the first frame the shared score reaches
 * fadeSkyAtScore. After that, the fading flag keeps Update from playing it again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class DayNightScript : MonoBehaviour
{
    private GameSettingsScript settings;
    
    [NonSerialized]
    public static int playerScore;
    
    private bool fading;
    
    private int fadeSkyAtScore;
    
    public virtual void Awake()
    {
        settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
        fadeSkyAtScore = settings.fadeSkyAtScore;
    }
    
    public virtual void Update()
    {
        if (!fading)
        {
            // The fade fires once when the score reaches the threshold, also when a pickup jumps
            // past it.
            if (settings.playerScore >= fadeSkyAtScore)
            {
                fade();
            }
            
            return;
        }
        else
        {
            fading = true;
        }
    }
    
    public virtual void fade()
    {
        animation.Play("BlendTexture");
        // Set after the animation starts so later frames skip the threshold check.
        fading = true;
    }
}
