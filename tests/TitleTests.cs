using UnityEngine;
using Xunit;

public class TitleTests : Game
{
    [Fact]
    public void StartOpensLogoThenTitle()
    {
        Start(SceneList.LOGO);
        Do("wait 1");
        Assert.Equal(SceneList.LOGO, Engine.Scene);
        Do("wait 1");
        Assert.Equal(SceneList.TITLE, Engine.Scene);
        Assert.Empty(Engine.Errors);
    }
}
