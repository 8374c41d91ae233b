// Stand-in for FFImageLoading's transformation contract (FFImageLoading.Work.ITransformation):
// a transformation is described by its key only; no bitmap work is done.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        /// <summary>Identifies the transformation and its settings.</summary>
        string Key { get; }
    }
}
