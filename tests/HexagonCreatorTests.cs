using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HexagonCreatorTests
{
    static readonly Color Border = new Color(0, 0, 0, 1), Fill = new Color(1, 0, 0, 1), RackLine = new Color(0, 0, 1, 1);

    [Fact]
    public void ProfileHexagonIsFilledFromTheCentreUpToItsCorners()
    {
        GameObject background = null;
        TextParser parser = App.Parser(() =>
        {
            background = new GameObject("Background");
            background.AddComponent<Image>();
            var hexagon = background.AddComponent<HexagonCreator>();
            AppScene.Set(hexagon, "borderColor", Border);
            AppScene.Set(hexagon, "fillColor", Fill);
            AppScene.Set(hexagon, "rackColor", RackLine);
            AppScene.Set(hexagon, "size", 101);
            background.SetActive(false);
        });
        parser.ParseText("1;Titel;Spender;Satz;<p>Text</p>;bild.jpg;ton;1;1;1;1;1;1");
        // emotional (up) and rational (down) reach the rim, introvert (lower right) only a fifth.
        Settings.myProfile = new Settings.profile(5, 5, 1, 5, 5, 5, Settings.profile.Sex.div);
        background.GetComponent<HexagonCreator>().currentRack = 1;

        background.SetActive(true);

        Texture2D tex = background.GetComponent<Image>().sprite.texture;
        Assert.Equal(Fill, tex.GetPixel(50, 50));
        Assert.Equal(Fill, tex.GetPixel(50, 85));
        Assert.Equal(Fill, tex.GetPixel(50, 15));
        // On the introvert axis, at -30 degrees: its corner lies 9.8 from the centre.
        Assert.Equal(Fill, tex.GetPixel(50 + 6, 50 - 3));
        Assert.NotEqual(Fill, tex.GetPixel(50 + 17, 50 - 10));
        Assert.NotEqual(Fill, tex.GetPixel(50 + 35, 50 - 20));
        // The rack's values, all 1, make a small outline around the centre.
        Assert.Equal(RackLine, tex.GetPixel(50, 50 + 10));
    }
}
