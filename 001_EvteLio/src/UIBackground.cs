/*
 * Lays out the editor's screen frame from the current screen size: the top and bottom bars, the
 * corner frame pieces, the right-hand inspector and assets panels, the viewport collider and the
 * main and selection camera rectangles. Awake publishes the instance, and Start caches child
 * objects through Init and then runs one layout pass. Each Rearrange first derives a single anchor
 * x, panelPosition.x, from the two Show flags and panelWidth. Every other piece is then sized or
 * placed relative to that x and to the top and bottom pane heights, so Init must have run before
 * any Rearrange.
 */
using UnityEngine;
using EvteLio.Helpers;
using EvteLio.TXEditor;

public class UIBackground : MonoBehaviour
{
    public UILabel FileInfoText;
    

    public bool ShowInspectorPanel = true;
    public bool ShowAssetsPanel = true;
    public float panelWidth = 300;
    public float topPaneHeight = 35;
    public float bottomPaneHeight = 25;

    private UITiledSprite frameTopPane;
    private UITiledSprite frameBottomPane;
    private UITiledSprite framePanel;
    private UISlicedSprite frameTL;
    private UISlicedSprite frameTR;
    private UISlicedSprite frameBL;
    private UISlicedSprite frameBR;
    private UISlicedSprite infobar;
    private UISlicedSprite fileInfoBar;
    
    private Transform inspectorPanel;
    private UISlicedSprite inspectorPanelFrame;
    private Transform assetsPanel;
    private UISlicedSprite assetsPanelFrame;

    private Transform PanelsAnchor;
    private UITransform bottomAnchor;
    private Transform logo;

    private BoxCollider viewportColliderCollider;
    private ViewportCollider viewportCollider;

    public EvteLio.TXEditor.Events.NoParams OnRearrange = delegate { };


