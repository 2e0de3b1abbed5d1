/*
 * In local game mode, shows the cloth chosen by the stored player cloth ID once on Start, then
 * frees every other cloth and skin. SetCharacterCloth disables all configs, enables the chosen
 * one, and hands off to UnloadUnUsed. UnloadUnUsed destroys the unchosen cloth objects and
 * disabled skinned meshes, unloads assets, forces a collection and destroys this component, so the
 * whole setup can run only once per instance.
 */
using com.FenteRel.KingOfSteering2;
using System.Collections.Generic;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;

public class PlayerClothSetter : MonoBehaviour
{
    public List<PlayerClothConfig> playerClothConfigs;
    public List<SkinnedMeshRenderer> allCharacterSkinMeshList = new List<SkinnedMeshRenderer>();

    private void Start()
    {
        if(DataManager.Instance.gameType == DataManager.GameTye.Local)
        {
            SetCharacterCloth(PlayerManager.instance.playerData.PlayerClothID);
        }
    }

    public void SetCharacterCloth(int index)
    {
        foreach (PlayerClothConfig playerClothConfig in playerClothConfigs)
        {
            playerClothConfig.Disable();
        }

        // The index must lie within playerClothConfigs or this throws before anything is unloaded.
        playerClothConfigs[index].Enable();

        UnloadUnUsed(index);
    }

    public void UnloadUnUsed(int index)
    {
        // Unload clothes
        for (int i = 0; i < playerClothConfigs.Count; i++)
        {
            if (i != index)
            {
                // Another config that shares the chosen config's cloth object is skipped, so the
                // object now on show is not destroyed.
                if(playerClothConfigs[index].clothObect != playerClothConfigs[i].clothObect)

                    playerClothConfigs[i].DisableAndDestroy();

            }
        }

        // Unload unused skins
        for (int i = 0; i < allCharacterSkinMeshList.Count; i++)
        {
            if (allCharacterSkinMeshList[i] != null)
            {
                // Meshes left disabled after the chosen config is enabled count as unused, and
                // their whole game objects are destroyed.
                if (!allCharacterSkinMeshList[i].enabled)
                {
                    Debug.Log("------------- Deleting : " + allCharacterSkinMeshList[i]);

                    Destroy(allCharacterSkinMeshList[i].gameObject);
                }
            }
        }

        // After this the list is gone and the component destroys itself, so a second call to
        // SetCharacterCloth would fail.
        playerClothConfigs = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        Destroy(this);
    }
}
