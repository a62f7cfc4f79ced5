/*
 * Shows the WorldController's clock as zero-padded text each frame, e.g. 7 hours 5 minutes reads
 * "07 : 05"; the object is found by name once in Start, and nothing is written while it is
 * missing.
 */
using UnityEngine;

public class CurrentTimeView : MonoBehaviour
{
    public UILabel TimeLabel;

    private WorldController _worldController;

    void Start()
    {
        _worldController = GameObject.Find("WorldController").GetComponent<WorldController>();
    }

    void Update()
    {
        if (_worldController)
        {
            TimeLabel.text = (_worldController.Hours > 9
                ? _worldController.Hours.ToString()
                : "0" + _worldController.Hours.ToString()) + " : " +
                             (_worldController.Minutes > 9
                                 ? _worldController.Minutes.ToString()
                                 : "0" + _worldController.Minutes.ToString());
        }
    }
}
