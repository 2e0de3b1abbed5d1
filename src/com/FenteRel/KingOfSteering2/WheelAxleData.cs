namespace com.FenteRel.KingOfSteering2
{
    // One axle's settings (0..1 slider values): suspension, rim size, tyre height, tyre width, track width.
    public class WheelAxleData
    {
        public float S_Dist;
        public float R_Size;
        public float T_Height;
        public float TWidth;
        public float Tr_Width;

        public WheelAxleData() { }

        public WheelAxleData(float suspension, float rimSize, float tyreDiameter, float wheelWidth, float alignment)
        {
            S_Dist = suspension;
            R_Size = rimSize;
            T_Height = tyreDiameter;
            TWidth = wheelWidth;
            Tr_Width = alignment;
        }
    }
}
