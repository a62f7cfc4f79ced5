namespace Models
{
    /// <summary>
    /// Template of a living creature of the world, read from the Animals reference:
    /// the animal template's values under the names the life form code uses
    /// </summary>
    public class BasicLifeFormTemplate : AnimalTemplate
    {
        public BasicLifeFormTemplate(JSONObject json) : base(json)
        {
        }

        public string LifeFormName
        {
            get { return AnimalName; }
        }

        public string LifeFormNameLocalized
        {
            get { return AnimalNameLocalized; }
        }

        public string LifeFormPrefab
        {
            get { return AnimalPrefab; }
        }
    }
}
