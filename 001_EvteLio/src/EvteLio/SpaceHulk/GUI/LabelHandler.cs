/*
 * Stacks a set of labels into a vertical column on Start and reports the column's total height.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class LabelHandler : MonoBehaviour 
    {

        [SerializeField]
        private UILabel[] labels;

        [SerializeField]
        private float spaceBetweenRows = 5;

        /// <summary>
        /// Each label goes to x 0 at the running offset, which then drops by that label's scaled
        /// height plus the spacing. Heights 20 and 30 with spacing 5 put the labels at y 0 and -25.
        /// </summary>
        void Start ()
        {
            float offset = 0;
            for (int i = 0; i < labels.Length; i++)
            {
                Vector3 pos = Vector3.zero;
                pos.y = offset;
                labels[i].transform.localPosition = pos;

                offset -= (labels[i].relativeSize.y * labels[i].transform.localScale.y) + spaceBetweenRows;
            }
        }

        /// <summary>
        /// Sums the scaled heights, with spacing only between rows: 20 and 30 give 55, matching the
        /// stacked column, and no labels give 0.
        /// </summary>
        public float GetTextSize()
        {
            float result = 0;
            for (int i = 0; i < labels.Length; i++)
            {
                result += labels[i].relativeSize.y * labels[i].transform.localScale.y +(i>0?spaceBetweenRows:0);
            }
            return result;
        }
    }
}
