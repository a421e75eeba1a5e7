/*
 * Toggle control whose Checked setter keeps the checkmark sprite and label colour in step with the
 * stored flag. A click, whether it arrives as NGUI's OnClick message or as DoClick from code,
 * flips the flag and then notifies onChange with the checkbox.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class Checkbox : MonoBehaviour
    {
        [SerializeField]
        private UISprite checkmark;
        [SerializeField]
        private UILabel label;
        [SerializeField]
        private ForwardEvent onChange;

        [SerializeField]
        private bool _checked;

        private void Start()
        {
            // Pushes the serialized value through the setter so the visuals match the inspector
            // state at startup.
            Checked = _checked;
        }

        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
                checkmark.enabled = _checked;
                if (label != null)
                    label.color = _checked ? MainMenuController.ColorButtonLabelSelected : MainMenuController.ColorButtonLabelNormal;
            }
        }

        public string Text
        {
            get
            {
                return label.text;
            }
            set
            {
                label.text = value;
            }
        }

        public void DoClick()
        {
            OnClick();
        }

        private void OnClick()
        {
            Checked = !Checked;
            onChange.Execute(this);
        }       
    }
}
