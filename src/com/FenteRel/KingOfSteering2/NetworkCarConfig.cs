namespace com.FenteRel.KingOfSteering2
{
    // The local car's look as sent to other players (short names keep the payload small).
    public class NetworkCarConfig
    {
        public int eyeId;
        public bool isBC;
        public string bColor;
        public float bGloss;
        public int decalId;
        public int rId;
        public int tId;
        public string rColor;
        public string gColor;
        public float RS;
        public float TW;
        public float WH;
        public float WW;
        public float FAS;
        public float RAS;
    }
}
