/*
 * Base class for a player camera that pans, rotates and zooms a container transform over the
 * ground plane y = 0. RotateTo and PanTo record target rotation and position; only PanTo's
 * immediate path moves the container here. Rotation changes also update HideRendererManager with
 * the new facing. CalcPan turns a mouse delta into a new container position, and ClampWithinBounds
 * keeps positions inside the Bounds rectangle.
 */
using UnityEngine;
public abstract class BaseCamera : MonoBehaviour
{
    public Transform Container;
    protected Camera myCamera;
    public Rect Bounds;

    public float PanSpeed = 1f;
    public float RotationSpeed = 4f;
    public float ZoomSpeed = 6f;

    protected bool rotateImmediately = false;
    protected bool zoomImmediately;
    protected bool rotationDone = false;
    /// <summary>
    /// The ground plane at world y = 0 is what CalcPan raycasts against.
    /// </summary>
    protected Plane ground = new Plane( Vector3.up, Vector3.zero );
    /// <summary>
    /// The targets below are set by RotateTo and PanTo; only PanTo's immediate path moves the
    /// container directly.
    /// </summary>
    protected Vector3 targetPanPosition = Vector3.zero;
    protected Quaternion targetRotation = Quaternion.identity;
    protected Vector3 targetZoom = Vector3.zero;

    public void RotateTo( float yAngle, bool doImmediately )
    {
        HideRendererManager.Instance.ShowAll();
        rotateImmediately = doImmediately;
        targetRotation = Quaternion.Euler( 0f, yAngle, 0f );

        // This must follow the targetRotation assignment, because GetFacing reads the new target.
        HideRendererManager.Instance.SetFacing(GetFacing());
        rotationDone = false;
    }

    public void Rotate( float deltaAngle, bool doImmediately )
    {
        // The delta adds to the target, not the current rotation, so repeated calls accumulate: a
        // target of 90 plus 45 gives 135 even mid-turn.
        RotateTo( targetRotation.eulerAngles.y + deltaAngle, doImmediately );
    }

    public float RotationTargetY
    {
        get
        {
            return targetRotation.eulerAngles.y;
        }
    }

    public void PanTo( Vector3 absolutePosition, bool doImmediately )
    {
        // The position is flattened to the ground before clamping, so callers may pass any height.
        absolutePosition.y = 0;
        absolutePosition = ClampWithinBounds( absolutePosition );

        if ( doImmediately == false )
        {
            targetPanPosition = absolutePosition;
        }
        else
        {
            //Move the container first!
            Container.transform.position = targetPanPosition = absolutePosition;
        }
    }

    public int GetFacing()
    {
        // which of the eight compass directions are we facing?
        float camYRot = targetRotation.eulerAngles.y;
        // The 22.5 offset centres each 45-degree sector on a compass direction. For example, a yaw
        // of 350 gives 372.5/45 = 8.27, which floors to 8, and 8 % 8 = 0; a yaw of 100 gives 2.72,
        // which floors to 2.
        camYRot += 22.5f;

        return Mathf.FloorToInt(camYRot / 45) % 8;
    }

    public virtual CameraType CamType
    {
        get;
        protected set;
    }

    public virtual bool IsActive
    {
        get
        {
            // With no camera assigned, the camera counts as inactive and setting the value is
            // ignored.
            if (myCamera == null)
            {
                return false;
            }

            return myCamera.enabled;
        }

        set
        {
            if (myCamera == null)
            {
                return;
            }

            myCamera.enabled = value;
        }
    }

    public Camera Camera
    {
        get
        {
            if (myCamera == null)
            {
                Debug.LogError("Cameratype " + CamType + "'s UnityCamera is null");
                return null;
            }

            return myCamera;
        }
    }

    /// <summary>
    /// While PanButton is held, it projects the cursor and the cursor plus delta onto the ground
    /// and shifts the position by the difference between the two hits, so the ground under the
    /// cursor follows the mouse.
    /// </summary>
    protected Vector3 CalcPan( Vector2 moveDelta )
    {
        Vector3 containerPosition = Container.transform.position;

        Ray ray = myCamera.ScreenPointToRay( Input.mousePosition );
        float d = 100;
        // useNewSystem is always true, so only PanButton decides the branch.
        bool useNewSystem = true;
        if (useNewSystem && Input.GetButton("PanButton"))
        {
            if ( ground.Raycast( ray, out d ) )
            {
                Vector3 hitPoint = ray.GetPoint( d );

                ray = myCamera.ScreenPointToRay( Input.mousePosition + new Vector3( moveDelta.x, moveDelta.y, 0 ) );
                if (ground.Raycast( ray, out d ))
                {
                    Vector3 hitPoint1 = ray.GetPoint( d );

                    hitPoint1 = hitPoint1 - hitPoint;
                    containerPosition += hitPoint1;
                }
                else
                {
                    Debug.Log( "no hit before!!" );
                }
            }
        }
        else
        {

            Debug.LogWarning( "Please adjust the MaxVerticalRotation to prevent using the alternative panning system" );
            // Unlike the other branch, this one moves the container itself before returning its
            // flattened local position.
            Container.Translate( moveDelta.x, 0, moveDelta.y, Space.Self );
            containerPosition = Container.localPosition;
            containerPosition.y = 0;
        }

        return containerPosition;
    }

    public abstract void SetStartPosition( Vector3 position );
    public abstract void SetStartRotation( float cameraTiltDegrees, float containerYRot );
    public abstract void Zoom( float aValue, bool doImmediately );
    public abstract void Pan( Vector2 moveDelta, bool doImmediately );
    
    /// <summary>
    /// The Rect's x maps to world x and its y maps to world z. With x from 0 to 10 and y from 0 to
    /// 20, (12,0,-3) becomes (10,0,0).
    /// </summary>
    protected Vector3 ClampWithinBounds( Vector3 position )
    {
        if (position.x > Bounds.xMax)
        {
            position.x = Bounds.xMax;
        }
        if (position.z > Bounds.yMax)
        {
            position.z = Bounds.yMax;
        }
        if (position.x < Bounds.xMin)
        {
            position.x = Bounds.xMin;
        }
        if (position.z < Bounds.yMin)
        {
            position.z = Bounds.yMin;
        }
        return position;
    }

    #region getters and setters
    /// <summary>
    /// Returns the pan target, which can differ from the container's current position.
    /// </summary>
    public Vector3 GetTargetPosition()
    {
        return targetPanPosition;
    }
    #endregion
}
