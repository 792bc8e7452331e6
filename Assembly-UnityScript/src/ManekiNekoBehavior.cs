/*
 * Animates the three arms of a figure. Awake makes every clip on each arm play once and then stop.
 * While StartAnimation has been called and StopAnimation has not, Update restarts any arm whose
 * animation has ended, so the arms keep replaying on their own.
 */
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ManekiNekoBehavior : UnityEngine.MonoBehaviour
{
    [SerializeField]
    private Animation arm01;
    
    [SerializeField]
    private Animation arm02;
    
    [SerializeField]
    private Animation arm03;
    
    /// <summary>
    /// Set by StartAnimation and StopAnimation; false after Awake, so nothing plays until
    /// StartAnimation is called.
    /// </summary>
    private bool playAnimation;
    
    public ManekiNekoBehavior()
    {
    }
    
    public virtual void Awake()
    {
        // arm01.animation is the Animation component on arm01's own GameObject; each
        // AnimationState in it gets WrapMode.Once, so every clip ends after one pass and isPlaying
        // turns false.
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(arm01.animation);
        while (enumerator.MoveNext())
        {
            UnityEngine.AnimationState animationState = (UnityEngine.AnimationState)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(UnityEngine.AnimationState));
            animationState.wrapMode = UnityEngine.WrapMode.Once;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, animationState);
        }
        System.Collections.IEnumerator enumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(arm02.animation);
        while (enumerator2.MoveNext())
        {
            UnityEngine.AnimationState animationState2 = (UnityEngine.AnimationState)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator2.Current, typeof(UnityEngine.AnimationState));
            animationState2.wrapMode = UnityEngine.WrapMode.Once;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, animationState2);
        }
        System.Collections.IEnumerator enumerator3 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(arm03.animation);
        while (enumerator3.MoveNext())
        {
            UnityEngine.AnimationState animationState3 = (UnityEngine.AnimationState)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator3.Current, typeof(UnityEngine.AnimationState));
            animationState3.wrapMode = UnityEngine.WrapMode.Once;
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator3, animationState3);
        }
        playAnimation = false;
    }
    
    public virtual void StartAnimation()
    {
        playAnimation = true;
    }
    
    public virtual void StopAnimation()
    {
        // The clips that are already playing are not halted; Update only stops restarting them, so
        // each arm finishes its current pass.
        playAnimation = false;
    }
    
    public virtual void Update()
    {
        if (playAnimation)
        {
            // Each arm is checked on its own, so an arm with a shorter clip restarts sooner and
            // the arms can drift out of step.
            if (!arm01.isPlaying)
            {
                arm01.Play();
            }
            if (!arm02.isPlaying)
            {
                arm02.Play();
            }
            if (!arm03.isPlaying)
            {
                arm03.Play();
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
