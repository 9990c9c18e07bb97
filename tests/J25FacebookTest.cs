// J25: Facebook from the life shop: connect as the stand-in's local user, ask for a life, invite
// friends, load friend scores (no friends; the score server is absent, so its failure path runs).
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class J25FacebookTest
{
    [Fact]
    public void J25_Facebook()
    {
        TestEngine.Start();
        SceneManager.LoadScene(HDRoomRoot.SCENE);
        EngineHost.RunFrames(60);
        HDRoomRoot.instance.OnLivesAddClick();
        EngineHost.RunFrames(40);
        LifeShopView shop = Object.FindObjectOfType<LifeShopView>();
        FacebookManager facebook = shop.facebookManager;
        Assert.False(facebook.IsLoggedIn());

        using (var log = new LogCapture())
        {
            // Connect: FBLogin, then the player's id and name, then the player's own data from the server.
            shop.OnConnect();
            EngineHost.RunFrames(5);
            Assert.True(FB.IsLoggedIn);
            Assert.True(facebook.IsLoggedIn());
            Assert.Equal(FacebookStandIn.LocalUserId, FacebookManager.fbid);
            Assert.Equal(FacebookStandIn.LocalUserFirstName, FacebookManager.fbname);
            Assert.False(shop.gButtonConnect.activeSelf);
            Assert.True(shop.gButtonInvite.activeSelf);   // lives are full: invite rather than ask

            shop.OnAskForLife();
            shop.OnInvite();
            Assert.Equal(new[] { "Please send me a life!", "Please check out this game!!" }, FacebookStandIn.SentAppRequests);

            // Friends: the local user has none; a friend's scores are asked of the score server.
            var scored = new List<FacebookFriend>();
            facebook.LoadFacebookFriends(scored.Add);
            facebook.loadFriendDataFromServerCommand.Execute(FacebookStandIn.LocalUserId, scored.Add);
            EngineHost.RunFrames(5);
            Assert.Empty(facebook.GetFacebookFriends());
            Assert.Empty(scored);
            // LoadSelfData, LoadSelfLevelScore and LoadLevelScore each met the absent server.
            Assert.Equal(3, log.Text.Split("Cannot resolve destination host").Length - 1);
        }
        Assert.False(EngineHost.QuitRequested);
        facebook.SignOut();
    }
}
