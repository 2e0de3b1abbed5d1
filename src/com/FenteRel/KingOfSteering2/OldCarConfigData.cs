using System.Collections.Generic;

namespace com.FenteRel.KingOfSteering2
{
    // The car data layout of earlier versions, read once to convert it.
    public class OldCarConfigData
    {
        public int SelectedCarId;
        public Dictionary<string, OldCarConfig> Configs;
    }
}
