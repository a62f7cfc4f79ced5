namespace UI.UiHelpScripts
{
    using UnityEngine;

    /// <summary>
    /// A button of the interface with its icon, background, fill and label; ButtonId tells which entry it stands for.
    /// </summary>
    public class ButtonController : MonoBehaviour
    {
        public UISprite IconSprite;
        public UISprite BackgroundSprite;
        public UISprite FillSprite;
        public UILabel Label;

        public string ButtonId;

        public void SetIconSprite(string spriteName)
        {
            IconSprite.SetSprite(spriteName);
        }

        public void SetIconSpriteColor(Color color)
        {
            IconSprite.color = color;
        }

        public void SetBackgroundSpriteColor(Color color)
        {
            BackgroundSprite.color = color;
        }
    }
}
