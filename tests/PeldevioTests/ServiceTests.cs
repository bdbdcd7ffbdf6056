using SharedClass.MivoLio;
using SharedServiceClient.Peldevio;
using Xunit;

namespace PeldevioTests
{
    public class ServiceTests
    {
        public ServiceTests()
        {
            StandIn.Start();
        }

        [Fact]
        public void CheckConnectSaysTrueThenFalseWithTheStandInStopped()
        {
            SharedDataCheckConnect up = new ApiCheckConnect().GetSharedDataCheckConnect();
            Assert.True(up.Status, up.Message);
            StandIn.Stop();
            try
            {
                SharedDataCheckConnect down = new ApiCheckConnect().GetSharedDataCheckConnect();
                Assert.False(down.Status);
                Assert.False(string.IsNullOrEmpty(down.Message));
            }
            finally
            {
                StandIn.Start();
            }
        }
    }
}
