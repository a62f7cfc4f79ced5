// Stand-in for the Unity engine: namespaces that program files import without using any of their members
// (UnityEngine.SocialPlatforms.GameCenter, UnityEngine.Networking, UnityEngine.UI). Each holds one internal,
// empty class only so that the namespace exists; no API is offered.
namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal static class NamespaceHolder
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceHolder
    {
    }
}

namespace UnityEngine.UI
{
    internal static class NamespaceHolder
    {
    }
}
