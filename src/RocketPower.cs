/*
 * Turns a jetpack pickup into points and a rocket boost the first time the player object enters
 * its trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class RocketPower : MonoBehaviour
{
    private GameSettingsScript settings;
    
    private int rocketScore;
    
    public virtual void Awake()
    {
        settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
        rocketScore = settings.rocketScore;
        animation.Play("JetpackRotate");
    }
    
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "player_character")
        {
            animation.Play("JetpackPickedup");
            // Both colliders are removed at once so the pickup cannot fire again, while the parent
            // lives 0.5 seconds longer for the pickup animation.
            Destroy(transform.parent.gameObject.GetComponent(typeof(Collider)));
            Destroy(GetComponent(typeof(Collider)));
            Destroy(transform.parent.gameObject, 0.5f);
            // The points are added even if the player is already boosting, in which case ShootUp
            // does nothing.
            settings.AddScore(rocketScore);
            var player = ((PlayerScript) other.GetComponent(typeof(PlayerScript)));
            player.ShootUp();
        }
    }
}
