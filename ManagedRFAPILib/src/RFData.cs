/*
 * Holds one channel's congestion and interference readings as public fields, filled by
 * RFAware.UpdateData for both its all-channel and current-channel lists.
 */
namespace ManagedRFAPILib
{
    public class RFData
    {
        #region Variables
        public uint m_uChannel;
		public int m_iCongInBssStatus;
        public int m_iCongOtherBssStatus;
        public int m_iIntStatus;
        #endregion 

        #region Constructor
        public RFData()
        {
            m_uChannel = 0;
            m_iCongInBssStatus = 0;
            m_iCongOtherBssStatus = 0;
            m_iIntStatus = 0;
        }
        #endregion

        #region Copy Constructor
        /// <summary>
        /// Overwrites all four fields with those of Info, so Info must not be null.
        /// </summary>
        private void CopyRFData(RFData Info)
        {
            this.m_uChannel = Info.m_uChannel;
            this.m_iCongInBssStatus = Info.m_iCongInBssStatus;
            this.m_iCongOtherBssStatus = Info.m_iCongOtherBssStatus;
            this.m_iIntStatus = Info.m_iIntStatus;
        }
        #endregion
    }
}
