// Stand-in for the XNA Framework 3.0's storage: the game only names the type.
namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
    }
}
