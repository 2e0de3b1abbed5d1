using Opsive.ThirdPersonController;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    // A gun and its unlock rules: the first use is free; after that the gun stays locked until
    // requiredVideoAdToUnlock ads are watched, and once unlocked each use takes one more ad.
    [System.Serializable]
    public class WeaponConfig
    {
        public int weaponID;
        public string weaponName;
        public GameObject weaponPrefab;
        public PrimaryItemType primaryItem;
        public string animatorStatName;
        public bool twoHanded;
        public int hitDamage;
        public int ammoCountToAddByAd;
        public int unloadAmmoCountToAddByAd;
        public int requiredVideoAdToUnlock;

        public int watchedVideoAdCounter
        {
            get { return PlayerPrefs.GetInt("WeaponAds" + weaponID, 0); }
            set { PlayerPrefs.SetInt("WeaponAds" + weaponID, value); }
        }

        public bool IsUnlocked { get { return watchedVideoAdCounter >= requiredVideoAdToUnlock; } }

        public bool IsFirstTimeUsed
        {
            get { return PlayerPrefs.GetInt("WeaponUsed" + weaponID, 0) == 1; }
            set { PlayerPrefs.SetInt("WeaponUsed" + weaponID, value ? 1 : 0); }
        }

        // A gun never used yet may be taken once for free.
        public bool CanUse
        {
            get { return PlayerPrefs.GetInt("WeaponCanUse" + weaponID, 1) == 1; }
            set { PlayerPrefs.SetInt("WeaponCanUse" + weaponID, value ? 1 : 0); }
        }

        public bool CanUseWeapon()
        {
            return CanUse;
        }

        public void AddVideoAd()
        {
            watchedVideoAdCounter++;
            if (IsUnlocked)
            {
                CanUse = true;
            }
        }

        // A game started with this gun uses up the current permission.
        public void OnWeaponUse()
        {
            IsFirstTimeUsed = true;
            CanUse = false;
        }
    }
}
