/*
 * Names the rendering backends, with Vulkan as 0 and DX11 as 1.
 */
namespace MelbeVik.Helpers
{
    public enum eGameRenderingBackend
    {
        Vulkan = 0,
        DX11,
    }
}
