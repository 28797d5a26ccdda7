/*
 * Defines plain serializable data carriers for wireless adapter status, statistics, scan results,
 * driver queries and channel congestion. Each class is marked Serializable and none derives from
 * MarshalByRefObject, so instances passed through .NET remoting are copied by value. The classes
 * hold only public fields, with no constructors or validation. Several pair an array with a
 * separate size or count field that nothing here keeps in step with the array's length.
 */
using System;
using System.Collections;

namespace WLRemoting
{
    [Serializable()]
    public class ChannelClassInfo{
        public Int32 channelNumber;
        public Int32 channelClass;
    }

    [Serializable()]
    public class Statistics
    {
        public UInt64 iFramesReceived;
        public UInt64 iFramesSent;
        public UInt64 iGenFramesReceived;
        public UInt64 iGenFramesReceivedError;
        public UInt64 iGenFramesSent;
        public UInt64 iGenFramesSentError;
        public UInt64 connAtTime;
        public Int32 iSignalDBM;
        public Int32 iSignalQuality;
        public Int32 iSignalScale;
        public Int32 iNoise;
        public Int32 iNoisePercent;
    }

    [Serializable()]
    public class Hover
    {
        public String strSSID;
        public String strInterfaceName;
        public UInt32 lLinkSpeed;
        public Int32 iSignalStrength;
        public String strState;
        public String strIPAddress;
    }

    [Serializable()]
    public class NetworkStatus 
    {
        public string strState;
        public string strSSID;
        /// <summary>
        /// These flag fields are Int32 rather than bool, so any integer can be stored, and nothing
        /// here limits the values.
        /// </summary>
        public Int32 bIBSS;
        public Int32 lLinkSpeed;
        public Int32 iChannel;
        /// <summary>
        /// Neither MAC address array has a fixed length here, and both stay null until assigned.
        /// </summary>
        public Byte[] APMacAddress;
        public string strGatewayIPAddress;
        public Byte[] clientMacAddress;
        public string strClientIPV4Address;
        public string strClientIPV6Address;
        public Int32 iAntennas;
        public Int32 iStreams;
        public Int32 iTxStreams;
        public Int32 iRxStreams;
        public Int32 iChannelFrequency;
        public Int32 bIsPhyTypeN;
        public Int32 bIs80211n;
        public string strBandWidth;
        public Int32 iEncryptionType;
        public UInt32 authAlgorithm;
        public UInt32 cipherAlgorithm;
        public string strEncryption;
        public string strCongestion;
    }

    [Serializable()]
    public class QueryOidData
    {
        public UInt32 oid;
        /// <summary>
        /// bufSize and bytesReturned are independent of buffer.Length. A consumer should check both
        /// against the array before indexing.
        /// </summary>
        public UInt32 bufSize;
        public Byte[] buffer;
        public UInt32 bytesReturned;
        public UInt32 status;
    }

    [Serializable()]
    public class MacAddress
    {
        public Byte[] ucDot11MacAddress;
    }
    [Serializable()]
    public class RevInformation
    {
        public Int32 vendorid;
        public Int32 deviceid;
        public Int32 radiorev;
        public Int32 chiprev;
        public Int32 corerev;
        public Int32 boardid;
        public Int32 boardvendor;
        public Int32 boardrev;
        public Int32 driverrev;
        public Int32 ucoderev;
        public Int32 bus;
        public Int32 chipnum;
    };
    [Serializable()]
    public class BandList
    {
        /// <summary>
        /// numBands is a separate count and is not derived from band.Length.
        /// </summary>
        public UInt32 numBands;
        public UInt32[] band;
    };
    [Serializable()]
    public class Channels
    {
        /// <summary>
        /// Likewise, numChannels is kept apart from channels.Length and can disagree with it.
        /// </summary>
        public UInt32 numChannels;
        public UInt32[] channels;
    };

    [Serializable()]
    public class ScanEntry
    {
        public Int32 bIBSS;
        public String strSSID;
        public Byte[] bssid;
        public Int32 iChannel;
        public Int32 iChannelFrequency;
        public Int32 lRssi;
        public UInt32 wlPhyType;
        public UInt32 usCapabilityInformation;
        public Int32 bIsAlreadyPN;
    }


    [Serializable()]
    public class WlCustomScanResults
    {
        /// <summary>
        /// bufSize is not tied to the buffer length, and buffer may be null.
        /// </summary>
        public UInt32 bufSize;
        public Byte[] buffer;
    }

    [Serializable()]
    public class PreferredNetworkInfo
    {
        public Int32 bSecure;
        public Int32 bPreLogon;
        public string strConnectionType;
        public string strEncryptionType;
        public string strAuthentication;
        public string strEapType;
        public string strInnerEapType;
        public Int32 bIBSS;
        public Int32 bUseDPTPrivateKey;
    }


    [Serializable()]
    public class S64CtrlData
    {
        public Int32 ctrlType;
        /// <summary>
        /// ctrlType, bufSize and bytesReturned are plain values, and nothing here checks them
        /// against buffer.
        /// </summary>
        public UInt32 bufSize;
        public Byte[] buffer;
        public UInt32 bytesReturned;
    }

    [Serializable()]
    public class RFChannelData
    {
        public Int32 iChannel;
        public Int32 iCongInBssStatus;
        public Int32 iCongOtherBssStatus;
        public Int32 iIntStatus;
        public Int32 bCurrentChannel;
    }

    [Serializable()]
    public class RFCongestion
    {
        /// <summary>
        /// An untyped ArrayList. Serialization needs every element to be serializable, otherwise
        /// sending this object across remoting throws.
        /// </summary>
        public ArrayList pChannelData;
        public Int32 iMoveToChannel;
    }

    [Serializable()]
    public class RFIDScanData
    {
        public Int32 iFlags;
        public Int32 iSource;
        public Int32 iTimestamp;
    }

    [Serializable()]
    public class QueryData
    {
        public Int32 bSuccess;
        public UInt32 dwResult;
    }

    [Serializable()]
    public class QueryDataEx
    {
        public Int32 bSuccess;
        /// <summary>
        /// uBytesReturned is stored separately from pBytes.Length, and the two can differ.
        /// </summary>
        public Byte[] pBytes;
        public UInt32 uBytesReturned;
    }
}
