using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start screen's footers and header, and the small components, in the example's scene.</summary>
public class FooterTests
{
    static ExhibitionServer Online()
    {
        int port = App.FreePort();
        var server = App.Server(port);
        App.Start(port);
        return server;
    }

    [Fact]
    public void MorePanelSlidesUpToZeroAndDownToMinus1600ThenHides()
    {
        var server = Online();
        try
        {
            var ui = Object.FindObjectOfType<UIEventHandler>();
            GameObject more = Program.Find("onlineStart/MehrOptionen");
            var rect = (RectTransform)more.transform;

            ui.MehrButtonFooter();
            Host.RunFrame();
            Assert.True(more.activeSelf);
            Assert.Equal(-1280f, rect.offsetMax.y);
            Program.Settle();
            Assert.Equal(0f, rect.offsetMax.y);

            ui.MehrButtonFooter();
            Host.RunFrame();
            Assert.True(more.activeSelf);
            Assert.Equal(-320f, rect.offsetMax.y);
            Program.Settle();
            Assert.Equal(-1600f, rect.offsetMax.y);
            Assert.False(more.activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ImpressumTogglesAndPutsItsContentBackAtTheTop()
    {
        var server = Online();
        try
        {
            var content = (RectTransform)Program.Find("onlineStart/Impressum/Scroll View/Viewport/Content").transform;
            var layout = content.Find("Hintergrund").GetComponent<VerticalLayoutGroup>();
            content.anchoredPosition = new Vector2(0, 500);

            Program.Tap("ZeigeImpressum");
            Assert.True(Program.Find("onlineStart/Impressum").activeSelf);
            Assert.Equal(0f, content.anchoredPosition.y);
            Assert.True(layout.enabled);

            content.anchoredPosition = new Vector2(0, 300);
            Program.Tap("ZeigeImpressum");
            Assert.False(Program.Find("onlineStart/Impressum").activeSelf);
            Assert.Equal(0f, content.anchoredPosition.y);
            Assert.False(layout.enabled);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void HomeReturnsToTheStartWithResetInfoOnceAProfileIsReady()
    {
        var server = Online();
        try
        {
            Program.Tap("SucheButtonHeader");
            Program.Tap("HomeButtonHeader");
            Assert.True(Program.Find("onlineStart").activeSelf);
            Assert.False(Program.Find("Suche").activeSelf);
            Assert.False(Program.Find("onlineStart/ResetInfo").activeSelf);

            Program.Tap("ZumTindern");
            Program.Tap("HomeButtonHeader");
            Assert.True(Program.Find("onlineStart").activeSelf);
            Assert.False(Program.Find("ObjectTinder").activeSelf);
            Assert.True(Program.Find("onlineStart/ResetInfo").activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void AchievementShowsItsParticleCameraAndPutsItsImageBack()
    {
        App.Start(App.FreePort());
        var heart = (RectTransform)Program.Find("achievement/herz").transform;
        heart.anchoredPosition = new Vector2(40, 80);

        Program.Tap("achievement SetActive True");
        Assert.True(Program.Find("ParticleCamera").activeSelf);
        Assert.Equal(0f, heart.anchoredPosition.y);

        Program.Tap("achievement SetActive False");
        Assert.False(Program.Find("ParticleCamera").activeSelf);
    }

    [Fact]
    public void SearchButtonLabelIsHighlightedWhileThePointerIsOver()
    {
        var server = Online();
        try
        {
            Program.Tap("SucheButtonHeader");
            const string button = "\"Suche/Scroll View/Viewport/Content/SearchButton#1\"";
            Text label = Program.Find("Suche/Scroll View/Viewport/Content/SearchButton#1/Titel").GetComponent<Text>();
            Assert.Equal(Color.white, label.color);

            Program.Tap(button + " OnPointerEnter");
            Assert.Equal(new Color(1f, 0.4f, 0.4f), label.color);
            Program.Tap(button + " OnPointerExit");
            Assert.Equal(Color.white, label.color);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void BackToTopIsStoppedByATouchHeldForMoreThanTenFrames()
    {
        App.Start(App.FreePort());
        const string path = "\"offlineStart/EinleitungsTextOffline/Scroll View/Viewport/Content\"";
        var content = (RectTransform)Program.Find("offlineStart/EinleitungsTextOffline/Scroll View/Viewport/Content").transform;
        content.anchoredPosition = new Vector2(0, 5000);

        Program.Tap("touch 10 10");
        Program.Tap("BackToTop " + path);
        Assert.Equal(4000f, content.anchoredPosition.y);

        Program.Tap("release");
        Program.Tap("BackToTop " + path);
        Program.Tap("wait 1");
        Assert.Equal(0f, content.anchoredPosition.y);
    }
}
