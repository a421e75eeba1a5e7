// Stand-in for the NGUI widget library's UIFont: keeps the replacement font the game swaps in; has no glyphs.
using UnityEngine;

public class UIFont : MonoBehaviour
{
    [SerializeField] UIFont mReplacement;

    public UIFont replacement
    {
        get { return mReplacement; }
        set
        {
            // A font that would end up replacing itself keeps no replacement.
            UIFont rep = value;
            for (UIFont f = rep; f != null; f = f.mReplacement)
            {
                if (f == this)
                {
                    rep = null;
                    break;
                }
            }
            mReplacement = rep;
        }
    }
}
