/*
 * Checks that OptionSync has no type for an unknown table, and that SetType resolves user_opzioni
 * to the MilleBridge.DBModel class.
 */
using SyncMLContract;
using Xunit;

namespace CregManagerApp.Tests
{
    public class SyncMLTests
    {
        [Fact]
        public void OptionSyncTableTypeComesFromMilleBridgeDBModel()
        {
            var option = new OptionSync { TableName = "TabellaInesistente" };
            Assert.Null(option.GetType());
            option.SetType("user_opzioni");
            Assert.Equal("MilleBridge.DBModel.user_opzioni", option.GetType().FullName);
        }
    }
}
