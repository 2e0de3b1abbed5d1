/*
 * Backend-neutral snapshot of a player. SetFromPUNPlayer copies the Photon actor number as a
 * string id, the nickname, and the local and master-client flags. Nothing updates it afterward, so
 * current values need another copy.
 */
using Photon.Pun;
using Photon.Realtime;


namespace com.FenteRel.Network
{
    public class NetworkPlayer
    {
        private string _id;
        private string _name;
        private bool _isLocal;
        private bool _isMaster;

        public NetworkPlayer()
        {
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool IsLocal
        {
            get { return _isLocal; }
            set { _isLocal = value; }
        }

        public bool IsMaster
        {
            get { return _isMaster; }
            set { _isMaster = value; }
        }

        public void SetFromPUNPlayer(Player player)
        {
            _id = player.ActorNumber.ToString();
            _name = player.NickName;
            _isLocal = player.IsLocal;
            _isMaster = player.IsMasterClient;
        }
    }
}
