/*
 * Relays press and release on its object to assignable callbacks, and exposes the last awakened
 * instance through Instance, which is cleared when an instance is destroyed.
 */
using UnityEngine;

public class ModalPreventer : MonoBehaviour
{
    public delegate void mouseEvent();
 
   public mouseEvent OnMouseUp = delegate() {};
   public mouseEvent OnMouseDown = delegate(){};
 
   public static ModalPreventer Instance { get; private set; }
 
   void Awake()
   {
       Instance = this;
   }
 
   void OnPress(bool isDown)
   {
       if (isDown)
           OnMouseDown();
       else
           OnMouseUp();
   }
 
   protected void OnDestroy()
   {
       Instance = null;
   }
}
