using System.IO;
using UnityEngine;
using Xunit;

public class StartMenuTests : Play
{
    [Fact]
    public void S01_BootLoadsDataAndOpensTheFirstRunLanguageScreen()
    {
        NoErrors();
        Assert.IsType<StartLanguageState>(CurrentState("StartGame"));
        Assert.NotNull(Informations.Instance.GetFaction(1));
        Assert.Equal(20, Informations.Instance.customCommanderTable.Length);
        Assert.Equal("EN", Controller.languageSelect);
        NoErrors();
    }
}
