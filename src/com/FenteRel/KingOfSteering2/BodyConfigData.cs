namespace com.FenteRel.KingOfSteering2
{
    // Colours are RGBA hex strings without '#'.
    public class BodyConfigData
    {
        public string B_Color;
        public string G_Color;
        public string RimColor;
        public float Glosiness;
        public float B_Alpha;
        public float G_Alpha;
    }
}
