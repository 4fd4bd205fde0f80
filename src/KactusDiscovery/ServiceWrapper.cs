using System.ServiceModel;

namespace KactusDiscovery {
    public class ServiceWrapper<T> {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port) {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            // Both are raised together: buffered net.tcp requires them equal, and the 64 KB
            // default would reject large results.
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/KNmHdgeoWCF");
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
