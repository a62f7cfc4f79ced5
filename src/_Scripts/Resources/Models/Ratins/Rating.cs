/*
 * Pairs a rating template with an integer progress, which starts at 0 unless given.
 */
namespace Models.Ratins {
    public class Rating {
        public Rating(RatingTemplate ratingTemplate, int progress = 0) {
            RatingTemplate = ratingTemplate;
            Progress = progress;
        }

        public RatingTemplate RatingTemplate { get; set; }
        public int Progress { get; set; }
    }
}
