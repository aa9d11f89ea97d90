/*
 * Runs PHPNetwork's calls against the backend started by Scene: login, purchases, coins, tutorial
 * and offer state, map saves, pushes, mission and level. Each call is followed by Frames.Play
 * before results are read; client values come from DataKeeper and backend values from
 * Scene.Profile or Scene.Backend. The last test points PHPNetwork at a closed port and checks that
 * a request is tried three times before its callback reports false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PHPNetworkTests
{
    [Fact]
    public void LoginFillsTheProfileAndSortsTheShop()
    {
        Scene.New();
        Scene.Login();
        // Login stores the viewer id as the backend user id and shows the starting 100 coins in
        // the gold label.
        Assert.Equal(JsSpeeker.viewer_id, DataKeeper.BackendInfo.user.user_id);
        Assert.Equal("100", GameObject.Find("gold/_coinsLabel").GetComponent<tk2dTextMesh>().text);
        // Of the 13 shop items, ids 6, 7 and 8 go to the weapons list and 160 to the survival
        // packs.
        Assert.Equal(13, DataKeeper.ShopItems.Count);
        Assert.Equal(new[] { 6, 7, 8 }, DataKeeper.WeaponsListShopItems.Select(s => s.id));
        Assert.Equal(new[] { 160 }, DataKeeper.SurvPacksItems.Select(s => s.id));
        Assert.False(JsSpeeker.IsDonater);

        // Buying shop item 154 makes the player a donater once the next Login reads the purchases.
        PHPNetwork.I.PurchaseItem(DataKeeper.BackendInfo.user.uid.ToString(), 154);
        Frames.Play();
        DataKeeper.ShopItems.Clear();
        Scene.Login();
        Assert.True(JsSpeeker.IsDonater);
    }

    [Fact]
    public void ChangesCoinsTutorialAndOffers()
    {
        Scene.New();
        var offer = Scene.Add<OfferManager>();
        Scene.Login();
        var uid = DataKeeper.BackendInfo.user.uid.ToString();
        // 100 plus 25 gives 125; a change of -200 would leave -75 and is refused, so the backend
        // keeps 125.
        PHPNetwork.I.PurchaseCoins(uid, 25);
        Frames.Play();
        Assert.Equal(125, DataKeeper.BackendInfo.user.coins);
        PHPNetwork.I.PurchaseCoins(uid, -200);
        Frames.Play();
        Assert.Equal(125, Scene.Profile.user.coins);

        PHPNetwork.I.FinishTutorial(uid, 3);
        Frames.Play();
        Assert.Equal(3, DataKeeper.BackendInfo.user.tutor_end);

        // A new player starts at offer status 1 with IsCarBomz true; SetOfferItems with 102 moves
        // the status to 2, clears IsCarBomz and hides the offer window.
        Assert.Equal(1, PHPNetwork.I.GetOfferStatus());
        Assert.True(PHPNetwork.I.IsCarBomz());
        PHPNetwork.I.SetOfferItems(uid, 102);
        Frames.Play();
        Assert.Equal(2, PHPNetwork.I.GetOfferStatus());
        Assert.False(PHPNetwork.I.IsCarBomz());
        Assert.False(offer.gameObject.activeSelf);
    }

    [Fact]
    public void SavesMapsPushesMissionAndLevel()
    {
        Scene.New();
        Scene.Login();
        var uid = DataKeeper.BackendInfo.user.uid;
        // Collects the answers in the order the callbacks run.
        var answers = new List<object>();
        PHPNetwork.I.SetMapState(uid, "forest", "{\"trees\":3}");
        PHPNetwork.I.GetMapState(uid, "forest", answers.Add);
        // Five callbacks but four expected answers: one of them adds nothing, and Pushes records
        // only the push to the valid viewer id.
        PHPNetwork.I.SendPush("bad%id", 1, ok => answers.Add(ok));
        PHPNetwork.I.SendPush(JsSpeeker.viewer_id, 7, ok => answers.Add(ok));
        PHPNetwork.I.SetMission(JsSpeeker.viewer_id, 4, ok => answers.Add(ok));
        PHPNetwork.I.SetLevel(JsSpeeker.viewer_id, 9, ok => answers.Add(ok));
        Frames.Play();
        Assert.Equal(new object[] { "{\"trees\":3}", true, true, true }, answers);
        Assert.Equal(new[] { JsSpeeker.viewer_id + ":7" }, Scene.Backend.Pushes);
        Assert.Equal(4, Scene.Profile.user.mission);
        Assert.Equal(9, Scene.Profile.user.level);
    }

    [Fact]
    public void TriesThreeTimesThenReportsFailure()
    {
        Scene.New();
        // Starting and stopping a listener on port 0 yields a free port with nothing listening, so
        // every request to it fails to connect.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        closed.Stop();
        // This replaces the backend URL set by Scene.New; the next test's Scene.New sets it back.
        PHPNetwork.I.SetDbUrl("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/");
        // Console output is captured to count the logged failures and is restored before the
        // asserts.
        var screen = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        bool? sent = null;
        PHPNetwork.I.SendPush(JsSpeeker.viewer_id, 1, ok => sent = ok);
        Frames.Play();
        Console.SetOut(screen);
        Assert.False(sent);
        // Each of the three attempts logs Failed: once, and the callback then gets false.
        Assert.Equal(3, Regex.Matches(log.ToString(), "Failed: ").Count);
    }
}
