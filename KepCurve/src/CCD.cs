namespace KepCurve
{
    /// <summary>
    /// Summary description for CCD
    /// </summary>
    /* http://keplerscience.arc.nasa.gov/InstrumentDetectorFocalPlane.shtml
     * to Q6 channel 41 is in module 12 (B-side)
     * and Q7 through 16 are Channel 1-44 in module 16. (A-side)
     * and Q17 on to Channel 1 (47) in module 14 (B-side)
     * 
     * F      --       ABCD
     *        ++       CDAB
     *        
     *        --       BADC
     *        +-       DCBA
     * Reading Direction: x, In the direction of increasing Column number
     *                    y, In the direction of decreasing Row number 
     */
    public struct CCDsensor
    {
        public int number;
        /// <summary>
        /// Row and column directions are kept as strings, matching the reading directions in the
        /// header comment.
        /// </summary>
        public string rowDirection;
        public string colDirection;
        public CCDsensor(int number, string rowDirection, string colDirection)
        {
            this.number = number;
            this.rowDirection = rowDirection;
            this.colDirection = colDirection;
        }
    }
    public struct CCDmodule
    {
        /// <summary>
        /// The three-argument constructor always sets forScience to true; non-science modules need
        /// the four-argument overload.
        /// </summary>
        public bool forScience;
        public int positionOfFirstSensor;
        public int number;
        /// <summary>
        /// The array is stored, not copied, so copies of this struct share one sensors array and
        /// see its later changes.
        /// </summary>
        public CCDsensor[] sensors;
        public CCDmodule(int number, int positionOfFirstSensor, CCDsensor[] sensors)
        {
            this.forScience = true;
            this.number = number;
            this.positionOfFirstSensor = positionOfFirstSensor;
            this.sensors = sensors;
        }
        public CCDmodule(bool forScience, int number, int positionOfFirstSensor, CCDsensor[] sensors)
        {
            this.forScience = forScience;
            this.number = number;
            this.positionOfFirstSensor = positionOfFirstSensor;
            this.sensors = sensors;
        }
    }
}
