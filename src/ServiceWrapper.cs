using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the session channel of contract T: NetTcpBinding without security at
    /// net.tcp://{host}:{port}/{T's name less its leading I}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", host, port, typeof(T).Name.Substring(1)));

            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
