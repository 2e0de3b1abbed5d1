/*
 * Shows one recycled row of the scrolling room list: a room's name, its occupancy, its weather
 * icon and a join button. The row holds an index into GameListView.filteredNworkRoom and re-reads
 * that entry every frame, so it follows changes to the filtered list. Once the index is past the
 * end of the list, the row returns itself to the pool. ScrollCellIndex binds the row to a list
 * position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.Network {
    public class GameElementView : MonoBehaviour {
        public Text gameNameText;
        public List<Sprite> weatherIconList = new List<Sprite>();
        public GameListView gameListView;
        public Text joinedPlayers;
        public Image weatherIcon;

        /// <summary>
        /// Index into weatherIconList. On join it is also cast to WeatherTypes and stored as the
        /// selected weather, so the sprite order must match the WeatherTypes values.
        /// </summary>
        int selectedWeatherIndex;
        internal NetworkRoom networkRoom;
        /// <summary>
        /// Position in the filtered list that this row shows. It stays 0 until SetNetworkRoom(int)
        /// accepts an index.
        /// </summary>
        int roomIndex;
        private void OnEnable()
        {
            gameListView = UIManager.Instance.gameListView;
        }
        void Update()
        {
            // Count < roomIndex + 1 means the index is out of range. For example, with 3 rooms and
            // roomIndex 3, the row goes back to the pool instead of showing stale data.
            if (gameListView.filteredNworkRoom.Count < roomIndex + 1)
            {
                ResourceManager.Instance.ReturnObjectToPool(gameObject);
            }
            else
            {
                SetNetworkRoom(roomIndex);
            }
        }
        void ScrollCellIndex(int idx) => SetNetworkRoom(idx);
        public void SetNetworkRoom(int index)
        {
            // An out-of-range index is ignored, which leaves roomIndex and the displayed room
            // unchanged.
            if (index < gameListView.filteredNworkRoom.Count)
            {
                roomIndex = index;
                networkRoom = gameListView.filteredNworkRoom[index];
                gameObject.SetActive(true);
                joinedPlayers.text = "" + networkRoom.PlayerCount + "/" + networkRoom.MaxPlayerCount;
                SetWeatherIcon();
                gameNameText.text = networkRoom.Name;
            }
        }
        public void SetNetworkRoom(NetworkRoom room)
        {
            gameObject.SetActive(true);
            networkRoom = room;
            gameNameText.text = room.Name;
            joinedPlayers.text = "" + room.PlayerCount + "/" + room.MaxPlayerCount;
            // The icon uses the current selectedWeatherIndex. Unlike the index overload, this
            // overload does not read the room's C1 property.
            weatherIcon.sprite = weatherIconList[selectedWeatherIndex];
        }
        public void SetNetworkRoomNotActive(NetworkRoom room)
        {
            gameObject.SetActive(true);
            networkRoom = room;
            gameNameText.text = room.Name;
            joinedPlayers.text = "" + room.PlayerCount + "/" + room.MaxPlayerCount;
            weatherIcon.sprite = weatherIconList[selectedWeatherIndex];
        }
        public void Dispose()
        {

            gameObject.SetActive(false);
        }
        private string GetJoiningInRoomString(string roomName)
        {
            // English puts the translated term before the room name, giving "<term> Name...".
            // Every other language gets the reverse order with leading dots: "... Name <term>".
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("JOINING_TO") + " " + roomName + "...";
            }
            else
            {
                return "... " + roomName + " " + I2.Loc.LocalizationManager.GetTermTranslation("JOINING_TO");
            }
        }
        private void SetWeatherIcon()
        {
            selectedWeatherIndex = 0;
            if (networkRoom.CustomProperty.ContainsKey("C1"))
            {
                // C1 is written as an int when the room is created. Its string form, for example
                // "2", is parsed case-insensitively as a numeric WeatherTypes value, and the
                // resulting value picks the sprite. Rooms without C1 fall back to index 0.
                selectedWeatherIndex = (int)System.Enum.Parse(typeof(WeatherTypes), networkRoom.CustomProperty["C1"].ToString().Trim(), true);
            }
            weatherIcon.sprite = weatherIconList[selectedWeatherIndex];
        }
        public void OnJoin()
        {
            // Order: show an interstitial, store this room's weather, join the room by name, then
            // show the loading overlay. GameListView hides that overlay when the join succeeds or
            // fails.
            AdManager.Instance.ShowInterstitialAd(AdPlacementView.CREATE_JOIN);
            DataManager.Instance.SelectedWeather = (WeatherTypes)selectedWeatherIndex;
            NetworkManager.Instance.JoinRoom(networkRoom.Name);
            AdditiveUIManager.instance.loadingView.ShowView(GetJoiningInRoomString(networkRoom.Name));
        }
    }
}
