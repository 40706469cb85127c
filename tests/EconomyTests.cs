/*
 * Checks that diamonds are spent only with enough balance: 120 added, 100 spent, a second 100
 * refused, 20 left.
 */
using Xunit;

public class EconomyTests
{
    [Fact]
    public void DiamondsAreSpentOnlyWhenThereAreEnough()
    {
        TestHost.Fresh();
        GameManager.AddDiamonds(120);
        Assert.True(GameManager.RemoveDiamonds(100));
        Assert.False(GameManager.RemoveDiamonds(100));
        Assert.Equal(20, GameManager.GetDiamondsCount());
    }
}
