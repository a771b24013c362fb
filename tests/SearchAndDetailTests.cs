using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Search, the single exhibit card, and the detail view, against the server stand-in's data.</summary>
public class SearchAndDetailTests
{
    const string Content = "ObjektDetail/Scroll View/Viewport/Content";

    static ExhibitionServer OpenCard(int rack)
    {
        int port = App.FreePort();
        var server = App.Server(port);
        App.Start(port);
        Program.Tap("SucheButtonHeader");
        Program.Tap("click \"Suche/Scroll View/Viewport/Content/SearchButton#" + rack + "\"");
        return server;
    }

    static void Drag(float x)
    {
        foreach (string tap in new[] { "touch 0 0", "nonTinder/Karte BeginDrag", "touch " + x + " 20", "nonTinder/Karte OnDrag", "release", "nonTinder/Karte OnEndDrag" })
            Program.Tap(tap);
    }

    [Fact]
    public void SearchButtonOpensItsRacksCardAndSearchTogglesBack()
    {
        var server = OpenCard(5);
        try
        {
            Assert.True(Program.Find("nonTinder").activeSelf);
            Assert.Equal("Objekt 5", Program.Find("nonTinder/Bilder/Sprechblase/Text").GetComponent<Text>().text);
            Assert.Equal(640, Program.Find("nonTinder/Karte/mainImage").GetComponent<Image>().sprite.texture.width);

            Program.Tap("SucheButtonHeader");
            Assert.True(Program.Find("Suche").activeSelf);
            Program.Tap("SucheButtonHeader");
            Assert.True(Program.Find("onlineStart").activeSelf);
            Assert.False(Program.Find("Suche").activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void DragRightLikesDragLeftDismissesShortDragPutsTheCardBack()
    {
        var server = OpenCard(5);
        try
        {
            var card = (RectTransform)Program.Find("nonTinder/Karte").transform;
            Program.Tap("touch 0 0");
            Program.Tap("nonTinder/Karte BeginDrag");
            Program.Tap("touch 60 20");
            Program.Tap("nonTinder/Karte OnDrag");
            Image badge = Program.Find("nonTinder/Karte/likeordislike").GetComponent<Image>();
            Assert.Equal("like", badge.sprite.name);
            Assert.Equal(0.216f, badge.color.a, 3);
            Assert.Equal(60f, card.anchoredPosition.x);
            Program.Tap("nonTinder/Karte OnEndDrag");
            Assert.Equal(0f, card.anchoredPosition.x);
            Assert.True(Program.Find("nonTinder").activeSelf);

            Drag(150);
            Assert.Contains("/setrack.php?rack=5", server.Requests);
            Assert.Equal(1, Settings.GetProfile().GetLikes());
            Assert.True(Program.Find("Suche").activeSelf);

            Program.Tap("click \"Suche/Scroll View/Viewport/Content/SearchButton#6\"");
            Drag(-150);
            Assert.DoesNotContain("/setrack.php?rack=6", server.Requests);
            Assert.Equal(1, Settings.GetProfile().GetDislikes());
            Assert.True(Program.Find("Suche").activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void DetailShowsParagraphsWithoutTagsAndTheDonorLast()
    {
        var server = OpenCard(1);
        try
        {
            Program.Tap("ZeigeDetailNonTinder");

            Assert.Equal("Objekt 1", Program.Find("ObjektDetail/Kopf/Titel").GetComponent<Text>().text);
            Assert.Equal("Der erste Satz zu Objekt 1.", Program.Find(Content + "/bb/ErsterSatz/Text").GetComponent<Text>().text);
            Text[] paragraphs = Enumerable.Range(0, Program.Find(Content).transform.childCount)
                .Select(i => Program.Find(Content).transform.GetChild(i).GetComponent<Text>()).Where(t => t != null && t.text != "\n").ToArray();
            Assert.Equal(new[] { "Objekt 1", "Ein Platzhaltertext zu Objekt 1.", "Herkunft", "Die Herkunft wird noch beschrieben.",
                "Ein Zitat zu Objekt 1.", "Gespendet von Person 1" }, paragraphs.Select(t => t.text));
            Assert.Equal(new[] { "HeaderOneFont", "RegularFont", "HeaderTwoFont", "RegularFont", "CiteFont", "DonorFont" }, paragraphs.Select(t => t.font.name));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ExtraImagesPageForwardAndBack()
    {
        var server = OpenCard(1);
        try
        {
            Program.Tap("ZeigeDetailNonTinder");
            Image img = Program.Find(Content + "/bb/Galerie/Bild").GetComponent<Image>();
            GameObject forward = Program.Find(Content + "/bb/Galerie/vor"), backward = Program.Find(Content + "/bb/Galerie/zurück");
            Sprite first = img.sprite;
            Assert.Equal(3, Program.Find(Content + "/bb/Icons").transform.childCount);
            Assert.True(forward.activeSelf);
            Assert.False(backward.activeSelf);

            Program.Tap("ObjektDetail NextImage");
            Assert.NotSame(first, img.sprite);
            Assert.True(forward.activeSelf && backward.activeSelf);
            Program.Tap("ObjektDetail NextImage");
            Assert.False(forward.activeSelf);
            Program.Tap("ObjektDetail PreviousImage");
            Program.Tap("ObjektDetail PreviousImage");
            Assert.Same(first, img.sprite);
            Assert.False(backward.activeSelf);
            Assert.True(forward.activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void AudioPlaysWithThePauseSpriteAndIsHiddenWithoutSound()
    {
        var server = OpenCard(1);
        try
        {
            Program.Tap("ZeigeDetailNonTinder");
            Assert.True(Program.Find(Content + "/sound").activeSelf);
            Program.Tap("PlayButton \"" + Content + "/sound/Audio\"");
            Assert.Equal("pause", Program.Find(Content + "/sound/Audio").GetComponent<Image>().sprite.name);
            Slider slider = Program.Find(Content + "/sound/Tonspur").GetComponent<Slider>();
            Assert.Equal(2f, slider.maxValue, 2);
            Assert.InRange(slider.value, 0.9f, 1.1f);

            Program.Tap("Back");
            Program.Tap("SucheButtonHeader");
            Program.Tap("click \"Suche/Scroll View/Viewport/Content/SearchButton#3\"");
            Program.Tap("ZeigeDetailNonTinder");
            Assert.False(Program.Find(Content + "/sound").activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void DetailLightsItsRackWhileOpenAndBackReturnsToTheCard()
    {
        var server = OpenCard(2);
        try
        {
            Program.Tap("ZeigeDetailNonTinder");
            Program.Tap("wait 2");
            Assert.True(server.Requests.Count(r => r == "/highlightrack.php?rack=2") >= 3);

            Program.Tap("Back");
            int lit = server.Requests.Count(r => r.StartsWith("/highlightrack"));
            Program.Tap("wait 3");
            Assert.Equal(lit, server.Requests.Count(r => r.StartsWith("/highlightrack")));
            Assert.True(Program.Find("nonTinder").activeSelf);
            Assert.False(Program.Find("ObjektDetail").activeSelf);
        }
        finally { server.Stop(); }
    }
}
