/*
 * xUnit facts drive the game through Play's typed commands, from a fresh start into multiplayer,
 * and check the Photon room, the RPCs buffered by the in-process Photon server, the active scene
 * and the spawned objects. ToLobby runs start, guest login and any garage commands, then the menus
 * to the create/join view; StartMatch goes on from there to create Room1 and start it. OthersRoom
 * puts rooms owned by a player named Other into the SQL lobby the game lists, so the join view has
 * rows. Every fact begins with Play.Start, and facts run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using com.FenteRel.KingOfSteering2;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Opsive.ThirdPersonController;
using Photon.Pun;
using Photon.Realtime;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MultiplayerTests
    {
        /// <summary>From a fresh start to the create/join view: multiplayer, drift mode, evening, the level, guest nickname.</summary>
        static void ToLobby(string level = "OnCitySelect", params string[] garage)
        {
            Play.Start();
            Play.Login();
            // Garage commands run after login but before the play menu, so a fact can change the
            // character or car the match then uses; with none given this step prints nothing.
            Play.Run(garage);
            // Weather choice 1 is the one J33 reads back as Evening in the created room; the level
            // argument names the menu method that picks the map.
            Play.Run("press MainView.OnPlayClick", "press GameModeView.OnMultiplayer", "press EnvironmentSelectionView.OnSelectDriftModes",
                "press DriftModeSelectionView.OnSelectDriftMode 0", "wait 1", "press EnvironmentSelectionView.OnWetherSystem 1",
                "press EnvironmentSelectionView." + level, "press RegistrationView.OnGuestLogin", "wait 2");
        }

        /// <summary>
        /// C0 carries the level as an int and is listed for the lobby along with C1, so the join
        /// view can keep only this level's rooms; J34 expects a player joining such a room, with C1
        /// set to 2, to take Night as its weather.
        /// </summary>
        static Room OthersRoom(string name, GameLevelScene level, int maxPlayers = 10) => PhotonServer.AddRoom(name, "Other", new RoomOptions
        { MaxPlayers = maxPlayers, CustomRoomProperties = new Hashtable { ["C0"] = (int)level, ["C1"] = 2 }, CustomRoomPropertiesForLobby = new[] { "C0", "C1" } },
            new TypedLobby("KOSLobby", LobbyType.SqlLobby));

        /// <summary>
        /// Creating Room1 from the City lobby makes this client master of a 10-player room whose C0
        /// and C1 hold the level and weather as ints.
        /// </summary>
        [Fact]
        public void J33_CreatesARoomWithLevelWeatherAndMaxPlayers()
        {
            ToLobby();
            var shown = Play.Run("press CreateJoinGameView.OnCreateGame", "type nameText Room1", "press GameNameView.OnCreateClicked", "wait 2", "show StartGame");
            var room = PhotonNetwork.CurrentRoom;
            // The custom property values are objects, so the expected ints are boxed too; tuple
            // equality then compares each boxed int by value.
            Assert.Equal(("Room1", 10, (object)(int)GameLevelScene.City, (object)(int)WeatherTypes.Evening), (room.Name, room.MaxPlayers, room.CustomProperties["C0"], room.CustomProperties["C1"]));
            Assert.True(PhotonNetwork.IsMasterClient);
            Assert.Contains("StartGame (active)", shown);
        }

        [Fact]
        public void J34_ListsTheLevelsRoomsAndJoinsOne()
        {
            ToLobby();
            // Two City rooms and one Highway room; only the City rooms, Downtown then Uptown,
            // should become rows.
            OthersRoom("Downtown", GameLevelScene.City);
            OthersRoom("Motorway", GameLevelScene.Highway);
            OthersRoom("Uptown", GameLevelScene.City);
            // GameElementView#2 presses the second row, and the stats view is shown after the
            // join.
            var shown = Play.Run("press CreateJoinGameView.OnJoinGame", "wait 1", "show GameElement(Clone)", "press GameElementView#2.OnJoin", "wait 1", "show gameStatView");
            Assert.Contains("Downtown", shown);
            // Motorway is a Highway room, so a City list filtered on C0 must leave it out.
            Assert.DoesNotContain("Motorway", shown);
            Assert.Equal("Uptown", PhotonNetwork.CurrentRoom.Name); // each row shows its own room
            // Joining someone else's room leaves Other as master.
            Assert.False(PhotonNetwork.IsMasterClient);
            // The weather comes from the room's C1 value 2, not from the Evening choice made in
            // the menu.
            Assert.Equal(WeatherTypes.Night, DataManager.Instance.SelectedWeather);
            Assert.Contains("userNameText: Other", shown);
        }
    
        [Fact]
        public void AFullRoomRefusesToJoinAndATafgerRoomTakesItsOwnCap()
        {
            ToLobby();
            // With a cap of 1 the owner alone fills the room, so joining must show Game full and
            // leave this client outside any room.
            OthersRoom("Full", GameLevelScene.City, 1);
            Assert.Contains("Game full", Play.Run("press CreateJoinGameView.OnJoinGame", "wait 1", "press GameElementView.OnJoin", "wait 1", "show messageView"));
            Assert.False(PhotonNetwork.InRoom);

            // A second ToLobby starts the game afresh and picks Tafger, with the same weather
            // button as before.
            ToLobby("OnTafgerSelect");
            Play.Run("press CreateJoinGameView.OnCreateGame", "type nameText Night", "press GameNameView.OnCreateClicked", "wait 2");
            var room = PhotonNetwork.CurrentRoom;
            // Tafger rooms are capped at 6 players, and this level's room carries Night from the
            // same weather choice that gave City Evening.
            Assert.Equal((6, (object)(int)GameLevelScene.Tafger, (object)(int)WeatherTypes.Night), (room.MaxPlayers, room.CustomProperties["C0"], room.CustomProperties["C1"]));
        }

        /// <summary>
        /// Leads to a running match in Room1 on City: lobby, create, start, then 3 seconds for the
        /// level to load.
        /// </summary>
        static void StartMatch(params string[] garage)
        {
            ToLobby("OnCitySelect", garage);
            Play.Run("press CreateJoinGameView.OnCreateGame", "type nameText Room1", "press GameNameView.OnCreateClicked", "wait 2", "press GameStatView.OnStartGame", "wait 3");
        }

        /// <summary>
        /// Loads tyre texture number id from Resources; the asserts compare it with the texture
        /// each Tyre holds.
        /// </summary>
        static Texture2D Tyres(int id) => Resources.Load("CarParts/CarTyres/wheel " + id) as Texture2D;

        [Fact]
        public void J35_StartsTheMatchSendsAndAppliesCarConfigsAndLeavesToTheGarage()
        {
            // Next's upper bound is exclusive, so the port lies in 20000 to 59999.
            int port = new System.Random().Next(20000, 60000);
            var uploads = Directory.CreateTempSubdirectory("uploads-").FullName;
            // using closes the listener when the fact ends, which makes the accept loop's pending
            // GetContextAsync throw and the loop return.
            using var server = UploadServer.Server.Start(port, uploads);
            // GAME_HOSTS sends api.example to the local server only while the match starts, when
            // the paint texture is uploaded; it is cleared right after so other facts do not see
            // it.
            Environment.SetEnvironmentVariable("GAME_HOSTS", "api.example=http://127.0.0.1:" + port);
            StartMatch();
            Environment.SetEnvironmentVariable("GAME_HOSTS", null);
            var match = MultiplayerGameManager.Instance;
            Assert.Equal("City 01", SceneManager.GetActiveScene().name);
            // The player's car is the saved Kia Optima, switched to the network car type.
            Assert.Equal(("Kia Optima", CarType.Network), (match.playerCar.carName, match.playerCar.GetComponent<CarConfigController>().carType));
            Assert.Equal(PlayerAbilityTypes.Driving, match.networkCharacter.runningAbility);
            var room = PhotonNetwork.CurrentRoom;
            // Single fails if the config RPC was buffered zero times or more than once; its first
            // parameter must be the serialized networkCarData.
            var sent = PhotonServer.Buffered(room).Single(r => r.method == "OnNetworkCarConfig_RPC");
            Assert.Equal(JsonConvert.SerializeObject(DataManager.Instance.networkCarData), sent.parameters[0]);
            var paint = (string)PhotonServer.Buffered(room).Single(r => r.method == "OnCarTextureUrl").parameters[0];
            // The url follows the server's answer, /files/<kind>/<id>.jpg: the kind is the last
            // segment of the posted path, upload-paint-texture, and the id is the player's PlayFab
            // id.
            Assert.Equal("http://127.0.0.1:" + port + "/files/upload-paint-texture/" + PlayfabManager.Instance.PlayfabID + ".jpg", paint);

            // A second player joins the same room on the in-process server.
            var other = PhotonServer.Join(room, "Other");
            Assert.False(com.FenteRel.Network.NetworkManager.Instance.AbleToStartGame()); // 2 of 10 players
            // The other player's car controller is created as that player and given two frames to
            // start before its RPCs arrive.
            var view = PhotonServer.Instantiate(other, "NetworkCarController", Vector3.zero, Quaternion.identity).GetComponent<PhotonView>();
            Play.Run("frames 2");
            // SpawnNetworkCar 1 chooses the car model, which the asserts below read as Nissan
            // Patrol.
            PhotonServer.RPC(view, "SpawnNetworkCar", 1);
            // Worked config: tId 3 is the tyre texture each of that car's tyres must take, and
            // rColor FF0000 gives them a red rim.
            PhotonServer.RPC(view, "OnNetworkCarConfig_RPC", JsonConvert.SerializeObject(new NetworkCarConfig { eyeId = 2, tId = 3, rColor = "FF0000", gColor = "000000", bColor = "FFFFFF" }));
            Play.Run("frames 2");
            var car = match.GetCar(other);
            var body = car.transform.Find("Body").GetComponent<MeshRenderer>().material;
            Assert.Null(body.mainTexture); // not this player's paint
            Assert.All(car.GetComponentsInChildren<Tyre>(), t => Assert.Equal((Tyres(3), Color.red), (t.tyreTexture, t.rimColor)));
            // This player's own tyres keep the texture of the tyre id in the saved config, so the
            // received config touched only the other car.
            Assert.All(match.playerCar.GetComponentsInChildren<Tyre>(), t => Assert.Same(Tyres(DataManager.Instance.CarConfig.TyreId), t.tyreTexture));
            // This player's own uploaded url is sent as the other's paint; the wait lets the game
            // fetch it through the still-running server's GET path.
            PhotonServer.RPC(view, "OnCarTextureUrl", paint);
            Play.Run("wait 1");
            Assert.NotNull(body.mainTexture);
            Assert.Equal("Nissan Patrol", car.carName);
            // eyeId 2 leaves Eye 1 and Eye 2 off and turns on Eye 3.
            Assert.Equal(new[] { false, false, true }, new[] { 1, 2, 3 }.Select(i => car.transform.Find("Eyes/Eye " + i).gameObject.activeSelf));

            // Leaving through the pause menu quits the room and loads the garage scene within 3
            // seconds.
            Play.Run("click PauseButton", "press PauseView.ONJumpToGarageFromMultiplayer", "wait 3");
            Assert.False(PhotonNetwork.InRoom);
            Assert.False(com.FenteRel.Network.NetworkManager.Instance.AbleToStartGame()); // outside a room
            Assert.Equal("CarGarage", SceneManager.GetActiveScene().name);
        }
    
        /// <summary>
        /// Covers weapon ammo, the ad refill and riding in another player's car, then that car
        /// vanishing while the character climbs in.
        /// </summary>
        [Fact]
        public void J36_ShootsUntilTheAmmoIsOutRefillsByAdAndRidesAnotherPlayersCar()
        {
            // Before the match the garage equips weapon 1 on the character through the
            // customisation panels, closing each panel after.
            StartMatch("press MainView.OnGarageButton", "wait 1", "press CarSelectionView.OnCustomisationButton", "wait 2", "click Character", "wait 2",
                "press PanelCharacterConfig.ChangeClothes", "wait 1", "press PanelCharacterConfig.OnWeaponSelected 1", "wait 1",
                "press PanelCharacterConfig.HidePanel", "wait 1", "press PanelCarModification.OnCloseButton", "press CarSelectionView.OnCloseButton", "wait 1");
            Assert.Equal(0, DataManager.Instance.GetWeaponConfigById(1).watchedVideoAdCounter); // the room's interstitial, an AdMob video, rewards nothing
            var me = MultiplayerGameManager.Instance.networkCharacter;
            // The inventory on the networked character holds the pistol's ammo counts.
            var inventory = me.GetComponent<Inventory>();
            var pistol = DataManager.Instance.GetCurrentSelectedWeapon().primaryItem;
            Play.Run("press GameplayView.OnToggleDrivingMode", "wait 3", "press GameplayView.OnToggleInventory true", "wait 1");
            // Leaving the car switches the ability to FreeRoam, and the pistol starts with 30 in
            // the count read with true.
            Assert.Equal((PlayerAbilityTypes.FreeRoam, 30), (me.runningAbility, inventory.GetItemCount(pistol, true)));
            // Holding Fire1 for 10 seconds must empty the pistol: the game shows AMMO_OVER and
            // activates the refill button.
            var shown = Play.Run("key Fire1 down", "wait 10", "key Fire1 up", "wait 2", "show refillAmmoButton", "show messageView");
            Assert.Contains("AMMO_OVER", shown);
            Assert.Contains("refillAmmoButton (active)", shown);
            // Both counts, read with true and with false, reach zero.
            Assert.Equal(0, inventory.GetItemCount(pistol, true) + inventory.GetItemCount(pistol, false));
            // Refilling through the confirmation hides the button again and restores 30 to each
            // count.
            Assert.Contains("refillAmmoButton (inactive)", Play.Run("click refillAmmoButton", "press ConfirmationView.OnPossitiveReply", "wait 3", "show refillAmmoButton"));
            Assert.Equal((30, 30), (inventory.GetItemCount(pistol, true), inventory.GetItemCount(pistol, false)));

            var other = PhotonServer.Join(PhotonNetwork.CurrentRoom, "Other");
            // The other car stands 10 units ahead of the character on the z axis.
            var at = me.transform.position + new Vector3(0, 0, 10);
            var view = PhotonServer.Instantiate(other, "NetworkCarController", at, Quaternion.identity).GetComponent<PhotonView>();
            Play.Run("frames 2");
            PhotonServer.RPC(view, "SpawnNetworkCar", 0);
            // Placed 1.5 units to the car's +x side and turned to yaw -90, the character faces -x,
            // towards the car.
            me.transform.SetPositionAndRotation(at + Vector3.right * 1.5f, Quaternion.Euler(0, -90, 0));
            // Closing the inventory and toggling driving mode beside a car not its own puts the
            // character in a HangoutSeat of that car.
            Play.Run("press GameplayView.OnToggleInventory false", "press GameplayView.OnToggleDrivingMode", "wait 3");
            Assert.Equal(PlayerAbilityTypes.HangoutSeat, me.runningAbility);
            Assert.Same(MultiplayerGameManager.Instance.GetCar(other), me.GetAttachedCar());

            // Toggling again gets out; the character is put back beside the car and toggles to
            // climb in once more.
            Play.Run("press GameplayView.OnToggleDrivingMode", "wait 3");
            me.transform.SetPositionAndRotation(at + Vector3.right * 1.5f, Quaternion.Euler(0, -90, 0));
            Play.Run("press GameplayView.OnToggleDrivingMode");
            UnityEngine.Object.Destroy(view.gameObject); // the other player leaves while this one climbs in
            var from = me.transform.position;
            // Forward input for a second must move the character more than 1 unit, so losing the
            // car during entry must not leave it stuck.
            Play.Run("wait 1", "axis Vertical 1", "wait 1", "axis Vertical 0");
            Assert.True(Vector3.Distance(from, me.transform.position) > 1); // walks on
        }
    }
}
