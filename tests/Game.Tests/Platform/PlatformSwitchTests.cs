using UnityEngine;
using Xunit;

namespace Game.Tests.Platform
{
    public class PlatformSwitchTests
    {
        [Theory]
        [InlineData(RuntimePlatform.Android, true)]
        [InlineData(RuntimePlatform.LinuxPlayer, false)]
        public void SwitchesTurnTheirObjectsOnAndOffForThePlatform(RuntimePlatform platform, bool mobile)
        {
            Application.HostPlatform = platform;
            GameObject root = Scene.Inactive("Switches");
            try
            {
                RuntimePlatform[] mobiles = { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer };
                GameObject desktopOnly = Scene.Inactive("DesktopOnly", root.transform);
                desktopOnly.AddComponent<GameObjectPlatformDisabler>().platformsToRunOn = mobiles;
                GameObject mobileOnly = Scene.Inactive("MobileOnly", root.transform);
                mobileOnly.SetActive(false);
                GameObjectPlatformEnabler enabler = Scene.Inactive("Enabler", root.transform).AddComponent<GameObjectPlatformEnabler>();
                enabler.platformsToRunOn = mobiles;
                enabler.GameObjectsToActivate = new[] { mobileOnly };
                GameObjectPlatformDisablerByRegion region = Scene.Inactive("NotInEurope", root.transform).AddComponent<GameObjectPlatformDisablerByRegion>();
                region.platformsToRunOn = mobiles;
                region.Disable_For_Europe = true;
                GameObject panel = Scene.Inactive("Panel", root.transform);
                Scene.Inactive("Child", panel.transform);
                panel.AddComponent<ChildrenGameObjectPlatformDisabler>().platformsToRunOn = mobiles;

                root.SetActive(true);

                Assert.Equal(!mobile, desktopOnly.activeSelf);
                Assert.Equal(mobile, mobileOnly.activeSelf);
                Assert.Equal(!mobile, region.gameObject.activeSelf);
                Assert.True(panel.activeSelf);
                Assert.Equal(!mobile, panel.transform.GetChild(0).gameObject.activeSelf);
            }
            finally
            {
                Application.HostPlatform = RuntimePlatform.LinuxPlayer;
                Object.DestroyImmediate(root);
            }
        }

        [Fact]
        public void OnATvBoxWithoutTheVendorGpuTheTvAndGpuSwitchesAndTheQualityPickerAnswer()
        {
            GameSetup.InitGlobal();
            Application.HostPlatform = RuntimePlatform.Android;
            IniFile.Instance.ScreenMode = 2;
            GameObject root = Scene.Inactive("Menu");
            try
            {
                root.AddComponent<DetectTV>();
                GameObject tabletOnly = Scene.Inactive("TabletOnly", root.transform);
                Scene.Inactive("Hint", tabletOnly.transform);
                tabletOnly.AddComponent<AndroidChildrenGameObjectDisablerOnTV>();
                DisableGameObjectAndroid advancedOnly = Scene.Inactive("AdvancedGpuOnly", root.transform).AddComponent<DisableGameObjectAndroid>();
                advancedOnly.OnTV = false;
                advancedOnly.AdvancedTegra = false;
                DisableGameObjectAndroid tvOnly = Scene.Inactive("TvOnly", root.transform).AddComponent<DisableGameObjectAndroid>();
                tvOnly.OnTV = false;
                tvOnly.AdvancedTegra = true;
                SimplyNotification note = Scene.Notification("QualityNotice");
                note.transform.parent = root.transform;
                QualityHandlerAndroid quality = Scene.Inactive("VideoQualityLevels", root.transform).AddComponent<QualityHandlerAndroid>();
                quality.OkNotification = note;
                QualitySettings.SetQualityLevel(3);

                root.SetActive(true);
                EngineLoop.RunFrame();

                Assert.True(DetectTV.IsTV);
                Assert.False(tabletOnly.transform.GetChild(0).gameObject.activeSelf);
                Assert.Equal(nvsyscaps.Nv_TegraGpuFamily.TEGRA_GPU_NOTNV, nvsyscaps.GpuFamily);
                Assert.False(advancedOnly.gameObject.activeSelf);
                Assert.True(tvOnly.gameObject.activeSelf);
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                Assert.True(note.gameObject.activeSelf);
            }
            finally
            {
                Application.HostPlatform = RuntimePlatform.LinuxPlayer;
                IniFile.Instance.ScreenMode = 0;
                DetectTV.IsTV = false;
                Object.DestroyImmediate(root);
            }
        }
    }
}
