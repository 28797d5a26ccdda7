namespace commonlib
{
    /// <summary>
    /// <para>Wireless adapter base class</para>
    /// </summary>
    public abstract partial class WlAdapterBase : AdapterBase
    {
        protected WlAdapterBase(string strAdapterName) : base(strAdapterName, IRTYPE.IRTYPE_WIRELESS)
        {
        }

        /// <summary>
        /// <para>Signal quality in percent: -100 dBm or less is 0, -50 dBm or more is 100</para>
        /// </summary>
        public static int SignalPercent(int rssi)
        {
            if (rssi <= -100)
            {
                return 0;
            }
            if (rssi >= -50)
            {
                return 100;
            }
            return 2 * (rssi + 100);
        }

        /// <summary>
        /// <para>Noise level in percent: -100 dBm or less is 0, -50 dBm or more is 100</para>
        /// </summary>
        public static int NoisePercent(sbyte noise)
        {
            return SignalPercent(noise);
        }
    }
}
