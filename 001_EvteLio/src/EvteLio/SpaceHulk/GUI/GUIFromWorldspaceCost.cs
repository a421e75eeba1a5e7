/*
 * Extends the world-space marker with action and command point labels plus an icon sprite.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class GUIFromWorldspaceCost : GUIFromWorldspace
    {
        public UILabel apLabel;
        public UILabel cpLabel;
        public UISprite iconSprite;

        public int ActionPoints
        {
            set
            {
                // Every ActionPoints assignment moves the AP label back to x 13, so setting it
                // after CommandPoints undoes the left shift made for a positive command cost.
                apLabel.transform.localPosition = new Vector3(13.0f, 30.0f, 50.0f);
                apLabel.enabled = true;
                apLabel.text = value.ToString();
            }
        }

        public int CommandPoints
        {
            set
            {
                // A positive cost moves the AP label to x -4 and shows the icon and CP label; zero
                // or less only hides them and leaves the AP label where it is.
                if (value > 0)
                {
                    apLabel.transform.localPosition = new Vector3(-4.0f, 30.0f, 50.0f);
                    iconSprite.enabled = true;
                    cpLabel.enabled = true;
                    cpLabel.text = value.ToString();
                }
                else
                {
                    iconSprite.enabled = false;
                    cpLabel.enabled = false;
                }
            }
        }

        public string Icon
        {
            set
            {
                iconSprite.enabled = true;
                iconSprite.spriteName = value;
            }
        }
    }
}
