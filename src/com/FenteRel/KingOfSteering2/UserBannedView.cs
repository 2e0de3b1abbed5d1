using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab.ServerModels;
using UnityEngine;
using UnityEngine.UI;
namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// This is UserBanView class,manages User Banned View
    /// </summary>
    public class UserBannedView : MonoBehaviour
    {
        //Reference of AR Message Text
        public Text messageTextAR;
        //Reference of EN Message Text
        public Text messageTextEN;
        private void Start()
        {
            // With no stored ban info, a default BanInfo is serialized, so the reason prints as
            // empty.
            var banInfoJson = ObscuredPrefs.GetString("UserBanInfo", JsonConvert.SerializeObject(new BanInfo()));
            var userBanInfo =
                JsonConvert.DeserializeObject<PlayFab.ServerModels.BanInfo>(banInfoJson);
            // Prepends the reason to the text already set in the scene.
            messageTextEN.text = "Reason : " + userBanInfo.Reason + "\n\n" + messageTextEN.text;
            messageTextAR.text = ArabicSupport.ArabicFixer.Fix("هناك خطأ ما....");
        }
        
    }
}
