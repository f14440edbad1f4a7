using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server for the contract T, at
    /// net.tcp://{valueA}:{valueB}/{name of T}. The contract requires a session, so the binding is
    /// net.tcp, which is sessionful.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Opens a channel to the server valueA (host name) on the TCP port valueB.
        /// </summary>
        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        /// <summary>
        /// The channel to the server.
        /// </summary>
        public T Channel { get; private set; }
    }
}
