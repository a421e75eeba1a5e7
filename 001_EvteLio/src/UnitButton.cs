/*
 * A unit button that adds action-point pips and several indicator sprites. It can also swap its
 * icon for HideSpriteName while world-space GUI is hidden.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class UnitButton : Button
{
    public UISprite[] apSprites;
    public UISprite extraTurn;
    public UISprite asyncIndicator;
    public UISprite carryObjectIndicator;

    public string HideSpriteName = string.Empty;

    private string spriteName = string.Empty;

    public void SetActionPoints(int count)
    {
        // Enables the first count pips and disables the rest; count 2 with four sprites shows two,
        // and any count above the length shows all.
        for (int i = 0; i < apSprites.Length; i++)
        {
            if (i < count)
            {
                apSprites[i].enabled = true;
            }
            else
            {
                apSprites[i].enabled = false;
            }
        }
    }

    public bool ShowActionpoints
    {
        set 
        {
            for (int i = 0; i < apSprites.Length; i++)
            {
                apSprites[i].enabled = value;
            }
        }
    }

    public override string Icon
    {
        get
        {
            return spriteName;
        }

        set
        {
            // The name is kept so LateUpdate can restore it after a swap.
            spriteName = value;
            icon.spriteName = spriteName;
        }
    }

    protected override void LateUpdate()
    {
        // With no hide sprite the icon is left alone; otherwise it follows GUIFromWorldspaceHidden
        // every frame.
        if (HideSpriteName != string.Empty)
        {
            if (!IngameGUIManager.Instance.GUIFromWorldspaceHidden)
            {
                icon.spriteName = spriteName;
            }
            else
            {
                icon.spriteName = HideSpriteName;
            }
        }
        base.LateUpdate();
    }
}
