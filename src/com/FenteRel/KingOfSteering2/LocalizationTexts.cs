/*
 * Holds English and Arabic strings keyed by LocalizationString in a ScriptableObject asset that is
 * loaded on first use. The Instance getter instantiates a copy of the "Localization Text" resource
 * and indexes its list into localizationData, keeping the first entry for a repeated key. It then
 * drops the list. GetLocalizationString returns the English field when the current I2 language is
 * "English"; otherwise it runs the Arabic field through ArabicFixer.Fix.
 */
using System.Collections.Generic;
using ArabicSupport;
using I2.Loc;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    [CreateAssetMenu(fileName = "Localization Text", menuName = "KOS2/Localization", order = 1)]
    public class LocalizationTexts : ScriptableObject
    {
        [SerializeField] public List<LocalizationText> texts;
        public Dictionary<LocalizationString, LocalizationText> localizationData;


        private static LocalizationTexts _instance;

        public static LocalizationTexts Instance
        {
            get
            {
                if (_instance == null)
                {
                    // A copy is instantiated so that nulling texts below does not alter the loaded
                    // asset.
                    _instance = Instantiate(Resources.Load<LocalizationTexts>("Localization Text"));
                    _instance.localizationData = new Dictionary<LocalizationString, LocalizationText>();
                    foreach (var item in _instance.texts)
                    {
                        if (!_instance.localizationData.ContainsKey(item.localization))
                        {
                            _instance.localizationData.Add(item.localization, item);
                        }
                    }

                    _instance.texts = null;
                }

                return _instance;
            }
        }

        /// <summary>
        /// A key missing from localizationData throws KeyNotFoundException from the indexer.
        /// </summary>
        public string GetLocalizationString(LocalizationString ls)
        {
            if (LocalizationManager.CurrentLanguage == "English")
            {
                return localizationData[ls].English;
            }
            else
            {
                return ArabicFixer.Fix(localizationData[ls].Arabic);
            }
        }
    }

    [System.Serializable]
    public class LocalizationText
    {
        public LocalizationString localization;
        public string English = "English";
        public string Arabic = "Arabic";
    }
}
