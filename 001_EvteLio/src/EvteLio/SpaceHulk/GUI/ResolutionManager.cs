using System.Collections.Generic;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// The screen modes the player can choose and the switch between them.
    /// </summary>
    public class ResolutionManager
    {
        private static ResolutionManager instance;

        public static ResolutionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResolutionManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Each width and height once, whatever refresh rates the display offers for it.
        /// </summary>
        public List<Resolution> GetPossibleResolutins()
        {
            List<Resolution> result = new List<Resolution>();
            foreach (Resolution res in Screen.resolutions)
            {
                if (!result.Exists(r => r.width == res.width && r.height == res.height))
                {
                    result.Add(res);
                }
            }
            return result;
        }

        public bool IsCurrent(Resolution res)
        {
            return res.width == Screen.width && res.height == Screen.height;
        }

        public bool IsFullScreen()
        {
            return Screen.fullScreen;
        }

        /// <summary>
        /// Switches the mode and tells the callback whether anything changed.
        /// </summary>
        public void UpdateResolution(int width, int height, bool fullScreen, System.Action<bool> callback)
        {
            bool changed = width != Screen.width || height != Screen.height || fullScreen != Screen.fullScreen;
            if (changed)
            {
                Screen.SetResolution(width, height, fullScreen);
            }
            callback(changed);
        }
    }
}
