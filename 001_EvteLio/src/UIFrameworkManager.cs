/*
 * Keeps open TXPanels in a list whose end is the front, gives each panel a z depth of -(index *
 * 20) - 100, and keeps one full-screen modal-blocking collider just behind the topmost modal
 * panel. RegisterPanel, UnregisterPanel and BringPanelToFront each rewrite the z of the affected
 * panels and then reposition ModalPreventer. A coroutine polls the screen size once a second and
 * raises OnRearrange when the size changes. ScreenSize is seeded in Awake, so other components can
 * read it from their Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UIFrameworkManager : MonoBehaviour 
{
    public delegate void ScreenSizeChanged();

    public UIAnchor AnchorBL;
    public UIAnchor AnchorB;
    public UIAnchor AnchorBR;
    public UIAnchor AnchorC;
    public UIAnchor AnchorTL;
    public UIAnchor AnchorT;
    public UIAnchor AnchorTR;

    public BoxCollider ModalPreventer;

    /// <summary>
    /// Starts with no subscribers, which is why Rearrange checks it for null.
    /// </summary>
    public ScreenSizeChanged OnRearrange;
    private List<TXPanel> panelList = new List<TXPanel>();

    public Vector2 ScreenSize = Vector2.zero;

    public static UIFrameworkManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
        ScreenSize = new Vector2(ScreenUtils.GetScreenWidth(ScreenType.TV), ScreenUtils.GetScreenHeight(ScreenType.TV));
    }

    void Start()
    {
        StartCoroutine(CheckScreenSize());
        setModalPreventer();
    }

    public void RegisterPanel(TXPanel panel)
    {
        panelList.Add(panel);
        Vector3 pos = panel.transform.localPosition;
        // The first panel gets z -100, the second -120, and so on.
        pos.z = -(panelList.Count - 1) * 20 - 100;
        panel.transform.localPosition = pos;
        setModalPreventer();
    }

    public void UnregisterPanel(TXPanel panel)
    {
        // A panel that isn't in the list gives -1, and RemoveAt then throws
        // ArgumentOutOfRangeException.
        int delInd = panelList.FindIndex(item => item == panel);
        panelList.RemoveAt(delInd);
        // Only the panels after the removed one shift down a slot; the earlier panels keep their
        // z.
        for (int i = delInd; i < panelList.Count; i++)
        {
            Transform trans = panelList[i].transform;
            Vector3 pos = trans.localPosition;
            pos.z = -(i) * 20 - 100;
            trans.localPosition = pos; 
        }
        setModalPreventer();
    }

    public void BringPanelToFront(TXPanel panel)
    {
        int index = panelList.FindIndex(item => item == panel);
        panelList.RemoveAt(index);
        panelList.Add(panel);
        // Renumbers every panel from the old index to the end, including the moved one. For
        // example, bringing index 0 of three panels to the front rewrites all three to -100, -120
        // and -140.
        for (int i = index; i < panelList.Count; i++)
        {
            Transform trans = panelList[i].transform;
            Vector3 pos = trans.localPosition;
            pos.z = -(i) * 20 - 100;
            trans.localPosition = pos;
        }
        setModalPreventer();
    }

    private void setModalPreventer()
    {
        ModalPreventer.size = new Vector3(ScreenSize.x, ScreenSize.y, 0);
        // Scanning from the end finds the frontmost modal panel. The blocker goes 1.5 units behind
        // it, which is within the 20 unit gap, so it covers every panel behind the modal one.
        for (int i = panelList.Count - 1; i >= 0; i--)
        {
            if (panelList[i].Modal)
            {
                ModalPreventer.transform.localPosition = new Vector3(0, 0, panelList[i].transform.localPosition.z + 1.5f);
                ModalPreventer.enabled = true;
                return;
            }
        }
        ModalPreventer.enabled = false;
    }

    IEnumerator CheckScreenSize()
    {
        while (true)
        {
            Vector2 screenSize = new Vector2(ScreenUtils.GetScreenWidth(ScreenType.TV), ScreenUtils.GetScreenHeight(ScreenType.TV));
            // On a change, the modal blocker is resized before the listeners rearrange.
            if (ScreenSize != screenSize)
            {
                ScreenSize = screenSize;
                setModalPreventer();
                Rearrange();
            }
            yield return new WaitForSeconds(1);
        }
    }
    

    private void Rearrange()
    {
        Debug.Log("Screen Rearrange");
        if (OnRearrange != null)
        {
            OnRearrange();
        }
    }

    protected void OnDestroy()
    {
        Instance = null;
    }
}
