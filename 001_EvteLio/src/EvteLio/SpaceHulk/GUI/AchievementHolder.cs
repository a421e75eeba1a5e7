/*
 * Shows one achievement entry. Initialize fills the name and description labels in upper case,
 * sets the image sprite from a key, and picks the locked or unlocked look. The State setter is the
 * only code that switches the icon and inactive sprites. Start reapplies the serialized state, so
 * the value set in the inspector takes effect when the scene loads.
 */
namespace EvteLio.SpaceHulk.GUI {
    using System;

    using UnityEngine;

    public class AchievementHolder : MonoBehaviour {
        #region Enumerations
        public enum HolderState {
            Unlocked,
            Locked
        }
        #endregion

        #region Fields

        [SerializeField]
        private UISprite icon;

        [SerializeField]
        private UILabel nameLabel;

        [SerializeField]
        private UILabel descriptionLabel;

        [SerializeField]
        private UISprite inactive;

        [SerializeField]
        private UISprite image;

        [SerializeField]
        private HolderState _state;
        #endregion

        #region Properties
        /// <summary>
        /// When Locked, the setter enables the icon and inactive sprites together; when Unlocked,
        /// it disables both. The backing field is stored only after the sprites change.
        /// </summary>
        public HolderState State {
            get {
                return _state;
            }

            set {
                switch (value) {
                case HolderState.Unlocked:
                    this.icon.enabled = false;
                    this.inactive.enabled = false;
                    break;
                case HolderState.Locked:
                    this.icon.enabled = true;
                    this.inactive.enabled = true;
                    break;
                }
                this._state = value;
            }
        }
        #endregion
        #region Methods

        private void Start() {
            this.State = this._state;
        }

        private void LoadImage(String key) {
            this.image.spriteName = key;
        }

        /// <summary>
        /// The game object is activated first, so a hidden holder becomes visible once it is
        /// filled. Name and description must not be null, because ToUpper is called on them.
        /// </summary>
        public void Initialize(String name, String description, String key, Boolean unlocked) {
            this.gameObject.SetActive(true);
            this.nameLabel.text = name.ToUpper();
            this.descriptionLabel.text = description.ToUpper();
            this.LoadImage(key);
            this.State = unlocked ? HolderState.Unlocked : HolderState.Locked;
        }
        #endregion
    }
}
