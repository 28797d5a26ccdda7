namespace commonlib
{
    public partial class CAvailNet
    {
        private const byte DOT11_MNG_RSN_ID = 48;
        private const byte DOT11_MNG_VS_ID = 221;

        /// <summary>
        /// <para>Finds the security the network asks for in its RSN or WPA information element;
        /// 0 and OPEN/NONE when it has neither</para>
        /// </summary>
        public unsafe int GetMatchConfigEx(E_AUTH* auth, E_CRYPT* crypt)
        {
            *auth = E_AUTH.OPEN;
            *crypt = E_CRYPT.NONE;

            uint offset = 0;
            while (m_tlvs != null && offset + 2 <= m_tlvs_len)
            {
                byte id = m_tlvs[offset];
                byte len = m_tlvs[offset + 1];
                byte* body = m_tlvs + offset + 2;
                offset += 2u + len;
                if (offset > m_tlvs_len)
                {
                    break;
                }

                if (id == DOT11_MNG_RSN_ID && len >= 8)
                {
                    // version(2), group suite(4), pairwise count(2), pairwise suite(4), AKM count(2), AKM suite(4)
                    return ReadSuites(body + 2, len - 2, E_AUTH.WPA2, E_AUTH.WPA2PSK, auth, crypt);
                }
                if (id == DOT11_MNG_VS_ID && len >= 10 && body[0] == 0x00 && body[1] == 0x50 && body[2] == 0xF2 && body[3] == 1)
                {
                    // WPA element: OUI and type(4), version(2), then the same suites as RSN
                    return ReadSuites(body + 6, len - 6, E_AUTH.WPA, E_AUTH.WPAPSK, auth, crypt);
                }
            }
            return 0;
        }

        /// <summary>
        /// The last byte of a suite selector is its type: cipher 2 is TKIP and 4 is CCMP, AKM 2
        /// is PSK.
        /// </summary>
        private static unsafe int ReadSuites(byte* p, int len, E_AUTH eEnterprise, E_AUTH ePsk, E_AUTH* auth, E_CRYPT* crypt)
        {
            byte cipher = p[3];
            if (len >= 10)
            {
                cipher = p[9];
            }
            *crypt = (cipher == 4) ? E_CRYPT.AES : (cipher == 2) ? E_CRYPT.TKIP : E_CRYPT.WEP;
            *auth = (len >= 16 && p[15] != 2) ? eEnterprise : ePsk;
            return 1;
        }

        private static unsafe void delete(void* p)
        {
            Module1.delete(p);
        }
    }
}