    /// <summary>
    /// Set in Awake and cleared in OnDestroy; a later instance's Awake replaces it.
    /// </summary>
    public static UIBackground Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Subscribing here makes every screen-size change detected by the framework manager lay
        // the frame out again.
        UIFrameworkManager.Instance.OnRearrange += Rearrange;
        Init();
        Rearrange();
    }

    public void Init()
    {
        // Lookups go by child name, so the names here must match the scene hierarchy exactly.
        Transform BackgroundFrame = TransformHelper.FindChildRecursively(transform, "BackgroundFrame");
        frameTopPane = TransformHelper.FindChildRecursively(BackgroundFrame, "TopPane").GetComponent<UITiledSprite>();
        frameBottomPane = TransformHelper.FindChildRecursively(BackgroundFrame, "BottomPane").GetComponent<UITiledSprite>();
        framePanel = TransformHelper.FindChildRecursively(BackgroundFrame, "PanelBack").GetComponent<UITiledSprite>();
        frameTL = TransformHelper.FindChildRecursively(BackgroundFrame, "TL").GetComponent<UISlicedSprite>();
        frameTR = TransformHelper.FindChildRecursively(BackgroundFrame, "TR").GetComponent<UISlicedSprite>();
        frameBL = TransformHelper.FindChildRecursively(BackgroundFrame, "BL").GetComponent<UISlicedSprite>();
        frameBR = TransformHelper.FindChildRecursively(BackgroundFrame, "BR").GetComponent<UISlicedSprite>();
        infobar = TransformHelper.FindChildRecursively(BackgroundFrame, "Infobar").GetComponent<UISlicedSprite>();
        fileInfoBar = TransformHelper.FindChildRecursively(BackgroundFrame, "FileInfo").GetComponent<UISlicedSprite>();
        logo = TransformHelper.FindChildRecursively(BackgroundFrame, "Logo");

        Transform normalUIPanel = TransformHelper.FindChildRecursively(transform, "Normal UI");
        PanelsAnchor = TransformHelper.FindChildRecursively(normalUIPanel, "PanelsAnchor");
        inspectorPanel = TransformHelper.FindChildRecursively(normalUIPanel, "Inspector Panel");
        inspectorPanelFrame = inspectorPanel.FindChild("frame").GetComponent<UISlicedSprite>();
        assetsPanel = TransformHelper.FindChildRecursively(normalUIPanel, "Assets Panel");
        assetsPanelFrame = assetsPanel.FindChild("frame").GetComponent<UISlicedSprite>();
        bottomAnchor = TransformHelper.FindChildRecursively(normalUIPanel, "BottomAnchor").GetComponent<UITransform>();

        // This search starts at this object's root with a path-style name, not at BackgroundFrame
        // like the lookups above.
        viewportCollider = TransformHelper.FindChildRecursively(transform, "TopLeft/BackgroundFrame/ViewportCollider").GetComponent<ViewportCollider>();
        viewportColliderCollider = viewportCollider.GetComponent<Collider>() as BoxCollider;
    }

    public void Rearrange()
    {
        // Reads the size the framework manager last stored, so UIFrameworkManager.Instance must
        // already exist.
        Rearrange(UIFrameworkManager.Instance.ScreenSize);
    }

    public void Rearrange(Vector2 screenSize)
    {
        Vector3 panelPosition = PanelsAnchor.localPosition;
        // When neither panel is shown, the anchor sits 40 px left of the right edge; for example,
        // a width of 1280 gives 1240.
        panelPosition.x = screenSize.x-40;

        if (ShowInspectorPanel)
        {
            NGUITools.SetActive(inspectorPanel.gameObject, true);
            if (ShowAssetsPanel)
            {
                NGUITools.SetActive(assetsPanel.gameObject, true);
                // With both panels shown and panelWidth 300 on a 1280 wide screen, the anchor is
                // at 1280 - 600 - 5 = 675. The inspector sits one panel width plus 4 px right of
                // the anchor, leaving the first column for the assets panel.
                panelPosition.x = screenSize.x - panelWidth * 2 - 5;
                inspectorPanel.localPosition = new Vector3(panelWidth + 4, -topPaneHeight, 0);
                // Panel frames fill the height below the top pane minus 1 px; a height of 720 with
                // topPaneHeight 35 gives 684.
                assetsPanelFrame.transform.localScale = new Vector3(panelWidth, screenSize.y - topPaneHeight - 1, 1);
            }
            else
            {
                NGUITools.SetActive(assetsPanel.gameObject, false);
                // With only one panel, the anchor is at 1280 - 300 - 3 = 977, and the panel starts
                // 2 px right of it.
                panelPosition.x = screenSize.x - panelWidth - 3;
                inspectorPanel.localPosition = new Vector3(2, -topPaneHeight, 0);
            }
            inspectorPanelFrame.transform.localScale = new Vector3(panelWidth, screenSize.y - topPaneHeight - 1, 1);
        }
        else if (ShowAssetsPanel)
        {
            NGUITools.SetActive(inspectorPanel.gameObject, false);
            NGUITools.SetActive(assetsPanel.gameObject, true);
            panelPosition.x = screenSize.x - panelWidth - 3;
            assetsPanel.localPosition = new Vector3(2, -topPaneHeight, 0);
            assetsPanelFrame.transform.localScale = new Vector3(panelWidth, screenSize.y - topPaneHeight - 1, 1);
        }
        else {
            NGUITools.SetActive(inspectorPanel.gameObject, false);
            NGUITools.SetActive(assetsPanel.gameObject, false);
        }

        // The top-left piece spans from x 0 to 100 px before the anchor, and the top-right piece
        // is the 100 px strip just before the anchor. With anchor 675 and height 720, that gives a
        // width of 575 and a height of 720 - 100 - 35 - 25 = 560.
        frameTL.transform.localPosition = new Vector3(0, -topPaneHeight, 0);
        frameTL.transform.localScale = new Vector3((panelPosition.x) - 100, screenSize.y - 100 - topPaneHeight - bottomPaneHeight, 1);
        frameTR.transform.localPosition = new Vector3((panelPosition.x) - 100, -topPaneHeight, 0);
        frameTR.transform.localScale = new Vector3(100, screenSize.y - 100 - topPaneHeight - bottomPaneHeight, 1);
        // The top bar is 300 px wider than the screen, so it always reaches past the right edge.
        frameTopPane.transform.localScale = new Vector3(screenSize.x + 300, topPaneHeight, 1);

        // The panel backdrop fills from the anchor to the right edge; for example, 1280 - 675 =
        // 605 wide and 720 - 60 = 660 tall.
        framePanel.transform.localPosition = new Vector3(panelPosition.x, -topPaneHeight, 0);
        framePanel.transform.localScale = new Vector3(screenSize.x - panelPosition.x, screenSize.y - topPaneHeight - bottomPaneHeight, 1);

        // Y runs negative downward, so the bottom bar's top is at 25 - 720 = -695, and these 100
        // px tall corners are placed with their top at -595.
        frameBL.transform.localPosition = new Vector3(0, bottomPaneHeight+100-screenSize.y, 0);
        frameBL.transform.localScale = new Vector3(panelPosition.x - 100, 100, 1);
        frameBR.transform.localPosition = new Vector3(panelPosition.x - 100, bottomPaneHeight + 100 - screenSize.y, 0);

        frameBottomPane.transform.localPosition = new Vector3(0, bottomPaneHeight - screenSize.y, 0);
        frameBottomPane.transform.localScale = new Vector3(screenSize.x + 300, bottomPaneHeight + 300, 1);

        // The info bar runs from x 2 to 233 px before the anchor, and the file info bar starts 3
        // px after that.
        infobar.transform.localPosition = new Vector3(2, bottomPaneHeight - screenSize.y, 0);
        infobar.transform.localScale = new Vector3(panelPosition.x - 233, bottomPaneHeight-1, 1);

        fileInfoBar.transform.localPosition = new Vector3(panelPosition.x - 230, bottomPaneHeight - screenSize.y, 0);

        FileInfoText.transform.localPosition = new Vector3(panelPosition.x - 225, 23, 0);

        logo.localPosition = new Vector3(panelPosition.x - 193, bottomPaneHeight + 50 - screenSize.y, 0);

        // Writing PositionY raises the UITransform change events, so any elements linked to the
        // bottom anchor follow it.
        PanelsAnchor.localPosition = panelPosition;
        bottomAnchor.PositionY = -screenSize.y;

        // The collider covers the visible viewport: 3 px narrower than the anchor x, and the
        // height between the panes plus 2. Its centre is offset by half the size, so its top-left
        // corner lands at (2, -topPaneHeight).
        viewportColliderCollider.size = new Vector3(panelPosition.x-3, screenSize.y - bottomPaneHeight - topPaneHeight + 2, 0);
        viewportColliderCollider.center = new Vector3(viewportColliderCollider.size.x / 2 + 2, -viewportColliderCollider.size.y / 2 - topPaneHeight, 0);
        // Needed after resizing the box so the viewport collider picks up the new bounds.
        viewportCollider.UpdateBounds();

        // Both cameras get the same pixel rectangle, sized like the viewport collider, so
        // selection picking lines up with the rendered view.
        Camera.main.pixelRect = new Rect(2, topPaneHeight - 10, viewportColliderCollider.size.x, viewportColliderCollider.size.y);
        Camera SelectionCam = TransformHelper.FindChildRecursively(Camera.main.transform, "SelectionCam").GetComponent<Camera>();
        SelectionCam.pixelRect = new Rect(2, topPaneHeight - 10, viewportColliderCollider.size.x, viewportColliderCollider.size.y);
    }

    /// <summary>
    /// Clearing the static reference keeps later code from using a destroyed object through
    /// Instance.
    /// </summary>
    protected void OnDestroy()
    {
        Instance = null;
    }
}
