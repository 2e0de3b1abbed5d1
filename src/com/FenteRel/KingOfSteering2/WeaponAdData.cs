/*
 * A weapon's ID with its ad, ammo and damage numbers.
 */
namespace com.FenteRel.KingOfSteering2
{
    public class WeaponAdData
    {
        public int ID;
        public int AmmoCountOnAd;
        public int WhatAdCountToUnlockGun;
        public int HitDamage;
        public int UnloadAmmoCountToAddByAd;
    }
}
