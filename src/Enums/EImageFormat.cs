/*
 * Image formats JPG and PNG, taken by IImageResizer as its format argument.
 */
namespace GALNOREL.Enums
{
    public enum EImageFormat
    {
        JPG,
        PNG
    }
}
