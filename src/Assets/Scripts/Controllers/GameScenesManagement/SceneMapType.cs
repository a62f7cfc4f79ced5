/*
 * The kind of a scene's map: static, temporary or local.
 */
namespace Controllers.GameScenesManagement
{
    public enum SceneMapType
    {
        Static,
        Temporary,
        Local
    }
}
