using Xunit;

public class CommonDefineTests
{
    [Fact]
    public void SaveBestScoreKeepsOnlyAHigherScore()
    {
        using (new Game())
        {
            CommonDefine.SaveBestScore(50);
            CommonDefine.SaveBestScore(30);
            Assert.Equal(50, CommonDefine.GetBestSocre());
        }
    }
}
