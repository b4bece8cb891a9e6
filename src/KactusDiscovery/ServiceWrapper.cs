using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of contract T to the application server at
    /// net.tcp://{pStServidor}:{pStPuerto}/, pStServidor being its host name and pStPuerto its TCP
    /// port. The contract requires sessions, which net.tcp carries.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
