using Microsoft.Xna.Framework;
using ThirtySevenDaysToDie.Camera;
using Xunit;

// The game keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThirtySevenDaysToDie.Tests
{
    public class InputTests
    {
        [Fact]
        public void BindingAPadToALogicalPlayerRemapsBothWays()
        {
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, PlayerIndex.Three);
            try
            {
                Assert.True(LogicalGamer.PlayerAssigned[0]);
                Assert.Equal(PlayerIndex.Three, LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One));
                Assert.Equal(PlayerIndex.Three, new InputHelper(LogicalGamerIndex.One).Index);
                // Pad three is now reached through slot one first; pad one is no longer mapped.
                Assert.Equal(0, LogicalGamer.GetLogicIndex(PlayerIndex.Three));
                Assert.Equal(-1, LogicalGamer.GetLogicIndex(PlayerIndex.One));
            }
            finally
            {
                LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, PlayerIndex.One);
            }
        }
    }
}
