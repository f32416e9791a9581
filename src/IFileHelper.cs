/*
 * Declares a platform lookup that turns a file name into a local path.
 */
namespace FENTARO.StudentApp
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
