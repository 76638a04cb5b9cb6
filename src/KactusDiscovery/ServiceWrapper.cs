using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates a channel of contract T to the service valueB of the application server at valueA
    /// (host:port), over net.tcp, which gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB)).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
