using System;
using System.Collections.Generic;

namespace commonlib
{
    public partial class AdapterParam
    {
        /// <summary>
        /// The network adapter class key; each adapter is a numbered subkey holding its
        /// NetCfgInstanceId.
        /// </summary>
        public const string NET_CLASS_KEY = "SYSTEM\\CurrentControlSet\\Control\\Class\\{4D36E972-E325-11CE-BFC1-08002bE10318}";

        /// <summary>
        /// <para>Opens on reg the driver key of this adapter; returns LastErr, 0 on success</para>
        /// </summary>
        public uint OpenDriverRegKey(ref Registry reg, uint samDesired)
        {
            foreach (KeyValuePair<string, Registry> driverKey in EnumDriverKeys())
            {
                if (string.Equals(driverKey.Value.GetStringValue("NetCfgInstanceId"), m_strAdapterName, StringComparison.OrdinalIgnoreCase))
                {
                    reg.Open(HKEY_LOCAL_MACHINE, NET_CLASS_KEY + "\\" + driverKey.Key, samDesired);
                    return reg.LastErr;
                }
            }
            // 2 is ERROR_FILE_NOT_FOUND: no driver key names this adapter.
            reg.LastErr = 2;
            return reg.LastErr;
        }

        /// <summary>
        /// <para>The numbered subkeys of the adapter class key, each open for reading while it is
        /// visited</para>
        /// </summary>
        public static IEnumerable<KeyValuePair<string, Registry>> EnumDriverKeys()
        {
            using (Registry regClass = new Registry(HKEY_LOCAL_MACHINE, NET_CLASS_KEY, KEY_READ))
            {
                uint nIndex = 0;
                for (string strSubKey = regClass.EnumKeys(nIndex); 0 == regClass.LastErr; strSubKey = regClass.EnumKeys(++nIndex))
                {
                    using (Registry regSub = new Registry(regClass, strSubKey, KEY_READ))
                    {
                        yield return new KeyValuePair<string, Registry>(strSubKey, regSub);
                    }
                }
            }
        }

        /// <summary>
        /// <para>Adds one advanced param to the AdvTmp key of the export registry</para>
        /// </summary>
        public int ExportAddAdvancedParam(ref Registry regTo, string strName, string strValue)
        {
            using (Registry regTmp = new Registry(regTo))
            {
                regTmp.Create("AdvTmp", KEY_ALL_ACCESS);
                if (0 != regTmp.LastErr)
                {
                    return 0;
                }
                regTmp.SetStringValue(strName, strValue);
                return (0 == regTmp.LastErr) ? 1 : 0;
            }
        }

        /// <summary>
        /// <para>Adds one advanced param of the import registry to the map, if this adapter has
        /// that param</para>
        /// </summary>
        public int ImportAddAdvancedParam(ref Registry regFrom, ref Dictionary<string, string> mapAdapterParam, ref string strName)
        {
            string strValue = regFrom.GetStringValue(strName);
            if (0 != regFrom.LastErr)
            {
                return 0;
            }
            using (Registry regParam = new Registry(m_rRegAdapter, "Ndi\\params\\" + strName, KEY_READ))
            {
                if (0 != regParam.LastErr)
                {
                    return 0;
                }
            }
            mapAdapterParam[strName] = strValue;
            return 1;
        }

        /// <summary>
        /// <para>Gets the path of the driver image from the adapter's service</para>
        /// </summary>
        public int GetDriverPath(ref string Driver)
        {
            string strService = m_rRegAdapter.GetStringValue("Service");
            if (0 != m_rRegAdapter.LastErr)
            {
                return 0;
            }
            using (Registry regService = new Registry(HKEY_LOCAL_MACHINE, "SYSTEM\\CurrentControlSet\\Services\\" + strService, KEY_READ))
            {
                Driver = regService.GetStringValue("ImagePath");
                return (0 == regService.LastErr) ? 1 : 0;
            }
        }

        /// <summary>
        /// <para>Gets the description of the board with these subsystem ids (value
        /// SUBSYS_ddddvvvv of the driver key), or the driver description</para>
        /// </summary>
        public int GetBoardDescription(ref string Desc, ushort subvendor, ushort subdevice)
        {
            Desc = m_rRegAdapter.GetStringValue(string.Format("SUBSYS_{0:X4}{1:X4}", subdevice, subvendor));
            if (0 != m_rRegAdapter.LastErr)
            {
                Desc = m_rRegAdapter.GetStringValue("DriverDesc");
            }
            return (0 == m_rRegAdapter.LastErr) ? 1 : 0;
        }

        /// <summary>
        /// <para>Is the radio switched off while a wired link is up (LOM advanced param)</para>
        /// </summary>
        public int IsLOMEnabled()
        {
            return (m_rRegAdapter.GetStringValue("LOM") == "1") ? 1 : 0;
        }

        /// <summary>
        /// <para>Was the radio state last changed by LOM</para>
        /// </summary>
        public int IsRadioChangeLOM()
        {
            return (m_rRegAdapter.GetStringValue("RadioChangeLOM") == "1") ? 1 : 0;
        }

        public int SetLOM(int bEnable)
        {
            m_RegAdapter.SetStringValue("LOM", (bEnable != 0) ? "1" : "0");
            return (0 == m_RegAdapter.LastErr) ? 1 : 0;
        }
    }
}
