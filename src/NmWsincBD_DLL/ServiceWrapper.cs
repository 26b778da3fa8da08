/*
 * Creates one net.tcp channel of contract T with transport security to direccion/servicio, and
 * exposes it as Channel.
 */
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string direccion, string servicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + direccion + "/" + servicio));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
