/*
 * One car's saved setup in the older layout, as held in OldCarConfigData's dictionary. It keeps
 * the car's name, decal, eye and cover flags, plus nested wheel and body settings.
 */
namespace com.FenteRel.KingOfSteering2
{
    public class OldCarConfig
    {
        /// <summary>
        /// Wheel settings: an OldAxle for each axle, plus rim and tyre ids.
        /// </summary>
        public class OldWheelConfig
        {
            public OldAxle FrontAxle;
            public OldAxle RearAxle;
            public int RimId;
            public int TyreId;
        }

        /// <summary>
        /// Paint, windshield and rim settings, with colours kept as strings.
        /// </summary>
        public class OldBodyConfig
        {
            public string PaintColor;
            public float Glosiness;
            public float GlossinessAngleAngle;
            public string WindShieldColor;
            public float WindShieldAlphaAngle;
            public string RimColor;
        }

        public string Name;
        public int PresetDecalId;
        public int CarEyeId;
        public bool IsBodyCoverEnabled;
        public bool IsUpdated;
        public OldWheelConfig WheelConfig;
        public OldBodyConfig CarBodyConfig;
    }
}
