/*
 * Shows a window of up to MaxLinesShown strings from a list in a label. It scrolls by the up and
 * down buttons, or by holding Square and tilting the left stick. LineIndex is the scroll offset;
 * every input path changes it and then calls Redraw, which rebuilds the label text and sets each
 * button's Inactive state. ReverseList reads the list from its end and stacks those lines upward
 * from the bottom of the label. Start takes the pad singleton and resets the offset to zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class ScrollView : MonoBehaviour
    {
        [SerializeField]
        private UILabel uiLabel;
        [SerializeField]
        private List<string> lines;
        [SerializeField]
        private Button upButton;
        [SerializeField]
        private Button downButton;
        private GamepadController pad;
        private float scrollUpTimer;
        private float scrollDownTimer;

        // Use this for initialization
        void Start()
        {
            pad = GamepadController.Instance;
            LineIndex = 0;
            Redraw();
        }

        [SerializeField]
        private bool _reverseList;
        public bool ReverseList
        {
            get
            {
                return _reverseList;
            }
            set
            {
                _reverseList = value;
            }
        }

        private int _lineIndex;
        public int LineIndex
        {
            get
            {
                return _lineIndex;
            }
            set
            {
                _lineIndex = value;
            }
        }

        private int _maxLinesShown = 9;
        public int MaxLinesShown
        {
            get
            {
                return _maxLinesShown;
            }
            set
            {
                _maxLinesShown = value;
            }
        }

        /// <summary>
        /// Stores the given list reference; Redraw must be called to show the new lines.
        /// </summary>
        public void SetLines(List<string> lines)
        {
            this.lines = lines;
        }

        public void Redraw()
        {
            // The down button is inactive at offset zero.
            if (LineIndex == 0)
            {
                downButton.Inactive = true;
            }
            else
            {
                downButton.Inactive = false;
            }

            string show = string.Empty;
            for (int i = 0; i < _maxLinesShown; i++)
            {
                int index = LineIndex + i;
                if (ReverseList)
                {
                    // In reverse mode offset 0 maps to the last element; with 5 lines, LineIndex 1
                    // and i 0 give index 3.
                    index = lines.Count - index - 1;
                }
                // Indices past either end are skipped, so a short list or a far offset yields
                // fewer lines.
                if (index < lines.Count && index > -1)
                {
                    if (ReverseList)
                    {
                        // Reversed lines are prepended, so the first item collected ends up at the
                        // bottom of the label.
                        show = lines[index] + "\n" + show;

                    }
                    else
                    {
                        show = show + "\n" + lines[index];
                    }
                }
            }

            // Removes the separator newline: forward mode drops the leading newline; reversed mode
            // drops the trailing newline.
            var removeIndex = show.LastIndexOf("\n");
            if (!ReverseList && show.StartsWith("\n"))
            {
                show = show.Substring(1);
            }
            else if (removeIndex > 0)
            {
                show = show.Substring(0, removeIndex);
            }
            uiLabel.text = show;

            float visibleHeight = uiLabel.transform.localScale.y * uiLabel.relativeSize.y;

            // The up button is active only when the label is taller than 108 units and lines
            // remain beyond the window; with 12 lines and 9 shown, offsets 0 to 2 leave it active.
            if (visibleHeight > 108 && lines.Count - _maxLinesShown > _lineIndex)
            {
                upButton.Inactive = false;
            }
            else
            {
                upButton.Inactive = true;
            }
        }

        void OnEnable()
        {
            Redraw();
        }

        void OnButtonClicked(MonoBehaviour sender)
        {
            // Buttons are matched by GameObject name and move the offset by one step.
            if (sender.name == "UpButton")
            {
                LineIndex++;
            }
            else if (sender.name == "DownButton")
            {
                LineIndex--;
            }
            Redraw();
        }

        void Update()
        {
            // The stick only scrolls while Square is held.
            if (pad.IsHold(Controls.Button.Square, ControllerDirector.Instance.CurrentController))
            {
                Vector2 leftStick = pad.LeftStick(ControllerDirector.Instance.CurrentController);
                // Each timer accumulates while the stick is past 0.3 in its direction and resets
                // otherwise, so a sustained tilt repeats about every 0.25 seconds.
                if (leftStick.y > 0.3f)
                {
                    scrollUpTimer += Time.deltaTime;
                }
                else
                {
                    scrollUpTimer = 0;
                }

                if (leftStick.y < -0.3f)
                {
                    scrollDownTimer += Time.deltaTime;
                }
                else
                {
                    scrollDownTimer = 0;
                }

                // Scrolls on the pad's reported axis press or after 0.25 s of tilt; the offset is
                // capped at Count minus MaxLinesShown, and the timer restarts after each step.
                if (scrollUpTimer > 0.25f || pad.IsPressed(Controls.Axis.LeftStickY, false, 0.3f, ControllerDirector.Instance.CurrentController))
                {
                    if (LineIndex < lines.Count - _maxLinesShown)
                    {
                        LineIndex++;
                    }

                    Redraw();
                    scrollUpTimer = 0f;
                }

                // Same for downward scrolling, with the offset floored at zero.
                if (scrollDownTimer > 0.25f || pad.IsPressed(Controls.Axis.LeftStickY, true, 0.3f, ControllerDirector.Instance.CurrentController))
                {
                    if (LineIndex > 0)
                    {
                        LineIndex--;
                    }

                    Redraw();
                    scrollDownTimer = 0f;
                }
            }
        }
    }
}
