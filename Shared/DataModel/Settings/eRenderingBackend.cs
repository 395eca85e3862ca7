/*
 * Names the rendering backend; Preferences stores it by member name.
 */
namespace Shared.DataModel.Settings
{
    public enum eRenderingBackend
    {
        Vulkan,
        DX11,
    }
}
