using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Platform
{
    public class IntroVideoTests
    {
        [Fact]
        public void TheIntroPlaysItsTwoClipsAndThenAsksForTheSplashScene()
        {
            List<string> requested = new List<string>();
            Action<string, LoadSceneMode> host = EngineLoop.SceneLoader;
            EngineLoop.SceneLoader = (name, mode) => requested.Add(name);
            try
            {
                GameObject camera = Scene.Inactive("VideoCamera");
                camera.AddComponent<Camera>();
                IntroVideoManager intro = camera.AddComponent<IntroVideoManager>();
                intro.VideoCamera = camera;
                camera.SetActive(true);

                for (int frame = 0; frame < 10 && !requested.Contains("splash"); frame++)
                {
                    EngineLoop.RunFrame();
                }

                Assert.Equal("Movies/SH_Intro_PS3_USA.mp4", intro.VideoName);
                Assert.Equal("splash", requested[requested.Count - 1]);
                Assert.True(camera == null);
            }
            finally
            {
                EngineLoop.SceneLoader = host;
            }
        }
    }
}
