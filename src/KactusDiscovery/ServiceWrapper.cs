using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server for the contract T, at
    /// net.tcp://{host}:{port}/{name of T}. The contract requires a session, so the binding is
    /// net.tcp, which is sessionful.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Opens a channel to the server named host, on the TCP port given in port.
        /// </summary>
        public ServiceWrapper(string host, string port)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        /// <summary>
        /// The channel to the server.
        /// </summary>
        public T Channel { get; private set; }
    }
}
