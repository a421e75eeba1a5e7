/*
 * Turns pointer input on the strategic map into GUI button clicks, unit selection, camera pans and
 * zoom steps, only while the game is in the UserInput state. A press over a StrategicView button
 * hovers it and fires it on release if the pointer is still over it. A press anywhere else is a
 * tap, or becomes a drag once it moves past DistanceToDrag pixels, and a drag pans the strategic
 * camera each frame. A tap projects the pointer onto the ground and raycasts upward to select a
 * unit or hand a marker to the scene UI; otherwise it pans the overview camera. Zoom steps cycle
 * through three fixed camera heights.
 */
using UnityEngine;

public class MapControllerWiiU : MonoBehaviour
{
    /// <summary>
    /// Local Y positions of the strategic camera for zoom levels 1, 2 and 3.
    /// </summary>
    private const int zoomX1 = 45;
    private const int zoomX2 = 30;
    private const int zoomX3 = 20;

    private const string spriteNameZoomX1 = "X1Button";
    private const string spriteNameZoomX2 = "X2Button";
    private const string spriteNameZoomX3 = "X3Button";

    /// <summary>
    /// Distance in screen pixels the pointer must move from the press point before a tap turns into
    /// a drag.
    /// </summary>
    public float DistanceToDrag = 12;
    private Vector3 startTouchPosition = Vector3.zero;
    private Vector3 panLastFrame = Vector3.zero;
    /// <summary>
    /// Starts at 3 so that the MakeZoom call in Start wraps it to level 1.
    /// </summary>
    private int currentZoomLevel = 3;

    public UISlicedSprite ZoomIcon;
    public ControlWiiUUnitPanel ControlPanel, ControlPanelGS;

    StrategicCamera strategicCamera;
    /// <summary>
    /// The button under the pointer when the press began, or null; a tap on it fires only if the
    /// release lands on the same button.
    /// </summary>
    EvteLio.SpaceHulk.GUI.Button currentButton;

    void Start(){   
        this.strategicCamera = CameraManager.Instance.StrategicCamera;
        MakeZoom();
    }

    enum TouchState
    {
        None = 0,
        Touch = 1,
        Drag = 2
    }

    /// <summary>
    /// None between presses, Touch after a press, and Drag once the pointer has moved far enough
    /// with no button under it.
    /// </summary>
    private TouchState currentTouchState = TouchState.None;

    void Update()
    {        
        if (StateManager.State != GameStates.UserInput)
            return;

        //Always check for button clicks!
        if (Input.GetMouseButtonUp(0))
        {
            // Only a release that ends a tap acts; ending a drag just resets the state, so panning
            // never selects or clicks anything.
            if (currentTouchState == TouchState.Touch)
            {
                if (currentButton == null)
                    Touch();
                else
                {
                    currentButton.OnHover(false);
                    // Raycasting again on release cancels the click when the pointer has slid off
                    // the button or the button is inactive.
                    if (currentButton == CheckOverButton() && !currentButton.Inactive)
                        currentButton.ExecuteOnReleased();
                }
            }
            currentTouchState = TouchState.None;
        }
        if (Input.GetMouseButtonDown(0))
        {
            startTouchPosition = Input.mousePosition;
            currentTouchState = TouchState.Touch;
            // Buttons are detected only at press time; moving onto a button later does not make it
            // current.
            currentButton = CheckOverButton();
            if (currentButton != null)
                currentButton.OnHover(true);
        }     
       
        if (currentButton == null)
        {
            if (currentTouchState == TouchState.Touch)
            {
                float distance = Vector3.Distance(startTouchPosition, Input.mousePosition);
                // Example: with the press at (100,100) and the pointer now at (110,110), the
                // distance is about 14.1, which exceeds 12, so dragging starts.
                if (distance > DistanceToDrag)
                {
                    currentTouchState = TouchState.Drag;
                    // Starting from the press point makes the first drag frame pan by the full
                    // movement so far, which is (-10,-10) in the example above.
                    panLastFrame = startTouchPosition;
                }
            }
        
            if (currentTouchState == TouchState.Drag)
                Drag();
            
        }
    }    

    private void Drag()
    {
        // The pan is the offset from the current pointer back to the last one; the Vector3 result
        // converts to Vector2 by dropping z.
        Vector2 pan = panLastFrame - Input.mousePosition;
        panLastFrame = Input.mousePosition;
        if (pan != Vector2.zero)
            strategicCamera.Pan(pan, true);
    }

