/*
 * Waits one second after the scene wakes and then loads the Menu scene, using a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LoadNextScene : MonoBehaviour
{
    public virtual void Awake()
    {
        StartCoroutine(LoadNext());
    }
    
    public virtual IEnumerator LoadNext()
    {
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("Menu");
    }
}
