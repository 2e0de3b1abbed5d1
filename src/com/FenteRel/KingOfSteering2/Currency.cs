/*
 * Keeps each currency's balance in a dictionary of ObscuredLong values keyed by CurrencyType.
 * GetCurrency and AddCurrency read an existing entry and throw KeyNotFoundException for a type
 * never set, while SetCurrency creates entries.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

namespace com.FenteRel.KingOfSteering2
{
    public class Currency
    {
        #region Serialize Fields
        public Dictionary<CurrencyType, ObscuredLong> CurrenciesData = new Dictionary<CurrencyType, ObscuredLong>();

        #endregion

        #region SystemMethods
        public long GetCurrency(CurrencyType type)
        {
            return CurrenciesData[type];
        }

        public int GetKeyCurrencyForInSufficientCoin(long value)
        {
            long inSufficientCoin = value - GetCurrency(CurrencyType.Coin);
            // Shortfall divided by 500, rounded up: needing 1200 with 300 coins gives 900, then
            // 1.8, then 2; with enough coins the result is zero or negative.
            return Mathf.CeilToInt(inSufficientCoin / 500.0f);
        }

        public void SetCurrency(CurrencyType type, long value)
        {
            CurrenciesData[type] = value;
        }

        public void AddCurrency(CurrencyType type, long value)
        {
            CurrenciesData[type] = CurrenciesData[type] + value;
        }
        #endregion
    }
}
