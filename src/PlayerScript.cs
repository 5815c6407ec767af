/*
 * Controls the bouncing player. It jumps off each platform it hits, moves sideways by keyboard or
 * accelerometer, and scores newly touched platforms through GameSettings. Rocket pickups call
 * ShootUp, which runs a timed boost that pushes upward, ignores collisions between layers 9 and 8,
 * and hands scoring to the BoostPlatformCheck child. Both scoring paths share the collided list.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PlayerScript : MonoBehaviour
{
    private GameSettingsScript settings;
    
    private int jumpHeight;
    
    private int moveSpeed;
    
    private int scoreMultiplier;
    
    private bool simulateAccelerometer;
    
    private float levelWidth;
    
    private int platformCount;
    
    private GUISkin style;
    
    /// <summary>
    /// Instance IDs of scored platforms, newest last. Entries are only appended, and only the
    /// newest platformCount entries are compared.
    /// </summary>
    public UnityScript.Lang.Array collided = new UnityScript.Lang.Array();
    
    private float rocketBoostLength;
    
    private float rocketBoostStrength;
    
    private bool hasBoost;
    
    private float cameraSmoothTime;
    
    private BoostPlatformCheck boostScoreCheck;
    
    public ParticleSystem leftParticle;
    
    public ParticleSystem rightParticle;
    
    public AudioClip soundJump;
    
    public AudioClip soundRocket;
    
    public AudioClip soundStar;
    
    public virtual void Awake()
    {
        settings = ((GameSettingsScript) GameObject.Find("GameSettings").GetComponent(typeof(GameSettingsScript)));
        // The boost scoring child stays inactive until a boost starts.
        boostScoreCheck = ((BoostPlatformCheck) GetComponentInChildren(typeof(BoostPlatformCheck)));
        boostScoreCheck.gameObject.SetActive(false);
        platformCount = settings.platformCount;
        style = settings.style;
        levelWidth = settings.levelWidth;
        simulateAccelerometer = settings.simulateAccelerometer;
        scoreMultiplier = settings.scoreMultiplier;
        moveSpeed = settings.moveSpeed;
        jumpHeight = settings.jumpHeight;
        rocketBoostStrength = settings.rocketStrength;
        rocketBoostLength = settings.rocketLength;
        cameraSmoothTime = settings.smoothTime;
        // A first upward push of half the jump force; with jumpHeight 1200, that is 600.
        rigidbody.AddForce(0, (jumpHeight / 2), 0, ForceMode.Force);
        // The layer collision setting is global physics state, so it is switched back on at the
        // start of each game.
        Physics.IgnoreLayerCollision(9, 8, false);
    }
    
    public virtual void ShootUp()
    {
        // A second pickup during a boost neither restarts nor extends it.
        if (!hasBoost)
        {
            StartCoroutine(RocketPowerBoost());
        }
    }
    
    private IEnumerator RocketPowerBoost()
    {
        AudioSource.PlayClipAtPoint(soundRocket, transform.position);
        var cameraScript = ((CameraScript) GameObject.Find("GameCam").GetComponent(typeof(CameraScript)));
        // Zero smoothing lets the camera keep up with the boosted player; the saved value is
        // written back when the boost ends.
        cameraScript.smoothTime = 0;
        hasBoost = true;
        Physics.IgnoreLayerCollision(9, 8, true);
        rigidbody.AddForce(Vector3.zero, ForceMode.VelocityChange);
        leftParticle.enableEmission = true;
        rightParticle.enableEmission = true;
        boostScoreCheck.gameObject.SetActive(true);
        yield return new WaitForSeconds(rocketBoostLength);
        boostScoreCheck.gameObject.SetActive(false);
        leftParticle.enableEmission = false;
        rightParticle.enableEmission = false;
        hasBoost = false;
        Physics.IgnoreLayerCollision(9, 8, false);
        cameraScript = ((CameraScript) GameObject.Find("GameCam").GetComponent(typeof(CameraScript)));
        cameraScript.smoothTime = cameraSmoothTime;
    }
    
    public virtual void FixedUpdate()
    {
        if (hasBoost)
        {
            // Each physics step adds rocketBoostStrength to the upward velocity for as long as the
            // boost lasts.
            rigidbody.AddForce(new Vector3(0, rocketBoostStrength, 0), ForceMode.VelocityChange);
        }
        
        Vector3 moveDirection = Vector3.zero;
        if (simulateAccelerometer)
        {
            // Sideways speed drops to 0 only when pushing outward past plus or minus levelWidth,
            // so the player can always steer back. The value 5 replaces the moveSpeed loaded in
            // Awake.
            if (Input.GetAxis("Horizontal") < 0 && gameObject.transform.position.x < -(levelWidth))
            {
                moveSpeed = 0;
            }
            else if (Input.GetAxis("Horizontal") > 0.1f && gameObject.transform.position.x > levelWidth)
            {
                moveSpeed = 0;
            }
            else
            {
                moveSpeed = 5;
            }
            
            moveDirection.x = Input.GetAxis("Horizontal") * moveSpeed;
            moveDirection *= Time.deltaTime;
            transform.Translate(moveDirection);
        }
        else
        {
            if (Input.acceleration.x < 0 && gameObject.transform.position.x < -(levelWidth))
            {
                moveSpeed = 0;
            }
            else if (Input.acceleration.x > 0.1f && gameObject.transform.position.x > levelWidth)
            {
                moveSpeed = 0;
            }
            else
            {
                moveSpeed = 5;
            }
            
            moveDirection.x = Input.acceleration.x;
            moveDirection *= Time.deltaTime;
            // Tilt is scaled by frame time and capped at unit length before the speed of 5 or 0 is
            // applied.
            if (moveDirection.sqrMagnitude > 1)
            {
                moveDirection.Normalize();
            }
            
            transform.Translate(moveDirection * moveSpeed);
        }
    }
    
    public virtual void OnCollisionEnter(Collision collisionInfo)
    {
        if (!hasBoost)
        {
            AudioSource.PlayClipAtPoint(soundJump, transform.position);
            // Clearing the velocity before the fixed jump force makes every bounce the same
            // height, however fast the player fell.
            rigidbody.velocity = Vector3.zero;
            rigidbody.AddForce(0, jumpHeight, 0, ForceMode.Force);
            if (collisionInfo.gameObject.name == "platform_start")
            {
                return;
            }
            
            int objectId = collisionInfo.gameObject.GetInstanceID();
            int platformCount = settings.platformCount;
            if (this.collided.length < platformCount)
            {
                platformCount = this.collided.length;
            }
            
            // Same check as in BoostPlatformCheck: a platform earns a point again only after
            // platformCount other platforms have been scored since.
            for (int index = 0; index < platformCount; index++)
            {
                if (RuntimeServices.EqualityOperator(objectId, this.collided[this.collided.length - index - 1]))
                {
                    return;
                }
            }
            
            this.collided.push(objectId);
            settings.AddScore(1);
        }
    }
    
    public virtual void OnTriggerEnter(Collider jumperCheck)
    {
        // Outside a boost, collisions between layers 9 and 8 are ignored while this trigger
        // overlaps something and restored when it leaves. During a boost, the coroutine controls
        // this setting.
        if (!hasBoost)
        {
            Physics.IgnoreLayerCollision(9, 8, true);
        }
    }
    
    public virtual void OnTriggerExit(Collider jumperCheck)
    {
        if (!hasBoost)
        {
            Physics.IgnoreLayerCollision(9, 8, false);
        }
    }
}
