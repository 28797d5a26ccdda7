using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace WLRemoting
{
    /// <summary>
    /// Connection to the congestion server, which serves on 127.0.0.1 at the port named by the
    /// WL_SERVER_PORT environment variable (9750 when unset).
    /// </summary>
    public static class MGMTServer
    {
        public const string SERVER_APP_URI = "ServerApp";
        public const string EVENT_MGR_URI = "RemoteEventMgr";
        public const int DEFAULT_PORT = 9750;
        private static readonly object s_lock = new object();

        public static int GetServerPort()
        {
            int port;
            return int.TryParse(Environment.GetEnvironmentVariable("WL_SERVER_PORT"), out port) ? port : DEFAULT_PORT;
        }

        public static string GetServerUrl(string uri)
        {
            return "tcp://127.0.0.1:" + GetServerPort() + "/" + uri;
        }

        /// <summary>
        /// Registers the TCP channel once per process: on the given port for the server, on any
        /// free port for a client, so that events can call back into it.
        /// </summary>
        public static void RegisterChannel(int port)
        {
            lock (s_lock)
            {
                if (ChannelServices.GetChannel("tcp") != null)
                {
                    return;
                }
                IDictionary props = new Hashtable();
                props["name"] = "tcp";
                props["port"] = port;
                props["bindTo"] = "127.0.0.1";
                props["machineName"] = "127.0.0.1";
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
                ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), serverProvider), false);
            }
        }

        public static IServerAppObject connectToServerApp()
        {
            RegisterChannel(0);
            return (IServerAppObject)Activator.GetObject(typeof(IServerAppObject), GetServerUrl(SERVER_APP_URI));
        }

        /// <summary>
        /// The first wireless adapter the server lists, or null.
        /// </summary>
        public static IWlAdapterObject connect()
        {
            foreach (object adapter in connectToServerApp().GetAdapterObjects())
            {
                IWlAdapterObject wlAdapter = adapter as IWlAdapterObject;
                if (wlAdapter != null)
                {
                    return wlAdapter;
                }
            }
            return null;
        }
    }
}
