using System.Collections.Generic;
using FenteRel;

namespace com.FenteRel.KingOfSteering2
{
    // One car's saved state, stored (as JSON) locally and on the server under the car's name.
    public class CarConfig
    {
        public string Name;
        public bool IsLocked;
        public bool IsUpdated;
        public uint PlayCount;
        public CarLevel CarLevel;
        public WheelConfigData WheelConfig;
        public BodyConfigData CarBodyConfig;
        public string PaintData;
        public Dictionary<string, List<DecalLayer>> DecalData;
        public int PresetDecalId;
        public int CarEyeId;
        public bool IsBCEnabled;
    }
}
