/*
 * First-person view that follows a unit. The TargetUnit setter looks up that unit's POV transform,
 * and each LateUpdate copies that transform's position and rotation onto this camera. Enabling and
 * disabling the component switches the Camera and the POV GUI panel together, and Awake starts it
 * disabled. It also fills the POV unit button from the unit's state.
 */
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace EvteLio.SpaceHulk.CameraSystem
{
	public class POVCamera:MonoBehaviour
	{
		[SerializeField]
		private GameObject povGUIPanel;
		public UILabel NameLabel;
		
		public UnitButton UnitButtonPOV;
		
		public SHUnit TargetUnit {
			set {
				// Only the transform is kept, not the unit; a new unit takes effect at the next
				// LateUpdate.
				targetTransform = UnitManager.GetInstance(value).POVCamera;
			}
		}
		
		public static POVCamera Instance {
			get;
			private set;
		}
		
		Transform targetTransform;
		
		void Awake() {
			Instance = this;
			// Starting disabled keeps the Camera and panel hidden until something enables the
			// component.
			enabled = false;
		}
		
		void OnEnable() {
			GetComponent<Camera>().enabled = true;
			if (povGUIPanel != null) 
				IngameGUIManager.SetActive(povGUIPanel, true);
		}
		
		void OnDisable() {
			GetComponent<Camera>().enabled = false;
			if (povGUIPanel != null)
				IngameGUIManager.SetActive(povGUIPanel, false);
		}
		
		void LateUpdate() {
			// A destroyed Unity object compares equal to null, so losing the target turns the
			// component off, which hides the view through OnDisable.
			if (targetTransform == null || transform == null) {
				enabled = false;
				return;
			}
			transform.position = targetTransform.position;
			transform.rotation = targetTransform.rotation;
		}
		
		protected void OnDestroy()
	    {
	        Instance = null;
	    }
	
		public void UpdateUnitButtonPOVCamera(SHUnit unit) {
			UnitButtonPOV.Icon = unit.GetPlayerUnit().Icon;
			// The async indicator shows whenever the unit's manager holds an AsyncEvent.
			UnitButtonPOV.asyncIndicator.enabled = UnitManager.GetInstance(unit).AsyncEvent != null;
			UnitButtonPOV.carryObjectIndicator.enabled = unit.HasObject();
			// Unconscious units hide the action points; a conscious unit that skips its turn shows
			// 0 instead of PersonalAP.
			if (unit.Conscious) {
				UnitButtonPOV.ShowActionpoints = true;
				if (!unit.SkipTurn) {
					UnitButtonPOV.SetActionPoints(unit.PersonalAP);
				}
				else {
					UnitButtonPOV.SetActionPoints(0);
				}
			}
			else {
				UnitButtonPOV.ShowActionpoints = false;
			}
		}
		
	}
}
