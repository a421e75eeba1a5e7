/*
 * Stacks the listed objects vertically once, on Awake. Each object keeps its x and z, and its y
 * steps downward from zero.
 */
namespace EvteLio.SpaceHulk.GUI {

    #region using

    using System.Collections.Generic;

    using UnityEngine;

    #endregion

    public class ObjectListSorter : MonoBehaviour {
        #region Fields

        [SerializeField]
        private List<GameObject> objects;

        [SerializeField]
        private float leading = 5.0f;

        [SerializeField]
        private float objectSize = 50.0f;

        #endregion

        #region Methods

        private void Awake() {
            this.Arrange();
        }

        private void Arrange() {
            float posY = 0.0f;

            for (int i = 0; i < this.objects.Count; i++) {
                this.objects[i].transform.localPosition = new Vector3(this.objects[i].transform.localPosition.x, posY, this.objects[i].transform.localPosition.z);
                // Each step is leading plus objectSize. With the defaults of 5 and 50, objects
                // land at y 0, -55, -110 and so on.
                posY -= (this.leading + this.objectSize);
            }
        }

        #endregion
    }
}
