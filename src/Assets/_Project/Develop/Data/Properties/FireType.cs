/*
 * Firing modes. Single is first and so the default value.
 */
namespace Models.Items
{
    public enum FireType
    {
        Single,
        Burst,
        Auto
    }
}
