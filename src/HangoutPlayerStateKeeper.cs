/*
 * Inspector entry that sets one GameObject to a wanted active state, and optionally to the
 * opposite state on release.
 */
using UnityEngine;



[System.Serializable]

public partial class HangoutPlayerStateKeeper
{

    //inspector element
    public GameObject keeperObject;

    public bool	needRevokeBack;
    public	bool wantActivate = true;


 
    public void ApplyStateConfig()
    {

        if(keeperObject != null)
        keeperObject.SetActive(wantActivate);

    }


    /// <summary>
    /// Does nothing unless needRevokeBack is set, so such objects keep whatever state
    /// ApplyStateConfig gave them.
    /// </summary>
    public void ReverseStateConfig()
    {
        if(needRevokeBack && keeperObject != null)
        keeperObject.SetActive(!wantActivate);
    }







}
