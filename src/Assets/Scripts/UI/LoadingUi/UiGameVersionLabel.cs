/*
 * Writes the application version into a label at start, in the form "V <version> BETA".
 */
using UnityEngine;

namespace Assets.Scripts.UI.LoadingUi
{
    public class UiGameVersionLabel : MonoBehaviour {
        public UILabel VersionLabel;

	    // Use this for initialization
	    void Start () {
            VersionLabel.text = "V "+Application.version + " BETA";
	    }
	
    }
}
