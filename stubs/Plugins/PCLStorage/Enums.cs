// Stand-in for PCLStorage's enums.
namespace PCLStorage
{
    /// <summary>
    /// What a name in a folder is.
    /// </summary>
    public enum ExistenceCheckResult
    {
        NotFound,
        FileExists,
        FolderExists
    }

    /// <summary>
    /// What to do when a file or folder to create exists already.
    /// </summary>
    public enum CreationCollisionOption
    {
        /// <summary>Replace it with a new, empty one.</summary>
        ReplaceExisting,
        /// <summary>Open the one that exists.</summary>
        OpenIfExists
    }

    /// <summary>
    /// How to open a file.
    /// </summary>
    public enum FileAccess
    {
        Read,
        ReadAndWrite
    }
}
