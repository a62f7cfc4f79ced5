/*
 * Event bus message naming a rating and the int difference by which it changed, both fixed at
 * construction.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
    public class RatingChangeMessage : BaseEventBusMessage
    {
        public RatingChangeMessage(string ratingName, int difference)
        {
            RatingName = ratingName;
            Difference = difference;
        }

        public string RatingName { get; private set; }

        public int Difference { get; private set; }
    }
}
