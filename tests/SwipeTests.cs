/*
 * Drives the questionnaire, swipe view, detail and profile against a server whose CSV sets rack 42
 * apart from all the others. StartSwiping starts the server and the app, answers the questionnaire
 * towards the rational trait and opens the swipe view. It returns the server, which each caller
 * must stop. The tests then tap Like, Dislike, detail and profile. They check the requests the
 * server logged, the title shown, the visitor's profile values and the hexagon texture drawn for
 * the rack on screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The questionnaire, the swipe view and the profile, served a CSV in which rack 42 lies closest to a rational profile.</summary>
public class SwipeTests
{
    /// <summary>
    /// Rack 42 gets "1;0;0;5;3;0" and every other rack gets "0;5;0;0;0;0". After a rational
    /// questionnaire, 42 is the single closest rack and the rest tie.
    /// </summary>
    static string Racks(int rack) => rack == 42 ? "1;0;0;5;3;0" : "0;5;0;0;0;0";

    /// <summary>
    /// Reads the text under Sprechblase in the swipe view, where the title of the rack on screen
    /// appears.
    /// </summary>
    static string Title() => Program.Find("ObjectTinder/Bilder/Sprechblase/Text").GetComponent<Text>().text;

    /// <summary>
    /// The port is passed out for callers that need it; every test here discards it.
    /// </summary>
    static ExhibitionServer StartSwiping(out int port)
    {
        port = App.FreePort();
        var server = App.Server(port, App.Csv(Racks));
        App.Start(port);
        App.RationalQuestionnaire();
        Program.Tap("ZumTindern");
        return server;
    }

    [Fact]
    public void QuestionnaireTowardsOneTraitShowsTheClosestRackFirst()
    {
        var server = StartSwiping(out _);
        try
        {
            // The rational questionnaire gives 5 on the rational trait and 2.5 on
            // self-centeredness.
            Assert.Equal(5f, Settings.GetProfile().GetRational());
            Assert.Equal(2.5f, Settings.GetProfile().GetSelfCenteredness());
            Assert.True(Program.Find("ObjectTinder").activeSelf);
            Assert.Equal("Titel 42", Title());
            // On the first card there is nothing to go back to, so zurück stays hidden.
            Assert.False(Program.Find("ObjectTinder/zurück").activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void LikeLightsTheRackShownAndShowsTheNext()
    {
        var server = StartSwiping(out _);
        try
        {
            Program.Tap("Like");

            // Liking sends setrack for the rack that was on screen, 42, and the view then moves
            // on.
            Assert.Contains("/setrack.php?rack=42", server.Requests);
            // The tied racks follow 42, with rack 1 first.
            Assert.Equal("Titel 1", Title());
            Assert.True(Program.Find("ObjectTinder/zurück").activeSelf);
            Assert.Equal(1, Settings.GetProfile().GetLikes());
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void DetailFromTheSwipeViewShowsTheRackShownAndBackReturnsThere()
    {
        var server = StartSwiping(out _);
        try
        {
            Program.Tap("ZeigeDetail");
            Assert.Equal("Titel 42", Program.Find("ObjektDetail/Kopf/Titel").GetComponent<Text>().text);
            // Opening the detail also sends highlightrack for rack 42.
            Assert.Contains("/highlightrack.php?rack=42", server.Requests);

            Program.Tap("Back");
            Assert.True(Program.Find("ObjectTinder").activeSelf);
            Assert.False(Program.Find("ObjektDetail").activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void TheTenthLikeShowsTheAchievement()
    {
        var server = StartSwiping(out _);
        try
        {
            // Nine likes stay below the threshold; the achievement must appear on the tenth, with
            // "10" in its counter.
            for (int i = 0; i < 9; i++) Program.Tap("Like");
            Assert.False(Program.Find("achievement").activeSelf);

            Program.Tap("Like");

            Assert.True(Program.Find("achievement").activeSelf);
            Assert.Equal("10", Program.Find("achievement/herz/anzahl").GetComponent<Text>().text);
            Assert.True(Program.Find("ParticleCamera").activeSelf);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ProfileShowsTheVisitorsHexagonAndGoesBack()
    {
        int port = App.FreePort();
        var server = App.Server(port, App.Csv(Racks));
        try
        {
            App.Start(port);
            Program.Tap("ZeigeProfil");
            // Before any questionnaire there is no profile, so the error panel opens instead of
            // the profile.
            Assert.True(Program.Find("profileError").activeSelf);
            Assert.False(Program.Find("Profil").activeSelf);

            App.RationalQuestionnaire();
            Program.Tap("ZumTindern");
            Program.Tap("ZeigeProfil");

            Assert.True(Program.Find("Profil").activeSelf);
            GameObject background = Program.Find("Profil/Background");
            // The hexagon is built for the rack on screen, 42.
            Assert.Equal(42, background.GetComponent<HexagonCreator>().currentRack);
            Texture2D hexagon = background.GetComponent<Image>().sprite.texture;
            // The drawn texture is checked at two pixels: one must have a set colour, the other
            // must be fully transparent.
            Assert.Equal(new Color(0.9f, 0.3f, 0.4f), hexagon.GetPixel(115, 70));
            Assert.Equal(Color.clear, hexagon.GetPixel(250, 128));

            // A second tap on ZeigeProfil closes the profile and returns to the swipe view.
            Program.Tap("ZeigeProfil");
            Assert.True(Program.Find("ObjectTinder").activeSelf);
            Assert.False(Program.Find("Profil").activeSelf);

            // On the end screen, past the last match, the profile opens with the last one.
            for (int i = 0; i < 57; i++) Program.Tap("Dislike");
            Program.Tap("ZeigeProfil");
            Assert.True(Program.Find("Profil").activeSelf);
            // With 57 racks in matches, index 56 is the last one.
            Assert.Equal(Program.Find("ObjectTinder").GetComponent<Tinder>().matches[56], background.GetComponent<HexagonCreator>().currentRack);
        }
        finally { server.Stop(); }
    }
}
