/*
 * Tests drive the game through a GameHost by sending it text commands (wait, click, key) and then
 * check scene objects, material textures, the card database and console output. Run sends the
 * commands with console output captured, returns that output and also adds it to printed. Faces
 * and FaceDown read the board as it stands rather than trusting the game's own flags, and
 * PlayRound uses them to clear a whole round. xUnit builds a new GameTests for each test, so each
 * test gets its own host, but FrameLoop.Objects and Advertisement are static and are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The scripts share the engine stand-in's static scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// A 4:3 screen, which the camera test relies on for its letterbox numbers.
    /// </summary>
    readonly GameHost host = new GameHost(1024, 768);
    /// <summary>
    /// Holds the output of every Run call in this test, so a later check can search a whole round
    /// for exceptions.
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    /// <summary>Runs commands and returns what the game printed meanwhile, which is also kept in printed.</summary>
    string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The finally block restores the console even if a command throws, so later output is not
        // caught by a writer that is no longer read.
        try { foreach (string command in commands) host.Execute(command); }
        finally { Console.SetOut(console); }
        printed.Write(output);
        return output.ToString();
    }

    /// <summary>
    /// Cleared cards leave null slots in cardDB, so they are filtered out.
    /// </summary>
    List<Card> Cards() => host.Game.cardDB.Cast<Card>().Where(card => card != null).ToList();

    /// <summary>
    /// Reads the card's rotation rather than its flipped flag: a card turned about 180 degrees
    /// shows its back.
    /// </summary>
    static bool FaceDown(Card card) => card.cardObject.transform.eulerAngles.y > 170;

    /// <summary>Face-down settled cards grouped by face, found by reading the board.</summary>
    List<IGrouping<string, Card>> Faces() =>
        Cards().Where(card => card.flipped == 0 && !card.isAnimating).GroupBy(card => card.GetCardFace()).ToList();

    /// <summary>
    /// With the default CardBack2, the 4.5 seconds covers the logo and title, and the 1.5 seconds
    /// after the click lets the board come up and deal.
    /// </summary>
    void StartRound(string back = "CardBack2") => Run("wait 4.5", "click " + back, "wait 1.5");

    /// <summary>
    /// Returns -1 for a name not in all_animals, which sorts such a face first.
    /// </summary>
    int FaceIndex(string face) => host.Game.all_animals.FindIndex(texture => texture.name == face);

    /// <summary>
    /// Reads the private limit field by reflection; a renamed field makes GetField return null, so
    /// GetValue throws.
    /// </summary>
    int Limit() => (int)typeof(GameScript).GetField("limit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Game);

    /// <summary>Matches pairs until the end screen shows, lowest face index first; returns the faces seen.</summary>
    HashSet<string> PlayRound()
    {
        HashSet<string> seen = new HashSet<string>();
        // The 60-turn cap ends a round that never finishes, and the assertions below then fail
        // instead of the loop running forever.
        for (int turn = 0; turn < 60 && host.Board.activeSelf; turn++)
        {
            Assert.False(host.EndScreen.activeSelf);
            List<IGrouping<string, Card>> faces = Faces();
            seen.UnionWith(faces.Select(face => face.Key));
            // First throws if no face has two settled cards. Picking the lowest face index keeps
            // matches in order, which the Alphabet rule needs.
            Card[] pair = faces.Where(face => face.Count() >= 2).OrderBy(face => FaceIndex(face.Key)).First().Take(2).ToArray();
            Run("click " + pair[0].cardObject.name, "click " + pair[1].cardObject.name, "wait 2");
        }
        Assert.False(host.Board.activeSelf);
        Assert.True(host.EndScreen.activeSelf);
        return seen;
    }

    [Fact]
    public void IntroShowsLogoThenTitleThenCardBacks()
    {
        Run("wait 1");
        Assert.True(host.Logo.activeSelf);
        // At 2.5 seconds the logo has been removed from the scene and the title shows, with the
        // back choices still hidden.
        Run("wait 1.5");
        Assert.DoesNotContain(host.Logo, FrameLoop.Objects);
        Assert.True(host.Title.activeSelf);
        Assert.False(host.CardBackSelection.activeSelf);
        Run("wait 2");
        Assert.DoesNotContain(host.Title, FrameLoop.Objects);
        Assert.True(GameHost.Find("CardBack3") != null && GameHost.Find("PleaseSelect") != null);
    }

    [Fact]
    public void PickingABackStartsTheBoardWithItAndItsRays()
    {
        Run("wait 4.5");
        Material backdrop = GameHost.Find("BackDrop").GetComponent<Renderer>().material;
        float offset = backdrop.mainTextureOffset.x;
        Run("wait 1", "click CardBack2");
        // The backdrop's texture offset has moved during the extra second, so it scrolls.
        Assert.True(backdrop.mainTextureOffset.x > offset);
        // The ?? chain gives null only when all three objects are gone.
        Assert.Null(GameHost.Find("CardBack1") ?? GameHost.Find("CardBack3") ?? GameHost.Find("PleaseSelect"));

        // A second click during the pick does not start the shrink again.
        Run("wait 0.6", "click CardBack2", "wait 0.5");
        Assert.True(host.Board.activeSelf);
        Assert.Null(GameHost.Find("CardBack2") ?? GameHost.Find("BackDrop"));
        Assert.Equal("rays_blue", host.Rays.GetComponent<Renderer>().material.mainTexture.name);

        Run("wait 1");
        Assert.Equal(12, Cards().Count);
        Assert.All(Cards(), card => Assert.Equal("back_blue", card.cardObject.transform.Find("CardBack").GetComponent<Renderer>().material.mainTexture.name));
        // The board does not handle Escape, so Execute reports that the key did nothing.
        Assert.False(host.Execute("key Escape"));
    }

    [Fact]
    public void AMatchIsClearedAndRefilledFromTheTop()
    {
        StartRound();
        Card[] pair = Faces().First(face => face.Count() >= 2).Take(2).ToArray();
        // After 0.3 seconds both cards of the pair are still face up, before they are cleared.
        Run("click " + pair[0].cardObject.name, "click " + pair[1].cardObject.name, "wait 0.3");
        Assert.All(pair, card => Assert.False(FaceDown(card)));
        Run("wait 1.2");
        Assert.DoesNotContain(pair[0].cardObject, FrameLoop.Objects);
        Assert.DoesNotContain(pair[1], Cards());
        // 14 cards are dealt to 12 places: the two that were waiting fall in from the top.
        Run("wait 1");
        Assert.Equal(12, Cards().Count);
        Assert.All(Cards(), card => Assert.True(FaceDown(card)));
    }

    [Fact]
    public void AMismatchFlipsBackAndAThirdCardWaits()
    {
        StartRound();
        List<IGrouping<string, Card>> faces = Faces();
        // Three different faces give three cards with no match among them.
        Card[] three = { faces[0].First(), faces[1].First(), faces[2].First() };
        // The third click comes while two cards are up, so it must not turn the third card.
        Run("click " + three[0].cardObject.name, "wait 0.5", "click " + three[1].cardObject.name, "click " + three[2].cardObject.name);
        Assert.True(FaceDown(three[2]));
        Assert.Equal(0, three[2].flipped);
        Run("wait 0.4");
        Assert.False(FaceDown(three[1]));
        Run("wait 1.5");
        Assert.All(three, card => Assert.True(FaceDown(card)));
        Assert.Equal(12, Cards().Count);
        // Both tap slots are free again.
        Run("click " + three[2].cardObject.name, "wait 0.5");
        Assert.False(FaceDown(three[2]));
    }

    [Fact]
    public void ClearingEveryPairShowsTheEndScreen()
    {
        StartRound();
        PlayRound();
        Assert.Empty(Cards());
    }

    [Fact]
    public void EndScreenTurnsTheLightOffSpinsThePumpkinThenShowsTheAds()
    {
        StartRound();
        PlayRound();
        Transform pumpkin = host.EndScreen.transform.Find("Pumpkin");
        float angle = pumpkin.eulerAngles.y;
        Run("wait 0.5");
        Assert.False(host.Light.activeSelf);
        Assert.NotEqual(angle, pumpkin.eulerAngles.y);
        Run("wait 3");
        Assert.True(host.AdScreenObject.activeSelf);
        Assert.False(host.EndScreen.activeSelf);
        Assert.True(host.Light.activeSelf);
    }

    [Fact]
    public void AdScreenRunsItsAdsOpensTheMarketAndReturnsToTheCardBacks()
    {
        StartRound();
        PlayRound();
        Run("wait 3.1");
        Material ads = GameHost.Find("Ads").GetComponent<Renderer>().material;
        Assert.Equal("ad1", ads.mainTexture.name);
        Assert.Null(GameHost.Find("MarketButton") ?? GameHost.Find("Counter"));
        Run("wait 2");
        Assert.Equal("ad2", ads.mainTexture.name);
        Run("wait 2");
        Assert.Equal("ad3", ads.mainTexture.name);
        // The ad countdown starts at 5 on the third ad and drops one step each second.
        Assert.NotNull(GameHost.Find("Counter5"));
        Run("wait 1");
        Assert.Null(GameHost.Find("Counter5"));
        Assert.NotNull(GameHost.Find("Counter4"));
        // Clicking the market button sets its pressed texture and prints an OpenURL line.
        string opened = Run("click MarketButton");
        Assert.Equal("button_on", GameHost.Find("MarketButton").GetComponent<Renderer>().material.mainTexture.name);
        Assert.Contains("OpenURL: " + Environment.NewLine, opened);
        string shown = Run("wait 5");
        Assert.Contains("Ad shown for game android-game-id", shown);
        Assert.False(host.VideoAd.activeSelf);
        Assert.NotNull(GameHost.Find("CardBack1"));
    }

    [Fact]
    public void VideoAdInitialisesTheServiceAndHidesAtStart()
    {
        string output = Run("wait 0.1");
        Assert.True(Advertisement.isInitialized);
        Assert.Equal("android-game-id", Advertisement.gameId);
        Assert.True(Advertisement.testMode);
        Assert.False(host.VideoAd.activeSelf);
        Assert.DoesNotContain("Ad shown", output);

        // Without ad support the service never gets ready, and the video ad hides at once.
        GameHost unsupported = new GameHost(1024, 768);
        Advertisement.isSupported = false;
        unsupported.Execute("wait 0.1");
        unsupported.VideoAd.SetActive(true);
        unsupported.Execute("wait 0.1");
        Assert.False(Advertisement.isInitialized);
        Assert.False(unsupported.VideoAd.activeSelf);
    }

    [Fact]
    public void CameraIsLetterboxedOnFourThreeAndPillarboxedOnWideScreens()
    {
        Run("wait 0.1");
        Rect rect = host.Camera.GetComponent<UnityEngine.Camera>().rect;
        // 1024/768 is about 1.333, and 1.333 / 1.778 = 0.75 of the height, centred at y = (1 -
        // 0.75) / 2 = 0.125.
        Assert.Equal((0f, 1f), (rect.x, rect.width));
        Assert.Equal(0.75f, rect.height, 3);
        Assert.Equal(0.125f, rect.y, 3);
        // 2560/1080 is about 2.370, and 1.778 / 2.370 = 0.75 of the width, so the picture is
        // pillarboxed instead.
        GameHost wide = new GameHost(2560, 1080);
        wide.Execute("wait 0.1");
        rect = wide.Camera.GetComponent<UnityEngine.Camera>().rect;
        Assert.Equal(1f, rect.height);
        Assert.Equal(0.75f, rect.width, 3);
        Assert.Equal((1 - rect.width) / 2, rect.x, 5);
    }

    [Fact]
    public void RaysTurnAboutTheirYAxis()
    {
        Run("wait 2");
        // 40 degrees after 2 seconds is 20 degrees per second, if the rays start at zero.
        Assert.Equal(40f, host.Rays.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void NextRoundStartsOnTheSameBoardAndPlaysToItsEnd()
    {
        StartRound();
        PlayRound();
        // 16 seconds lets the end screen and the ad screen run through to the back selection.
        Run("wait 16");
        Run("click CardBack1", "wait 1.5");
        Assert.True(host.Board.activeSelf);
        Assert.False(host.AdScreenObject.activeSelf);
        // Choosing CardBack1 gives every card the red back.
        Assert.Equal("back_red", Cards()[0].cardObject.transform.Find("CardBack").GetComponent<Renderer>().material.mainTexture.name);
        // The second round on the same board still shows six distinct faces.
        Assert.Equal(6, PlayRound().Count);
    }

    [Fact]
    public void AlphabetPairsCountOnlyInOrderEachRound()
    {
        (host.Game.gameType, host.Game.layout) = ("Alphabet", "2x3");
        StartRound();
        PlayRound();
        Assert.DoesNotContain("Exception", printed.ToString());
        Run("wait 16", "click CardBack1", "wait 1.5");
        // The first face has not been matched this round, so a later one goes back to be dealt again.
        Card[] pair = Faces().Where(face => face.Count() >= 2 && FaceIndex(face.Key) > 0).First().Take(2).ToArray();
        Run("click " + pair[0].cardObject.name, "click " + pair[1].cardObject.name, "wait 2");
        // Because that match was out of order, limit is still at matchLimit.
        Assert.Equal(host.Game.matchLimit, Limit());
    }
}
