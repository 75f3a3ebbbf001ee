using SyncMLContract;
using Xunit;

namespace CregManagerApp.Tests
{
    public class SyncMLTests
    {
        [Fact]
        public void OptionSyncTableTypeIsNullWithoutMilleBridge()
        {
            var option = new OptionSync { TableName = "TabellaInesistente" };
            Assert.Null(option.GetType());
            option.SetType("TabellaInesistente");
            Assert.Null(option.GetType());
        }
    }
}
