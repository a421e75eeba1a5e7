using System;
using System.Collections.Generic;
using System.Linq;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Game.Tests.Platform
{
    public class AchievementServiceTests
    {
        [Fact]
        public void AnAchievementReachedInAMissionIsReportedToTheGamesServiceWhereNobodyIsSignedIn()
        {
            SHModel model = GameSetup.StartMission("MessengerOfPurgatory/Mission 1");
            ISocialPlatform before = Social.Active;
            Action<LogType, string> sink = EngineLoop.LogSink;
            List<string> log = new List<string>();
            EngineLoop.LogSink = (type, message) => log.Add(message);
            GameObject button = Scene.Inactive("GooglePlayButton");
            try
            {
                UISprite icon = button.AddComponent<UISprite>();
                button.AddComponent<AchievementHandlerAndroid>();
                button.SetActive(true);
                EngineLoop.RunFrame();

                Assert.IsType<PlayGamesPlatform>(Social.Active);
                Assert.False(Social.localUser.authenticated);
                Assert.Equal("googleplay_off", icon.spriteName);

                // Clearing a storm bolter's jam reaches the wargear achievement.
                SHUnit marine = model.GetUnitsByPlayer(Combat.PlayerManager.Players[0]).Cast<SHUnit>()
                    .First(u => u.GetRangeWeapon() != null && u.GetRangeWeapon().Id == WeaponKitID.StormBolter.ToString());
                SHWeapon bolter = marine.GetRangeWeapon();
                GarroTix.Achievements.AchievementRepository.Instance.GetAchievement("WARGEAR").Reset();
                bolter.Jammed = true;
                Combat.ActionResolver.PerformAction(new UnjamAction(marine, bolter));

                Assert.False(bolter.Jammed);
                Assert.Contains(log, l => l.Contains("authentication") && l.Contains("WARGEAR") && l.Contains("100"));
            }
            finally
            {
                EngineLoop.LogSink = sink;
                Social.Active = before;
                UnityEngine.Object.DestroyImmediate(button);
            }
        }
    }
}
