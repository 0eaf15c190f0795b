using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a session channel of the contract T over net.tcp to
    /// net.tcp://{serverAddress}/{serviceName}, where serverAddress is the server's host:port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string serverAddress, string serviceName)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + serverAddress + "/" + serviceName));
        }

        public T Channel
        {
            get { return factory.CreateChannel(); }
        }
    }
}
