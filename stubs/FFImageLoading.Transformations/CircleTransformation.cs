// Stand-in for FFImageLoading.Transformations (CircleTransformation): holds the border settings
// XAML gives it; nothing is drawn.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }

        public string Key => $"CircleTransformation,borderSize={BorderSize},borderHexColor={BorderHexColor}";
    }
}