    private void Touch()
    {
        // Only hits on the unit, radar blip and scene UI layers count.
        int layerMask = 1 << LayerMask.NameToLayer("unitsLayer") | 1 << LayerMask.NameToLayer("RadarBlipLayer") | 1 << LayerMask.NameToLayer("SceneUI");             
        // Ray length is the distance between the camera's near and far clip planes.
        float farClipAux = this.strategicCamera.Camera.farClipPlane - this.strategicCamera.Camera.nearClipPlane;
        RaycastHit hit;
        Vector3 pos = GetContactPointWithGround();        
        // The ray starts below the tapped ground point and is cast straight up, so it finds
        // objects standing on that spot whatever the camera angle.
        pos.y = -10f;
        // During an unfinished turn of a GS unit, a tap only pans the overview camera and selects
        // nothing.
        if( ActionManager.Instance.IsUnfinishedGSUnitTurn() ) 
        {
            CameraManager.Instance.OverviewCamera.PanTo( pos, false );
            return;   
        }             
        if (Physics.Raycast(pos, Vector3.up, out hit, farClipAux, layerMask))
        {            
            UnitManager unit = hit.transform.gameObject.GetComponent<UnitManager>();

            if (unit != null)
            {
                // Units of the current player's faction are selected through ActionManager; other
                // units just pan the camera.
                if (unit.Unit.Faction == GarroTix.NetworkedCombatSystem.Combat.TurnController.GetCurrentPlayer().Faction)
                {
                    ActionManager.Instance.PerformAction(new GarroTix.NetworkedCombatSystem.GameActions.SelectUnitAction(unit.Unit));
                }
                else
                {
                    CameraManager.Instance.OverviewCamera.PanTo( pos, false );
                }                        
            }
            else if (hit.transform.gameObject.name.Contains("lurk_") && GarroTix.NetworkedCombatSystem.Combat.TurnController.GetCurrentPlayer().Faction == GarroTix.NetworkedCombatSystem.UnitFaction.Faction2)
            {
                // Reached only for objects whose name contains lurk_ while Faction2 is playing;
                // when the scene UI does not handle the click, the camera pans instead.
                if (!GameInputHelper.Instance.HandleClickedSceneUI(0, TileClickType.Click, hit.transform.gameObject))
                    CameraManager.Instance.OverviewCamera.PanTo( pos, false );
            }
            else
            {
                CameraManager.Instance.OverviewCamera.PanTo( pos, false );
            }
        }
        else
        {
            CameraManager.Instance.OverviewCamera.PanTo( pos, false );
        }
    }

    /// <summary>
    /// Dispatches on the sender's GameObject name; any other name is ignored, as is any click
    /// outside UserInput.
    /// </summary>
    private void onButtonClicked(MonoBehaviour sender)
    {
        if (StateManager.State != GameStates.UserInput)
            return;
        
        if (sender.name == "ZoomButton")
        {
            MakeZoom();
        }
        else if (sender.name == "FocusButton")
        {
            FocusUnit();
        }
        else if (sender.name == "ShowActionPanel")
        {
            // Faction1 uses ControlPanel, and every other faction uses ControlPanelGS.
            if (GarroTix.NetworkedCombatSystem.SHTurnController.Instance.GetCurrentPlayer().Faction == GarroTix.NetworkedCombatSystem.UnitFaction.Faction1)
            {
                ControlPanel.ToogleActionPanel();
            }
            else
            {
                ControlPanelGS.ToogleActionPanel();
            }            
        }
    }
    
    private EvteLio.SpaceHulk.GUI.Button CheckOverButton()
    {             
        EvteLio.SpaceHulk.GUI.Button button = null;
        // Only colliders on the StrategicView layer are tested, along the ray from the camera
        // through the pointer.
        int layerMask = 1 << LayerMask.NameToLayer("StrategicView");
        float farClipAux = this.strategicCamera.Camera.farClipPlane - this.strategicCamera.Camera.nearClipPlane;
        Ray ray = this.strategicCamera.Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, farClipAux, layerMask))
        {
            button = hit.transform.gameObject.GetComponent<EvteLio.SpaceHulk.GUI.Button>();
        }
        return button;
    }

    private void MakeZoom()
    {
        // Cycles 1, 2, 3, 1: from level 3 the increment gives 4, which wraps to 1, showing
        // X1Button and setting y to 45.
        currentZoomLevel++;
        if (currentZoomLevel > 3)
        {
            currentZoomLevel = 1;
        }
        // Only y changes; the x and z of the camera's local position are kept.
        Vector3 newPos = CameraManager.Instance.StrategicCamera.gameObject.transform.localPosition;
        switch (currentZoomLevel)
        {
            case 1:
                ZoomIcon.spriteName = spriteNameZoomX1;
                newPos.y = zoomX1;                
                break;
            case 2:
                ZoomIcon.spriteName = spriteNameZoomX2;
                newPos.y = zoomX2;                                  
                break;
            case 3:
                ZoomIcon.spriteName = spriteNameZoomX3;
                newPos.y = zoomX3;                                                    
                break;
        }
        CameraManager.Instance.StrategicCamera.gameObject.transform.localPosition = newPos;
        
    }

    private void FocusUnit()
    {
        GarroTix.NetworkedCombatSystem.Model.SHUnit selectedUnit = GarroTix.NetworkedCombatSystem.SHTurnController.Instance.GetCurrentUnit();

        // When SafeTileId is -1, the camera focuses on the tile of the unit's LurkPlace instead.
        if (selectedUnit.SafeTileId == -1)
        {
            CameraManager.Instance.StrategicCamera.PanTo(GameManager.Instance.Grid.GetTile(selectedUnit.LurkPlace.Entity.TileId).GetObjectPosition(), false);
        }
        else
        {
            CameraManager.Instance.StrategicCamera.PanTo(GameManager.Instance.Grid.GetTile(selectedUnit.SafeTileId).GetObjectPosition(), false);
        }
    }

    //Find contact point beetween vector and ground then returns this     
    private Vector3 GetContactPointWithGround()
    {
        Ray ray = strategicCamera.Camera.ScreenPointToRay(Input.mousePosition);
        // y is left at 0, the height of the ground plane.
        Vector3 contactPoint = Vector3.zero;
        // Intersects the pointer ray with the plane y = 0: t = origin.y / direction.y, and origin
        // - t*direction lies on that plane. Example: origin (0,20,0) and direction (0,-0.8,0.6)
        // give t = -25, so x = 0 and z = 15.
        float height = ray.origin.y / ray.direction.y;         
        contactPoint.x = ray.origin.x - height * ray.direction.x;        
        contactPoint.z = ray.origin.z - height * ray.direction.z;      
        return contactPoint;
    }
}
