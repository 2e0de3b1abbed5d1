/*
 * On every enable, picks the animator's animation through its AnimationIndex integer.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class WarningTween : MonoBehaviour {
    public Animator animator;
    public int animationTypeIndex;
    
    public void OnEnable() {
        animator.SetInteger("AnimationIndex", animationTypeIndex);
    }   
}
