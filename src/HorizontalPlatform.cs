/*
 * Moves a platform back and forth along x at a constant speed. It reverses at whichever limit it
 * reaches first: its start position plus or minus horizontalPlatformRange, or the level edges at
 * plus or minus levelWidth.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class HorizontalPlatform : MonoBehaviour
{
    private float speed;
    
    private float maxRange;
    
    private Vector3 startPosition;
    
    private float maxX;
    
    private float minX;
    
    public virtual void Start()
    {
        startPosition = transform.position;
        var settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
        speed = settings.horizontalPlatformSpeed;
        maxRange = settings.horizontalPlatformRange;
        maxX = settings.levelWidth;
        minX = -maxX;
    }
    
    public virtual void Update()
    {
        transform.position = (transform.position + new Vector3((speed * Time.deltaTime), 0, 0));
        // Each overshoot is clamped back onto the limit before the speed is negated, so the
        // platform never ends a frame outside it.
        if (transform.position.x > (startPosition.x + maxRange))
        {
            transform.position = new Vector3((startPosition.x + maxRange), transform.position.y, transform.position.z);
            speed = -speed;
        }
        else
        {
            if (transform.position.x < (startPosition.x - maxRange))
            {
                transform.position = new Vector3((startPosition.x - maxRange), transform.position.y, transform.position.z);
                speed = -speed;
            }
            else
            {
                // The level edges are checked only inside the range limits. With start x 1, range
                // 5 and levelWidth 3, the platform turns at x 3 and x -3 instead of 6 and -4.
                if (transform.position.x > maxX)
                {
                    transform.position = new Vector3(maxX, transform.position.y, transform.position.z);
                    speed = -speed;
                }
                else
                {
                    if (transform.position.x < minX)
                    {
                        transform.position = new Vector3(minX, transform.position.y, transform.position.z);
                        speed = -speed;
                    }
                }
            }
        }
    }
}
