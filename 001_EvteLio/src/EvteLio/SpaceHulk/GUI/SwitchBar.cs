using System;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// Shows one of a list of options, stepped with its arrow buttons. HasChanged records a step
    /// by the player until ResetHasChanged; setting the index from code does not count.
    /// </summary>
    public class SwitchBar : MonoBehaviour
    {
        [SerializeField]
        private UILabel label;
        [SerializeField]
        private ForwardEvent onChange;

        private string[] options = new string[0];
        private int currentIndex;

        public bool HasChanged { get; private set; }

        public void SetOptions(string[] options, int index)
        {
            this.options = options;
            SetCurrentIndex(index);
        }

        /// <summary>
        /// Selects the option with the given text, or the first one when no option has it.
        /// </summary>
        public void SetOptions(string[] options, string selected)
        {
            SetOptions(options, Math.Max(0, Array.IndexOf(options, selected)));
        }

        public int GetCurrentIndex()
        {
            return currentIndex;
        }

        public void SetCurrentIndex(int index)
        {
            currentIndex = Mathf.Clamp(index, 0, Math.Max(0, options.Length - 1));
            if (label != null && options.Length > 0)
            {
                label.text = options[currentIndex];
            }
        }

        public string GetText()
        {
            return options[currentIndex];
        }

        public void ResetHasChanged()
        {
            HasChanged = false;
        }

        /// <summary>
        /// The left arrow button's handler.
        /// </summary>
        private void Previous(MonoBehaviour sender)
        {
            Step(-1);
        }

        /// <summary>
        /// The right arrow button's handler.
        /// </summary>
        private void Next(MonoBehaviour sender)
        {
            Step(1);
        }

        private void Step(int direction)
        {
            int index = Mathf.Clamp(currentIndex + direction, 0, options.Length - 1);
            if (index == currentIndex)
            {
                return;
            }
            SetCurrentIndex(index);
            HasChanged = true;
            if (onChange != null)
            {
                onChange.Execute(this);
            }
        }
    }
}
