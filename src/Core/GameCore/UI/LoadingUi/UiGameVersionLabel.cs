/*
 * Sets the label to "V " followed by Application.version once, at Start.
 */
using UnityEngine;

namespace UI.LoadingUi
{
    public class UiGameVersionLabel : MonoBehaviour
    {
        public UILabel VersionLabel;

        private void Start()
        {
            VersionLabel.text = "V " + Application.version;
        }
    }
}
