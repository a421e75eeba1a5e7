/*
 * Starts the program, records each video the log reports playing, and expects the two intro clips
 * in order followed by the main menu scene.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Platform
{
    public class IntroVideoTests
    {
        [Fact]
        public void TheIntroPlaysItsTwoClipsAndThenTheSplashLoadsTheMainMenu()
        {
            List<string> clips = new List<string>();
            // Substring(18) drops the 18-character log prefix, leaving only the clip path.
            EngineLoop.LogSink = (type, message) => { if (message.StartsWith("Playing video ..  ")) clips.Add(message.Substring(18)); };

            GameSetup.StartProgram();

            Assert.Equal(new[] { "Movies/TWIMTBP_Spin_Up.mp4", "Movies/SH_Intro_PS3_USA.mp4" }, clips);
            Assert.Equal(Scenes.MainMenu, Host.CurrentScene);
        }
    }
}
