/*
 * Binds a GameObject's active state to the Enabled value of a named entity under the mission
 * level. On Awake it finds or creates that entity and applies the current value when the entity
 * already existed. It then hooks the setter so every later write shows or hides the object.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;
namespace EvteLio.MissionControlSystem
{
    /// <summary>
    /// Represents a game object that can be scripted.
    /// </summary>
    public class GameObjectEntityComponent : MonoBehaviour
    {
        [SerializeField]
        string entityName;

        [SerializeField]
        GameObject rootObject;

        public string ID
        {
            get;
            set;
        }

        private Entity rootEntity;

        private void Awake()
        {
            // With no root object assigned, the component's own GameObject is the one shown and
            // hidden.
            if (rootObject == null)
            {
                rootObject = this.gameObject;
            }

            rootEntity = (Entity)MissionControlManager.Instance.Level.GetChild(entityName);

            EntityValue en;
            if (rootEntity == null)
            {
                // The created entity gets no initial active state here; the object keeps whatever
                // state it had until the first write.
                rootEntity = new Entity(entityName);
                en = new EntityValue("Enabled");

                MissionControlManager.Instance.Level.AddChild(rootEntity);
                rootEntity.AddChild(en);

                Debugger.LogInfo(6, "GameObjectEntityComponent could not find entity named Level." + entityName + ". One has been created but will not serialize properly!");
            }
            else
            {
                en = (EntityValue)rootEntity.GetChild("Enabled");
                en.IsSerializable = true;

                if (Mathf.Approximately(en.Value, 0.0f))
                {
                    IngameGUIManager.SetActive(rootObject, false);
                }
                else
                {
                    IngameGUIManager.SetActive(rootObject, true);
                }
            }

            en.CustomValueSet = delegate(EntityValue sender, float value)
            {
                // Values approximately zero hide the object; any other value, including negatives,
                // shows it.
                if (Mathf.Approximately(value, 0.0f))
                {
                    IngameGUIManager.SetActive(rootObject, false);
                }
                else
                {
                    IngameGUIManager.SetActive(rootObject, true);
                }

                return value;
            };
        }
    }
}
