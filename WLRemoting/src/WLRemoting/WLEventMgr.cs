/*
 * Delivers device, connection, error, scan, information, connection-manager and IHV notifications
 * across .NET remoting. RemoteEventMgr records every instance it constructs in a static list. Its
 * static dispatch methods raise the matching event only on the first instance in that list, so
 * subscribers must attach to that instance. Any exception thrown while invoking subscribers is
 * traced and then routed to RemoveDeadClients. RemoteEventBase is the receiving side: its public
 * methods, callable through a remoting proxy, forward each notification to an abstract handler
 * that a subclass supplies.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace WLRemoting
{
    /// <summary>
    /// Serializable, so a remote handler receives a copy rather than a reference. Nothing here ties
    /// msgLen to the length of msgData.
    /// </summary>
    [Serializable()]
    public class IHVData
    {
      public UInt32 iMsgId;
      public UInt32 msgLen;
      public Byte[] msgData;
    }


	/// <summary>
	/// Deriving from MarshalByRefObject means a remote caller holds a proxy, and each call runs in
	/// the process that owns the object. Every public method forwards its arguments unchanged to
	/// the matching protected abstract handler.
	/// </summary>
	public abstract class RemoteEventBase:MarshalByRefObject 
	{
		protected abstract void HandleAdapterEvent ( string strID, ADAPTER_DEVICE_EVENT_TYPE eType );

		protected abstract void HandleConnectionEvent ( string strID, ADAPTER_CONNECTION_EVENT_TYPE eType );

		protected abstract void HandleErrorEvent ( string strID, ERROR_EVENT_TYPE eType );

		protected abstract void HandleScanEvent ( SCAN_EVENT_TYPE eType );

		protected abstract void HandleInformationEvent ( INFORMATION_EVENT_TYPE eType );

		protected abstract void HandleConnectionMgrEvent ( string strID, CONNECTION_MANAGER_EVENT_TYPE eType );

        protected abstract void HandleIHVEvent ( IHVData pIHVData, IHV_EVENT_TYPE eType );
		
		public void AdapterEvent ( string strID, ADAPTER_DEVICE_EVENT_TYPE eType )
		{
			HandleAdapterEvent ( strID, eType );
		}

		public void ConnectionEvent ( string strID, ADAPTER_CONNECTION_EVENT_TYPE eType )
		{
			HandleConnectionEvent ( strID, eType );
		}

		public void ErrorEvent ( string strID, ERROR_EVENT_TYPE eType )
		{
			HandleErrorEvent ( strID, eType );
		}

		public void ScanEvent ( SCAN_EVENT_TYPE eType )
		{
			HandleScanEvent ( eType );
		}

		public void InformationEvent ( INFORMATION_EVENT_TYPE eType )
		{
			HandleInformationEvent ( eType );
		}

		public void ConnectionMgrEvent ( string strID, CONNECTION_MANAGER_EVENT_TYPE eType )
		{
			HandleConnectionMgrEvent ( strID, eType );
        }

        public void IHVEvent ( IHVData pIHVData, IHV_EVENT_TYPE eType )
        {
			HandleIHVEvent ( pIHVData, eType );
        }
    }

    public class RemoteEventMgr : MarshalByRefObject
    {

        /// <summary>
        /// Static, so it is shared by all instances. It stays null until the first constructor
        /// runs, and entries are never removed here. As a result, index 0 is always the first
        /// instance ever constructed.
        /// </summary>
        static private ArrayList m_arrServer = null;

        public RemoteEventMgr ()
        {

			// The list is created lazily on first construction. Once it exists it is never empty,
			// so the m_arrServer[0] reads below cannot go out of range.
			if (m_arrServer == null)
			{
				m_arrServer = new ArrayList ();			
			}

			m_arrServer.Add ( this );
        }

		/// <summary>
		/// Null: the hub never expires while it is served.
		/// </summary>
		public override object InitializeLifetimeService ()
		{
			return null;
		}

		public event AdapterEventDelegate AdapterEvtDelegate;


		public static void AdapterEvent ( string strID, ADAPTER_DEVICE_EVENT_TYPE eType ) 
		{
			Exception objException = null;


			if ( null != m_arrServer )
			{
				try 
				{
					// Copying the delegate into a local before the null check keeps a concurrent
					// unsubscribe from turning it null between the check and the call. Subscribers
					// on instances other than the first are never invoked.
					AdapterEventDelegate handler = ( (RemoteEventMgr)( m_arrServer[0] ) ).AdapterEvtDelegate;
					if ( null != handler )
					{
						handler ( strID, eType );
					}
				} 
				catch ( Exception e ) 
				{
					objException = e;
					Trace.WriteLine ( "Exception {0}\n", objException.ToString() );
					RemoveDeadClients () ;
				}
			}

		}

			
		public event ConnectionEventDelegate ConnectionEvtDelegate;

		/// <summary>
		/// Same dispatch pattern as AdapterEvent, applied to ConnectionEvtDelegate on the first
		/// instance.
		/// </summary>
		public static void ConnectionEvent ( string strID, ADAPTER_CONNECTION_EVENT_TYPE eType ) 
		{
			Exception objException = null;


			if ( null != m_arrServer )
			{

				try 
				{
					ConnectionEventDelegate handler = ( (RemoteEventMgr)( m_arrServer[0] ) ).ConnectionEvtDelegate;
					if ( null != handler )
					{
						handler ( strID, eType );
					}
				} 
				catch ( Exception e ) 
				{
					objException = e;
					Trace.WriteLine ( "Exception {0}\n", objException.ToString() );
					RemoveDeadClients () ;
				}

			}

		}


		public event ErrorEventDelegate ErrorEvtDelegate;

		/// <summary>
		/// Same pattern as AdapterEvent; only ErrorEvtDelegate on the first instance is raised.
		/// </summary>
		public static void ErrorEvent ( string strID, ERROR_EVENT_TYPE eType ) 
		{
			Exception objException = null;


			if ( null != m_arrServer )
			{

				try 
				{
					ErrorEventDelegate handler = ( (RemoteEventMgr)( m_arrServer[0] ) ).ErrorEvtDelegate;
					if ( null != handler )
					{
						handler ( strID, eType );
					}
				} 
				catch ( Exception e ) 
				{
					objException = e;
					Trace.WriteLine ( "Exception {0}\n", objException.ToString() );
					RemoveDeadClients () ;
				}

			}

		}

		public event ScanEventDelegate ScanEvtDelegate;

		/// <summary>
		/// Same pattern, but scan notifications carry no adapter ID, only the event type.
		/// </summary>
		public static void ScanEvent ( SCAN_EVENT_TYPE eType ) 
		{
			Exception objException = null;


			if ( null != m_arrServer )
			{

				try 
				{
					ScanEventDelegate handler = ( (RemoteEventMgr)( m_arrServer[0] ) ).ScanEvtDelegate;
					if ( null != handler )
					{
						handler ( eType );
					}
				} 
				catch ( Exception e ) 
				{
					objException = e;
					Trace.WriteLine ( "Exception {0}\n", objException.ToString() );
					RemoveDeadClients () ;
				}

			}

		}


		public event InformationEventDelegate InformationEvtDelegate;

		/// <summary>
		/// Same pattern as ScanEvent, with no ID, raising InformationEvtDelegate.
		/// </summary>
		public static void InformationEvent ( INFORMATION_EVENT_TYPE eType ) 
		{
			Exception objException = null;


			if ( null != m_arrServer )
			{

				try 
				{
					InformationEventDelegate handler = ( (RemoteEventMgr)( m_arrServer[0] ) ).InformationEvtDelegate;
					if ( null != handler )
					{
						handler ( eType );
					}
				} 
				catch ( Exception e ) 
				{
					objException = e;
					Trace.WriteLine ( "Exception {0}\n", objException.ToString() );
					RemoveDeadClients () ;
				}

			}

		}

		public event ConnectionMgrEventDelegate ConnectionMgrEvtDelegate;

		/// <summary>
		/// Same pattern as AdapterEvent, raising ConnectionMgrEvtDelegate.
		/// </summary>
		public static void ConnectionMgrEvent ( string strID, CONNECTION_MANAGER_EVENT_TYPE eType ) 
		{
			Exception objException = null;


			if ( null != m_arrServer )
			{

				try 
				{
					ConnectionMgrEventDelegate handler = ( (RemoteEventMgr)( m_arrServer[0] ) ).ConnectionMgrEvtDelegate;
					if ( null != handler )
					{
						handler ( strID, eType );
					}
				} 
				catch ( Exception e ) 
				{
					objException = e;
					Trace.WriteLine ( "Exception {0}\n", objException.ToString() );
					RemoveDeadClients () ;
				}

			}

		}

    
        public event IHVEventDelegate IHVEvtDelegate;

        /// <summary>
        /// pIHVData is handed to subscribers as given, with no null check. Over remoting, each
        /// remote subscriber receives a serialized copy.
        /// </summary>
        public static void IHVEvent ( IHVData pIHVData, IHV_EVENT_TYPE eType ) 
        {
            Exception objException = null;


            if ( null != m_arrServer )
            {

                try 
                {
                    IHVEventDelegate handler = ( (RemoteEventMgr)( m_arrServer[0] ) ).IHVEvtDelegate;
                    if ( null != handler )
                    {
                        handler ( pIHVData, eType );
                    }
                } 
                catch ( Exception e ) 
                {
                    objException = e;
                    Trace.WriteLine ( "Exception {0}\n", objException.ToString() );
                    RemoveDeadClients () ;
                }

            }

        }

		/// <summary>
		/// Leaves m_arrServer untouched; its only action is to call Module1.PostQuitMessage with 1.
		/// All seven dispatch methods reach this on any subscriber exception.
		/// </summary>
		private static void RemoveDeadClients ()
		{
 			Module1.PostQuitMessage ( 1 );
		}

    }
}
