// Stand-ins for Unity, the BepInEx mod loader and R2API, which are not to be had here.
namespace UnityEngine
{
    public class MonoBehaviour
    {
    }
}

namespace BepInEx
{
    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
    }

    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
        }
    }

    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1 }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags)
        {
        }
    }
}

namespace R2API
{
    [BepInEx.BepInPlugin("com.bepis.r2api", "R2API", "1.0.0")]
    public class R2API : BepInEx.BaseUnityPlugin
    {
    }
}
