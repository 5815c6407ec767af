/*
 * Awards one point when this trigger touches a layer 8 object, using the player's collided list so
 * the same platform is not scored twice in a row. PlayerScript activates this object only during a
 * rocket boost, when collisions between layers 9 and 8 are ignored.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BoostPlatformCheck : MonoBehaviour
{
    private PlayerScript player;
    
    public virtual void Awake()
    {
        player = ((PlayerScript) GameObject.Find("player_character").GetComponent(typeof(PlayerScript)));
    }
    
    public virtual void OnTriggerEnter(Collider collisionInfo)
    {
        Debug.Log(RuntimeServices.op_Addition("TRIGGER!", collisionInfo.gameObject.layer));
        if (collisionInfo.gameObject.name == "platform_start")
        {
            return;
        }
        
        if (collisionInfo.gameObject.layer == 8)
        {
            int objectId = collisionInfo.gameObject.GetInstanceID();
            var settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
            int platformCount = settings.platformCount;
            // Only the newest platformCount IDs are compared, capped by the list length; with
            // platformCount 8 and 3 stored IDs, indexes 2, 1 and 0 are checked.
            if (player.collided.length < platformCount)
            {
                platformCount = player.collided.length;
            }
            
            for (int index = 0; index < platformCount; index++)
            {
                if (RuntimeServices.EqualityOperator(objectId, player.collided[player.collided.length - index - 1]))
                {
                    return;
                }
            }
            
            player.collided.push(objectId);
            settings.AddScore(1);
        }
    }
}
